/*
 * Drives a tower that, while alive, earns money on its own timer alongside the normal Tower
 * behaviour, showing the amount and playing the attack animation each time. Production cooldowns
 * are scaled by AttackTimeMulRate, both for the random 6–10 s first delay and through the
 * GetSpecialElementValue override.
 */
using UnityEngine;
using DG.Tweening;

public class ArmedGoldMine : Tower
{
    private float moneyProduceCooldown;

    protected override void Awake()
    {
        base.Awake();

        // 初始化生产下一次的冷却计时器
        moneyProduceCooldown = Random.Range(6f, 10f) * AttackTimeMulRate;
    }

    protected override void Update()
    {
        base.Update();
        // A dead mine neither counts down nor produces money.
        if (towerActiveState == TowerActiveState.Death) return;
        // 冷却时对计时器进行计时
        moneyProduceCooldown -= Time.deltaTime;

        // 当计时器归零时，生产金币
        if(moneyProduceCooldown <= 0)
        {
            // 重置冷却时间
            moneyProduceCooldown += GetSpecialElementValue(SpecialElementType.MoneyProduceCooldown);

            // 产生金币
            int addMoney = (int)GetSpecialElementValue(SpecialElementType.MoneyProduction);
            LevelDataManager.Instance.GainMoney(addMoney);
            DamageNumberManager.Instance.CreateMoneyProduceNumber(transform.position, addMoney);

            // 播放动画
            AttackAnime();
        }
    }

    /// <summary>
    /// 获得指定特殊数值
    /// </summary>
    public override float GetSpecialElementValue(SpecialElementType elementType)
    {
        // E.g. a configured cooldown of 8 with AttackTimeMulRate 0.5 yields 4 seconds; other
        // element types pass through unchanged.
        if (elementType == SpecialElementType.MoneyProduceCooldown)
            return base.GetSpecialElementValue(elementType) * AttackTimeMulRate;
        else if (elementType == SpecialElementType.RockProduceCooldown)
            return base.GetSpecialElementValue(elementType) * AttackTimeMulRate;

        return base.GetSpecialElementValue(elementType);
    }
}
