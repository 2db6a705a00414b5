/*
 * Income tower that, while not dead, counts down a cooldown. Each time the cooldown expires, it
 * adds MoneyProduction to the level's money and shows the amount as a floating number.
 */
using UnityEngine;

public class GoldMine : Tower
{
    float moneyProduceCooldown;
    protected override void Awake()
    {
        base.Awake();
        // The first payout comes after a random 6 to 10 seconds, scaled by AttackTimeMulRate.
        moneyProduceCooldown = Random.Range(6f, 10f) * AttackTimeMulRate;
    }
    protected override void Update()
    {
        base.Update();
        if (towerActiveState != TowerActiveState.Death)
        {
            moneyProduceCooldown -= Time.deltaTime;
            if (moneyProduceCooldown <= 0)
            {
                // Adding the interval keeps the overshoot: at -0.1 with a 5 second interval, the
                // next payout is 4.9 seconds away.
                moneyProduceCooldown += GetSpecialElementValue(SpecialElementType.MoneyProduceCooldown);
                int income = (int)GetSpecialElementValue(SpecialElementType.MoneyProduction);
                LevelDataManager.Instance.GainMoney(income);

                DamageNumberManager.Instance.CreateMoneyProduceNumber(transform.position, income);
                AttackAnime();
            }
        }
    }
    public override float GetSpecialElementValue(SpecialElementType elementType)
    {
        if (elementType == SpecialElementType.MoneyProduceCooldown)
        {
            // Both production cooldowns scale with AttackTimeMulRate.
            return base.GetSpecialElementValue(elementType) * AttackTimeMulRate;
        }
        else if (elementType == SpecialElementType.RockProduceCooldown)
        {
            return base.GetSpecialElementValue(elementType) * AttackTimeMulRate;
        }
        return base.GetSpecialElementValue(elementType);
    }
}
