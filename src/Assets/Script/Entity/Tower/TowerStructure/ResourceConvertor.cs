/*
 * Produces rock when placed on a Gold tile and money everywhere else, choosing the mode once in
 * Awake from the tile under the tower. On each frame while the tower is not dead, Update counts
 * down the active timer. When the timer reaches zero it adds the next cooldown, credits the
 * LevelDataManager, shows a floating number and plays the attack animation. Cooldowns read through
 * GetSpecialElementValue are scaled by AttackTimeMulRate, so attack-speed modifiers also change
 * production speed.
 */
using UnityEngine;

public class ResourceConvertor : Tower
{
    private float rockProduceCooldown;
    /// <summary>
    ///     如果放置金属矿床上则为False，否则为True
    /// </summary>
    private bool gold = true;


    private float moneyProduceCooldown;

    protected override void Awake()
    {
        base.Awake();
        // The first delay is random and also scaled by AttackTimeMulRate, so converters placed
        // together are unlikely to pay out on the same frame.
        if (MapDataManager.Instance.GetTile(transform.position) == TileType.Gold)
        {
            rockProduceCooldown = Random.Range(40f, 60f) * AttackTimeMulRate;
            gold = false;
        }
        else
        {
            gold = true;
            moneyProduceCooldown = Random.Range(6f, 10f) * AttackTimeMulRate;
        }
    }

    protected override void Update()
    {
        base.Update();
        if (towerActiveState != TowerActiveState.Death && gold)
        {
            //倒计时逻辑
            moneyProduceCooldown -= Time.deltaTime;
            if (moneyProduceCooldown <= 0)
            {
                //重置倒计时
                moneyProduceCooldown += GetSpecialElementValue(SpecialElementType.MoneyProduceCooldown);

                //生产金钱
                var money = (int)GetSpecialElementValue(SpecialElementType.MoneyProduction);
                LevelDataManager.Instance.GainMoney(money);

                //生成通知
                DamageNumberManager.Instance.CreateMoneyProduceNumber(transform.position, money);

                AttackAnime();
            }
        }

        if (towerActiveState != TowerActiveState.Death && !gold)
        {
            //倒计时逻辑
            rockProduceCooldown -= Time.deltaTime;
            if (rockProduceCooldown <= 0)
            {
                //重置倒计时
                rockProduceCooldown += GetSpecialElementValue(SpecialElementType.RockProduceCooldown);

                //生产金属
                var rock = (int)GetSpecialElementValue(SpecialElementType.RockProduction);
                LevelDataManager.Instance.GainRock(rock);

                //生成通知
                DamageNumberManager.Instance.CreateRockProduceNumber(transform.position, rock);

                AttackAnime();
            }
        }
    }

    public override float GetSpecialElementValue(SpecialElementType elementType)
    {
        if (elementType == SpecialElementType.MoneyProduceCooldown)
        {
            return base.GetSpecialElementValue(elementType) * AttackTimeMulRate;
        }
        if (elementType == SpecialElementType.RockProduceCooldown)
        {
            return base.GetSpecialElementValue(elementType) * AttackTimeMulRate;
        }
        return base.GetSpecialElementValue(elementType);
    }
}
