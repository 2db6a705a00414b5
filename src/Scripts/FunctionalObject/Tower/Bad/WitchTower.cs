using System.Collections;
using UnityEngine;

public class WitchTower : Tower
{
    public GameObject damageVFX;

    public override IEnumerator Attack()
    {
        int _ComboCount = ComboCount;

        while (_ComboCount > 0)
        {
            Enemy en = lockTarget.GetComponent<Enemy>();

            en.GainHp(-(int)AttackPower, true, false);
            Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX2, transform.position, en.transform.position, 0, 0.3f, 0.05f, 0.3f);
            AttackAnime();

            if (en is Cloud)
            {
                (en as Cloud).SetOtherLayer();
                Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyBouns);
                Singleton<VFXManager>.Instance.InitVFX(damageVFX, en.transform.position, Vector2.right);
            }
            yield return new WaitForSeconds(ComboTime);
            if (--_ComboCount <= 0 || TowerActiveState == TowerActiveState.Death)
            {
                break;
            }

            SearchTarget();
            TowerActiveState = TowerActiveState.Cooldown;
            if (!TargetExsit(lockTarget))
                break;
        }
    }

    public override void SearchTarget()
    {
        lockTarget = null;
        int num = -1;
        Collider2D[] colliderlist = Physics2D.OverlapCircleAll(transform.position, AttackRange, (int)TowerData.attackLayer);

        for (int i = 0; i < colliderlist.Length; i++)
        {
            if (CheckHide(transform.position, colliderlist[i].GetComponent<Enemy>().GetPredictedPosition(Vector2.Distance(transform.position, colliderlist[i].transform.position) / BulletSpeed)))
                continue;

            num = i;

            Enemy t = colliderlist[i].GetComponent<Enemy>();
            if (t is Cloud && (t as Cloud).HasLayerState)
                break;
        }

        lockTarget = num >= 0 ? colliderlist[num].transform : null;

        if (TargetExsit(lockTarget))
        {
            TowerActiveState = TowerActiveState.Attack;
        }
    }
}
