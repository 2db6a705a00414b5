/*
 * A beam tower that fixes a direction toward the locked target once per attack and then fires
 * ComboCount pulses along it, ComboTime apart. Each pulse deals AttackPower to every enemy inside
 * a 1-unit-wide box that runs from the tower to the first groundLayer hit. The direction and end
 * point are computed only once, so later pulses keep the same line even if the target moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LemonTower : Tower
{
    public LayerMask groundLayer;
    public LayerMask enemyLayer;

    public override IEnumerator Attack()
    {
        Enemy enemy = lockTarget.GetComponent<Enemy>();
        Vector2 dir = enemy.transform.position - transform.position;
        dir = dir.normalized;
        RaycastHit2D hit2D = Physics2D.Raycast(transform.position, dir,999, groundLayer);
        Vector2 hitPos = hit2D.point;
        int cnt = ComboCount;
        AttackAnime();
        while (cnt-- > 0)
        {
            // The box is centred between the tower and the hit point, as long as their distance,
            // and rotated to dir, so it covers the whole beam.
            Collider2D[] attackCollider2Ds = Physics2D.OverlapBoxAll(
                (hitPos + (Vector2)transform.position) / 2,
                new Vector2(Vector2.Distance(hitPos, transform.position), 1),
                -Vector2.SignedAngle(dir, Vector2.right));
            
            for (int i = 0; i < attackCollider2Ds.Length; i++)
            {
                Collider2D collider2D = attackCollider2Ds[i];
                if (collider2D.gameObject.GetComponent<Enemy>() != null)
                {
                    collider2D.gameObject.GetComponent<Enemy>().GainHp(-(int)AttackPower, true, true);
                }
            }
            Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX2,
                transform.position, hitPos, 0f, 0.15f, 0.05f, 0.3f);
            // An enemy that stays on the line is hit once per pulse.
            yield return new WaitForSeconds(ComboTime);
        }
        yield return null;
    }
}
