/*
 * Strikes enemies instantly with a line effect instead of a bullet, ComboCount times per attack
 * with ComboTime between hits. SearchTarget prefers a Cloud enemy that has its layer state, and
 * hitting a Cloud calls SetOtherLayer and plays a sound and a VFX. Between hits the tower
 * retargets and stops early if it has died or no target is left.
 */
using System.Collections;
using UnityEngine;

public class WitchTower : Tower
{
    public GameObject damageVFX;

    public override IEnumerator Attack()
    {
        // Trace for ComboCount 3: hit, wait, 2 left, retarget, hit, wait, 1 left, retarget, hit,
        // wait, 0 left, stop. That is three hits and three waits.
        int comboLeft = ComboCount;

        while (comboLeft > 0)
        {
            Enemy enemy = lockTarget.GetComponent<Enemy>();

            // The damage is truncated to an int and passed as a negative value to GainHp.
            enemy.GainHp(-(int)AttackPower, true, false);
            Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX2, transform.position, enemy.transform.position, 0, 0.3f, 0.05f, 0.3f);
            AttackAnime();

            if (enemy is Cloud)
            {
                (enemy as Cloud).SetOtherLayer();
                Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyBouns);
                Singleton<VFXManager>.Instance.InitVFX(damageVFX, enemy.transform.position, Vector2.right);
            }
            yield return new WaitForSeconds(ComboTime);
            if (--comboLeft <= 0 || TowerActiveState == TowerActiveState.Death)
            {
                break;
            }

            // Retargets between hits, so each hit of the combo can land on a different enemy.
            SearchTarget();
            TowerActiveState = TowerActiveState.Cooldown;
            if (!TargetExsit(lockTarget))
                break;
        }
    }

    /// <summary>
    /// Enemies are skipped if CheckHide reports them hidden at their predicted position, using
    /// distance / BulletSpeed as the lead time. The first visible Cloud with HasLayerState ends the
    /// scan. Otherwise the last visible collider in array order becomes the target.
    /// </summary>
    public override void SearchTarget()
    {
        lockTarget = null;
        int targetIndex = -1;
        Collider2D[] colliderlist = Physics2D.OverlapCircleAll(transform.position, AttackRange, TowerData.attackLayer);

        for (int i = 0; i < colliderlist.Length; i++)
        {
            if (CheckHide(transform.position, colliderlist[i].GetComponent<Enemy>().GetPredictedPosition(Vector2.Distance(transform.position, colliderlist[i].transform.position) / BulletSpeed)))
                continue;

            targetIndex = i;

            Enemy enemy = colliderlist[i].GetComponent<Enemy>();
            if (enemy is Cloud && (enemy as Cloud).HasLayerState)
                break;
        }

        lockTarget = targetIndex >= 0 ? colliderlist[targetIndex].transform : null;

        if (TargetExsit(lockTarget))
        {
            TowerActiveState = TowerActiveState.Attack;
        }
    }
}
