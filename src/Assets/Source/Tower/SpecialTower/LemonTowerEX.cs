/*
 * A beam tower that fires ComboCount volleys, ComboTime apart, with 16 lasers in each volley. The
 * lasers form two sets of 8, spaced 45 degrees apart. Between volleys the two sets rotate in
 * opposite directions. Each laser goes through LaserAttack, which deals AttackPower to every enemy
 * in a 1-unit-wide box from the tower to the first groundLayer hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LemonTowerEX : Tower
{
    public LayerMask groundLayer;
    public LayerMask enemyLayer;

    public override IEnumerator Attack()
    {
        int cnt = ComboCount;
        AttackAnime();
        float angle1 = 0;
        float angle2 = 0;
        while (cnt-- > 0)
        {
            // On the first volley both sets share the same angles, so every line is fired twice
            // and an enemy on it is hit twice.
            for (int i = 0; i < 8; i++)
            {
                LaserAttack(angle1 + 45 * i);
                LaserAttack(angle2 + 45 * i);
            }
            // Each set turns by 135/ComboCount/2 degrees per volley. Example: with ComboCount 3
            // the step is 22.5, so the second volley fires at plus and minus 22.5 degrees from the
            // first.
            angle1 += 135f/ComboCount/2;
            angle2 -= 135f/ComboCount/2;
            yield return new WaitForSeconds(ComboTime);
        }
        yield return null;
    }
    public void LaserAttack(float angle)
    {
        // This rotates the right vector by angle degrees around z, so 0 points along +x and larger
        // angles turn counterclockwise.
        Vector2 dir = Quaternion.Euler(new Vector3(0, 0, angle)) * Vector2.right;
        RaycastHit2D hit2D = Physics2D.Raycast(transform.position, dir, 999, groundLayer);
        Vector2 hitPos = hit2D.point;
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
            transform.position, hitPos, 0f, 0.3f, 0.1f, 0.5f);
    }
}
