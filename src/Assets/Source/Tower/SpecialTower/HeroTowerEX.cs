/*
 * A single-target tower that locks onto the visible enemy with the most health and fires
 * ComboCount shots, ComboTime apart, stopping early if the target is lost. Normally each shot
 * deals AttackPower to the target only, with a hit effect and a line effect. With the level-4
 * Repack2 upgrade, each shot instead becomes a beam from the tower toward the target that ends at
 * the ground. The beam spends a single pool of AttackPower on the enemies inside it, nearest
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroTowerEX : Tower
{
    public GameObject damageVFX;
    public LayerMask groundLayer;
    bool specialShoot = false;
    public override IEnumerator Attack()
    {
        int cnt = ComboCount;
        while (cnt > 0)
        {
            Enemy enemy = lockTarget.GetComponent<Enemy>();
            if (!specialShoot)
            {
                enemy.GainHp(-(int)AttackPower, true, true);
                Singleton<VFXManager>.Instance.InitVFX(damageVFX, enemy.transform.position, Vector2.right);
                Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX4, transform.position, enemy.transform.position, 0f, 0.3f, 0.05f, 0.3f);
            }
            else
            {
                // The beam runs from the tower along the direction to the target, up to the first
                // groundLayer hit within 999 units.
                Vector2 dir = enemy.transform.position - transform.position;
                dir = dir.normalized;
                RaycastHit2D hit2D = Physics2D.Raycast(transform.position, dir, 999, groundLayer);
                Vector2 hitPos = hit2D.point;
                // The box is centred halfway between the tower and the hit point. It is as long as
                // that distance, 1 unit wide, and rotated to lie along dir.
                Collider2D[] attackCollider2Ds = Physics2D.OverlapBoxAll(
                    (hitPos + (Vector2)transform.position) / 2,
                    new Vector2(Vector2.Distance(hitPos, transform.position), 1),
                    -Vector2.SignedAngle(dir, Vector2.right));
                List<Enemy> enemies = new List<Enemy>(); 
                foreach (var attackCollider in attackCollider2Ds)
                {
                    if(attackCollider.gameObject.GetComponent<Enemy>() != null)
                    {
                        enemies.Add(attackCollider.gameObject.GetComponent<Enemy>());
                    }
                }
                // Sorting by distance from the tower makes the nearest enemies absorb the damage
                // first.
                enemies.Sort((enemy1, enemy2) =>
                {
                    return Vector3.Distance(transform.position, enemy1.transform.position).CompareTo(Vector3.Distance(transform.position, enemy2.transform.position));
                });
                // If the damage is never used up, the beam visual reaches all the way to the
                // ground hit point.
                Vector2 endPosition = hitPos;
                int damage = (int)AttackPower;
                for(int i = 0; i < enemies.Count; i++)
                {
                    // Each enemy absorbs at most its current health, and the rest flows on to the
                    // next one. Example: AttackPower 100 against enemies with 30 and 90 health
                    // deals 30, then 70, and the beam ends at the second enemy.
                    int gainDamage = Mathf.Min(damage, enemies[i].Health);
                    enemies[i].GainHp(-gainDamage, true, true);
                    damage -= gainDamage;
                    if(damage <= 0)
                    {
                        endPosition = enemies[i].transform.position;
                        break;
                    }
                }
                Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX4, transform.position, endPosition, 0f, 0.3f, 0.05f, 0.3f);
            }
            AttackAnime();
            yield return new WaitForSeconds(ComboTime);
            cnt--;
            if (!TargetExsit(lockTarget))
                break;
        }
    }
    public override void SearchTarget()
    {
        lockTarget = null;
        Collider2D[] results = Physics2D.OverlapCircleAll(transform.position, AttackRange, TowerData.attackLayer);
        float maxValue = 0;
        for (int i = 0; i < results.Length; i++)
        {
            Collider2D result = results[i];
            // Same selection as the normal attack: the visible enemy with the highest health above
            // 0.
            if (!CheckHide(transform.position, result.GetComponent<Enemy>().GetPredictedPosition(Vector2.Distance(transform.position, result.transform.position) / BulletSpeed)) && result.GetComponent<Enemy>().Health > maxValue)
            {
                maxValue = result.GetComponent<Enemy>().Health;
                lockTarget = result.transform;
            }
        }
        if (TargetExsit(lockTarget))
        {
            TowerActiveState = TowerActiveState.Attack;
        }
    }
    public override void OnUpgrade(int level,TowerRepackType repack)
    {
        base.OnUpgrade(level,repack);
        if(level == 4 && repack == TowerRepackType.Repack2)
        {
            specialShoot = true;
        }
    }
    public override void OnDegrade(int level, TowerRepackType repack)
    {
        base.OnDegrade(level, repack);
        if (level == 4 && repack == TowerRepackType.Repack2)
        {
            specialShoot = false;
        }
    }
}
