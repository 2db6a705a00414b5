/*
 * A temporary tower that freezes what enters its range. Every 0.1 s it catches bullets and enemies
 * within AttackRange. From then on it sets each caught bullet's velocity to zero and each caught
 * enemy's SpeedMulRate to 0, and caught objects stay held even after they leave the circle. After
 * 20 s it dies by itself: death kills every held enemy, destroys every held bullet and removes the
 * tower from the map.
 */
using UnityEngine;
using System.Collections.Generic;
using JetBrains.Annotations;

public class CheeseTower : Tower
{
    /// <summary>
    /// While false, Update runs only the base tower logic, with no timers and no catching.
    /// </summary>
    public bool startAffect = true;
    public LayerMask bulletLayer;
    public LayerMask enemyLayer;
    /// <summary>
    /// Held bullets and enemies. Entries are added once and leave only when they become null or
    /// dead, or when the tower dies.
    /// </summary>
    private List<Bullet> allCatchedBullet = new();
    private List<Enemy> allCatchedEnemy = new();
    /// <summary>
    /// Seconds left before the tower destroys itself.
    /// </summary>
    private float exsitTime = 20;
    private float attackCD = 0.1f;

    public override void
    OnBuild(bool nameText)
    {
        base.OnBuild(nameText);
        this.collider2D.enabled = false;
    }
    public override void OnEnterDeath()
    {
        foreach(var e in allCatchedEnemy)
        {
            // Every enemy still held gets KillSelf(true), and every held bullet gets OnDestory,
            // before both lists are cleared.
            e.KillSelf(true);
        }
        foreach (var e in allCatchedBullet)
        {
            e.OnDestory();
        }
        allCatchedBullet.Clear();
        allCatchedEnemy.Clear();
        base.OnEnterDeath();
    }
    protected override void Update()
    {
        base.Update();
        
        if (startAffect)
        {
            exsitTime -= Time.deltaTime;
            attackCD-=Time.deltaTime;
            if (exsitTime < 0)
            {
                OnEnterDeath();
                // The map entry is removed after the death effects. The return skips catching for
                // this frame.
                Singleton<MapTowerManager>.Instance.DelTower(transform.position);
                return;
            }
            if (attackCD < 0)
            {
                // The cooldown is reset to a fixed 0.1 instead of being added to, so long frames
                // stretch the interval slightly.
                attackCD = 0.1f;
                var allBullet=Physics2D.OverlapCircleAll(transform.position, AttackRange,bulletLayer);
                var allEnemy=Physics2D.OverlapCircleAll(transform.position, AttackRange, enemyLayer);
                foreach (var bullet in allBullet)
                {
                    var caughtBullet = bullet.GetComponent<Bullet>();
                    if (caughtBullet == null)
                        continue;
                    // Contains prevents duplicates, because a bullet in range is found again on
                    // every scan.
                    if (allCatchedBullet.Contains(caughtBullet))
                        continue;
                    allCatchedBullet.Add(caughtBullet);
                }
                foreach (var enemy in allEnemy)
                {
                    var caughtEnemy = enemy.GetComponent<Enemy>();
                    if (caughtEnemy == null)
                        continue;
                    if (allCatchedEnemy.Contains(caughtEnemy))
                        continue;
                    allCatchedEnemy.Add(caughtEnemy);
                }
                // The loop walks backwards so RemoveAt doesn't shift entries it hasn't visited
                // yet. Destroyed objects compare equal to null in Unity.
                for (int i = allCatchedBullet.Count - 1; i >= 0; i--)
                {
                    if ((allCatchedBullet[i] == null) || (allCatchedBullet[i].BulletState == BulletState.Death))
                        allCatchedBullet.RemoveAt(i);
                }
                foreach (var bullet in allCatchedBullet)
                {
                    if (bullet != null && (bullet.BulletState != BulletState.Death))
                        bullet.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                }
                for (int i = allCatchedEnemy.Count - 1; i >= 0; i--)
                {
                    if (allCatchedEnemy[i]==null||(allCatchedEnemy[i].EnemyState == EnemyState.Death))
                        allCatchedEnemy.RemoveAt(i);
                }
                foreach (var enemy in allCatchedEnemy)
                {
                    if (enemy != null && (enemy.EnemyState != EnemyState.Death))
                       enemy.SpeedMulRate = 0;
                }
            }
        }

    }
}
