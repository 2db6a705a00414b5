/*
 * A producer tower that pays out money on a cooldown while it is not dead. Only under snowy
 * weather, it also yields rock on a much longer cooldown. Each payout shows a number and plays the
 * attack animation. The GetSpecialElementValue override supplies the cooldowns and the rock
 * amount: it scales the money cooldown by AttackTimeMulRate and derives the rock values from the
 * snowy level. Attack also grants one money payout straight away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IceGoldMine : Tower
{
    float moneyProduceCooldown;
    float rockProduceCooldown;
    protected override void Awake()
    {
        base.Awake();
        // Random starting cooldowns stagger the first payouts. The first money arrives after 4 to
        // 6 seconds, scaled by AttackTimeMulRate, and the first rock after 180 to 220 seconds of
        // snowy time.
        moneyProduceCooldown = Random.Range(4f, 6f) * AttackTimeMulRate;
        rockProduceCooldown = Random.Range(180f, 220f);
    }
    protected override void Update()
    {
        base.Update();
        if (towerActiveState != TowerActiveState.Death)
        {
            moneyProduceCooldown -= Time.deltaTime;
            if (moneyProduceCooldown <= 0)
            {
                // Adding the cooldown to the timer, rather than setting it, carries this frame's
                // overshoot into the next cycle.
                moneyProduceCooldown += GetSpecialElementValue(SpecialElementType.MoneyProduceCooldown);
                int money = (int)GetSpecialElementValue(SpecialElementType.MoneyProduction);
                Singleton<LevelDataManager>.Instance.GainMoney(money);
                Singleton<DamageNumberManager>.Instance.CreateMoneyProduceNumber(transform.position, money);
                AttackAnime();
            }
        }
        if (towerActiveState != TowerActiveState.Death)
        {
            // The rock timer counts down only under a snowy state. In other weather it pauses and
            // later resumes where it left off.
            if (HasState("Tower_Weather_Snowy_Lv1") ||
                HasState("Tower_Weather_Snowy_Lv2") ||
                HasState("Tower_Weather_Snowy_Lv3") ||
                HasState("Tower_Weather_Snowy_Lv4")
                )
            {
                rockProduceCooldown -= Time.deltaTime;
                if (rockProduceCooldown <= 0)
                {
                    rockProduceCooldown += GetSpecialElementValue(SpecialElementType.RockProduceCooldown);
                    int money = (int)GetSpecialElementValue(SpecialElementType.RockProduction);
                    Singleton<LevelDataManager>.Instance.GainRock(money);
                    Singleton<DamageNumberManager>.Instance.CreateRockProduceNumber(transform.position, money);
                    AttackAnime();
                }
            }
        }
    }
    public override IEnumerator Attack()
    {
        int money = (int)GetSpecialElementValue(SpecialElementType.MoneyProduction);
        Singleton<DamageNumberManager>.Instance.CreateMoneyProduceNumber(transform.position, money);
        Singleton<LevelDataManager>.Instance.GainMoney(money);
        AttackAnime();
        yield return new WaitForSeconds(0);
    }
    public override float GetSpecialElementValue(SpecialElementType elementType)
    {
        if (elementType == SpecialElementType.MoneyProduceCooldown)
        {
            // A higher AttackTimeMulRate lengthens the time between money payouts.
            return base.GetSpecialElementValue(elementType) * AttackTimeMulRate;
        }
        if (elementType == SpecialElementType.RockProduceCooldown)
        {
            // Later checks overwrite earlier ones, so the highest snowy level wins: 200, 190, 180
            // or 170 seconds for Lv1 to Lv4. With no snowy state the result is 0. The base value
            // is not used here.
            float baseVar = 0;
            if (HasState("Tower_Weather_Snowy_Lv1"))
            {
                baseVar = 200;
            }
            if (HasState("Tower_Weather_Snowy_Lv2"))
            {
                baseVar = 190;
            }
            if (HasState("Tower_Weather_Snowy_Lv3"))
            {
                baseVar = 180;
            }
            if (HasState("Tower_Weather_Snowy_Lv4"))
            {
                baseVar = 170;
            }
            return baseVar;
        }
        // Any snowy level yields one rock per payout, and no snowy state yields none.
        if ( elementType == SpecialElementType.RockProduction)
        {
            if (HasState("Tower_Weather_Snowy_Lv1") ||
                HasState("Tower_Weather_Snowy_Lv2") ||
                HasState("Tower_Weather_Snowy_Lv3") ||
                HasState("Tower_Weather_Snowy_Lv4")
                )
            {
                return 1;
            }
            return 0;
        }
        return base.GetSpecialElementValue(elementType);
    }
}
