/*
 * A resource tower that adds RockProduction rock on a repeating cooldown while it is alive,
 * showing the amount as a floating number. Both production cooldowns read through
 * GetSpecialElementValue are scaled by AttackTimeMulRate, so a lower rate shortens them.
 */
using UnityEngine;

public class CrystalMine : Tower
{
    private float rockProduceCooldown = 0;

    protected override void Awake()
    {
        base.Awake();
        // The first yield comes after a random 30 to 40 s, scaled the same way.
        rockProduceCooldown = Random.Range(30f, 40) * AttackTimeMulRate;
    }

    protected override void Update()
    {
        base.Update();
        // A dead mine stops producing.
        if (towerActiveState == TowerActiveState.Death)
            return;

        rockProduceCooldown -= Time.deltaTime;
        if (rockProduceCooldown <= 0)
        {
            // Adding the cooldown keeps any overshoot. With RockProduceCooldown 30 and
            // AttackTimeMulRate 0.5, rock comes every 15 s.
            rockProduceCooldown += GetSpecialElementValue(SpecialElementType.RockProduceCooldown);
            int rock = (int)GetSpecialElementValue(SpecialElementType.RockProduction);
            Singleton<LevelDataManager>.Instance.GainRock(rock);
            Singleton<DamageNumberManager>.Instance.CreateRockProduceNumber(transform.position, rock);
            AttackAnime();
        }
    }
    public override float GetSpecialElementValue(SpecialElementType elementType)
    {
        if (elementType == SpecialElementType.MoneyProduceCooldown)
            return base.GetSpecialElementValue(elementType) * AttackTimeMulRate;
        else if (elementType == SpecialElementType.RockProduceCooldown)
            return base.GetSpecialElementValue(elementType) * AttackTimeMulRate;
        return base.GetSpecialElementValue(elementType);
    }
}
