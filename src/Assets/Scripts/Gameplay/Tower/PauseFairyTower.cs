/*
 * A temporary tower that lives 120 seconds and then shows the total damage it took before dying
 * and leaving the map. Its GainHp override ignores healing and never calls the base, so hits only
 * add to the tally and flash the sprite.
 */
using DG.Tweening;
using UnityEngine;

public class PauseFairyTower : Tower
{
	protected override void Update()
	{
		base.Update();
		this.exsitTime -= Time.deltaTime;
		if (this.exsitTime < 0f)
		{
			// totalDamage sums negative values, so the number shown is negative.
			Singleton<DamageNumberManager>.Instance.CreateNeonNumber(base.transform.position, base.transform, this.totalDamage.ToString(), 6);
			this.OnEnterDeath();
			Singleton<MapTowerManager>.Instance.DelTower(base.transform.position);
		}
	}

	public override void GainHp(int value, TowerDamageType damageType, Enemy enemy = null)
	{
		// Healing is ignored; zero still counts as a hit and flashes.
		if (value > 0)
		{
			return;
		}
		this.totalDamage += value;
		if (damageType != TowerDamageType.SelfDamage)
		{
			this.DamageAudio();
		}
		if (Singleton<OpinionManager>.Instance.ParticalLevelDelta >= 0)
		{
			Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.towerDamage, base.transform.position, Vector2.right);
		}
		Color flashColor = Singleton<ConstManager>.Instance.towerConstConfig.TowerLevelColor[this.level] + new Color(Singleton<ConstManager>.Instance.towerConstConfig.brightnessOffset, Singleton<ConstManager>.Instance.towerConstConfig.brightnessOffset, Singleton<ConstManager>.Instance.towerConstConfig.brightnessOffset);
		this.spriteRenderer.color = Singleton<ConstManager>.Instance.towerConstConfig.TowerLevelColor[this.level];
		// Existing tweens are killed and the colour is reset first, so rapid hits restart the
		// flash from the level colour.
		this.spriteRenderer.DOKill(false);
		// A two-loop yoyo goes to the brightened colour and back, and OnComplete restores the
		// exact level colour.
		this.spriteRenderer.DOColor(flashColor, Singleton<ConstManager>.Instance.towerConstConfig.flashDuration).SetLoops(2, LoopType.Yoyo).SetEase(Singleton<ConstManager>.Instance.towerConstConfig.flashEase).OnComplete(() =>
		{
			this.spriteRenderer.color = Singleton<ConstManager>.Instance.towerConstConfig.TowerLevelColor[this.level];
		});
	}

	private float totalDamage = 0f;

	private float exsitTime = 120f;
}
