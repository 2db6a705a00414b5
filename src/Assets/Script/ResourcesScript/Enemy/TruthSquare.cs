/*
 * Enemy variant with its own hit handling and colouring. Damage is dropped while invincibleTime is
 * positive. Hits pulse the sprite around color1, and SetColor is ignored. Path steps pick a point
 * near the next target within a small part of its radius.
 */
using DG.Tweening;
using UnityEngine;

public class TruthSquare : Enemy
{
	public Color color1;

	/// <summary>
	/// Values of 0 or less count as damage, so 0 still plays the damage animation. Health is
	/// clamped to 0..MaxHealth and death fires at 0. Example: Health 5, value -8 gives 0, then
	/// OnDeath.
	/// </summary>
	public override void GainHp(int value, bool canInit = true, bool byState = false)
	{
		if (value <= 0)
		{
			if (invincibleTime > 0f)
			{
				return;
			}
			DamageAnime(value);
		}
		else
		{
			HealAnime(value);
		}
		Health = Mathf.Clamp(Health + value, 0, MaxHealth);
		if (Health <= 0)
		{
			OnDeath(canInit, true);
		}
	}

	public override void DamageAnime(int value)
	{
		// Killing tweens and restoring startScale first means a repeated hit never starts from a
		// mid-tween scale. From() animates from the enlarged scale back to startScale.
		transform.DOKill();
		transform.localScale = startScale;
		transform.DOScale(startScale + Singleton<ConstManager>.Instance.enemyConstConfig.scaleDelta, Singleton<ConstManager>.Instance.enemyConstConfig.scaleDuration).From().SetEase(Singleton<ConstManager>.Instance.enemyConstConfig.scaleEase);
		// value is non-positive here, so it is negated to show a positive damage number.
		Singleton<DamageNumberManager>.Instance.CreateEnemyDamageNumber(transform.position, -value);
		Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyDamage);
		FlashAnime();
	}

	/// <summary>
	/// Colour requests are ignored; the sprite colour is changed only by FlashAnime.
	/// </summary>
	public override void SetColor(Color color)
	{
	}

	public override void FlashAnime()
	{
		// Half of brightnessOffset is added to each RGB channel. Two Yoyo loops brighten and
		// return, and OnComplete snaps the colour back to color1.
		Color endValue = color1 + new Color(Singleton<ConstManager>.Instance.enemyConstConfig.brightnessOffset / 2f, Singleton<ConstManager>.Instance.enemyConstConfig.brightnessOffset / 2f, Singleton<ConstManager>.Instance.enemyConstConfig.brightnessOffset / 2f);
		spriteRenderer.color = color1;
		spriteRenderer.DOKill();
		spriteRenderer.DOColor(endValue, Singleton<ConstManager>.Instance.enemyConstConfig.flashDuration).SetLoops(2, LoopType.Yoyo).SetEase(Singleton<ConstManager>.Instance.enemyConstConfig.flashEase)
			.OnComplete(delegate
			{
				spriteRenderer.color = color1;
			});
	}

	/// <summary>
	/// At the last target nothing changes. Otherwise the index advances and the new point lies
	/// within 30% of that target's radio, e.g. within 0.6 for a radio of 2.
	/// </summary>
	public override void GetNextPos()
	{
		if (currentCount + 1 != targetList.Count)
		{
			currentCount++;
			float angle = Random.Range(0f, 360f);
			float offsetRadio = targetList[currentCount].radio * Random.Range(0f, 0.3f);
			targetPosition = targetList[currentCount].transform.position + new Vector3(offsetRadio * Mathf.Cos(angle), offsetRadio * Mathf.Sin(angle), 0f);
		}
	}

	/// <summary>
	/// A bounce clears initSpeed and calls CheckPathPoint with true.
	/// </summary>
	protected override void OnBounce(Collision2D collision)
	{
		initSpeed = false;
		CheckPathPoint(true);
	}
}
