/*
 * Runs a mine whose first payout comes after a random 6–10 s, scaled by AttackTimeMulRate. After
 * that it pays money on its scaled cooldown, and each payout costs it 10 health as self-damage.
 * Electric damage is ignored, though electric healing still applies.
 */
using UnityEngine;

public class TempDeepGoldMine : Tower
{

    private float moneyProduceCooldown;

    protected override void Awake()
    {
        base.Awake();
        moneyProduceCooldown = Random.Range(6f, 10f) * AttackTimeMulRate;
    }

    protected override void Update()
    {
        base.Update();
        if (towerActiveState != TowerActiveState.Death)
        {
            moneyProduceCooldown -= Time.deltaTime;
            if (moneyProduceCooldown <= 0f)
            {
                // Adding the interval keeps any overshoot below zero, so payouts don't drift over
                // time.
                moneyProduceCooldown += GetSpecialElementValue(SpecialElementType.MoneyProduceCooldown);
                int money = (int)GetSpecialElementValue(SpecialElementType.MoneyProduction);
                Singleton<LevelDataManager>.Instance.GainMoney(money);
                Singleton<DamageNumberManager>.Instance.CreateMoneyProduceNumber(transform.position, money);
                GainHp(-10, TowerDamageType.SelfDamage);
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

    public override void GainHp(int value, TowerDamageType damageType, Enemy enemy = null)
    {
        if (damageType == TowerDamageType.Eletric && value < 0)
        {
            value = 0;
        }
        base.GainHp(value, damageType, enemy);
    }
}
