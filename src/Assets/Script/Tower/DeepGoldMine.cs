/*
 * Produces money on a timer instead of attacking. While alive, it counts down each frame, then
 * grants MoneyProduction money, shows the amount and plays the attack animation.
 */
using UnityEngine;

public class DeepGoldMine : Tower
{
	private float moneyProduceCooldown;
	protected override void Awake()
	{
		base.Awake();
		// The first payout waits a random 6 to 10 seconds, scaled by AttackTimeMulRate. Later gaps
		// come from MoneyProduceCooldown.
		moneyProduceCooldown = Random.Range(6f, 10f) * AttackTimeMulRate;
	}
	protected override void Update()
	{
		base.Update();
		if (towerActiveState == TowerActiveState.Death)
		{
			return;
		}
		moneyProduceCooldown -= Time.deltaTime;
		if (moneyProduceCooldown <= 0f)
		{
			// Adding instead of assigning keeps the overshoot: a cooldown at -0.02 with an
			// 8-second interval becomes 7.98.
			moneyProduceCooldown += GetSpecialElementValue(SpecialElementType.MoneyProduceCooldown);
			int value = (int)GetSpecialElementValue(SpecialElementType.MoneyProduction);
			Singleton<LevelDataManager>.Instance.GainMoney(value);
			Singleton<DamageNumberManager>.Instance.CreateMoneyProduceNumber(base.transform.position, value);
			AttackAnime();
		}
	}
	public override float GetSpecialElementValue(SpecialElementType elementType)
	{
		switch (elementType)
		{
		case SpecialElementType.MoneyProduceCooldown:
		case SpecialElementType.RockProduceCooldown:
			return base.GetSpecialElementValue(elementType) * AttackTimeMulRate;
		default:
			return base.GetSpecialElementValue(elementType);
		}
	}
	public override void GainHp(int value, TowerDamageType damageType, Enemy enemy = null)
	{
		// Electric damage is ignored, but electric healing still passes through.
		if (damageType == TowerDamageType.Eletric && value < 0)
		{
			value = 0;
		}
		base.GainHp(value, damageType, enemy);
	}
}
