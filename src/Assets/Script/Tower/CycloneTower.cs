/*
 * Fires ComboCount rounds of bullets, ComboTime apart. In each round the first bullet flies along
 * the aim direction, which points at the locked target's predicted position, and every other
 * bullet flies at a random angle around it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CycloneTower : Tower
{
    /// <summary>
    /// Each Windy weather state adds its own level in extra bullets, and the bonuses stack, so
    /// having both Lv1 and Lv2 adds 3.
    /// </summary>
    public override int BulletNumber => TowerData.bulletNumber + bulletNumberEncrease + ((base.HasState("Tower_Weather_Windy_Lv1") ? 1 : 0) + (base.HasState("Tower_Weather_Windy_Lv2") ? 2 : 0) + (base.HasState("Tower_Weather_Windy_Lv3") ? 3 : 0) + (base.HasState("Tower_Weather_Windy_Lv4") ? 4 : 0));
	public override IEnumerator Attack()
	{
		Vector2 direction = Vector2.zero;
		if (TowerData.needTarget)direction = (lockTarget.GetComponent<Enemy>().GetPredictedPosition(Vector2.Distance(transform.position, lockTarget.position) / BulletSpeed) - (Vector2)transform.position).normalized;
		int i = ComboCount;
		while (i != 0)
		{
			for (int bulletIndex = 0; bulletIndex < BulletNumber; bulletIndex++)
			{
				if (bulletIndex == 0)
				{
					// bulletIndex is 0 here, so the rotation angle is 0 and this shot keeps the
					// aimed direction.
					Shoot(TowerData.bulletPrefab, Quaternion.AngleAxis(BulletIntervalAngle * bulletIndex, Vector3.forward) * direction);
					continue;
				}
				Shoot(base.TowerData.bulletPrefab, Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.forward) * direction);
			}
			AttackAnime();
			i--;
			yield return new WaitForSeconds(ComboTime);
		}
	}
}
