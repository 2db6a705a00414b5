/*
 * Runs a sensor that loses autoHealthDecrease health each second. On death it pays its money and
 * rock values, doubling rock at noon and money in the evening, before the base death handling
 * runs.
 */
using UnityEngine;

public class TemperatureSensor : Tower
{
    public int autoHealthDecrease = 10;

    private float timer = 1.0f;

    protected override void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            GainHp(-autoHealthDecrease, TowerDamageType.SelfDamage);
            timer++;
        }
        base.Update();
    }

    public override void OnEnterDeath()
    {
        int moneyProduction = (int)GetSpecialElementValue(SpecialElementType.MoneyProduction);
        int rockProduction = (int)GetSpecialElementValue(SpecialElementType.RockProduction);
        if (Singleton<LevelTimeManager>.Instance.TimeState == TimeState.Noon)
        {
            rockProduction *= 2;
        }
        if (Singleton<LevelTimeManager>.Instance.TimeState == TimeState.Evening)
        {
            moneyProduction *= 2;
        }
        // A zero amount shows no floating number, but it is still passed to the gain calls below.
        if (moneyProduction != 0)
        {
            Singleton<DamageNumberManager>.Instance.CreateMoneyProduceNumber(transform.position, moneyProduction);
        }
        if (rockProduction != 0)
        {
            Singleton<DamageNumberManager>.Instance.CreateRockProduceNumber(transform.position, rockProduction);
        }
        Singleton<LevelDataManager>.Instance.GainMoney(moneyProduction);
        Singleton<LevelDataManager>.Instance.GainRock(rockProduction);
        base.OnEnterDeath();
    }
}
