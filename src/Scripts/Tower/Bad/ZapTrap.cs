using System.Collections;
using UnityEngine;

public class ZapTrap : Tower
{
    public override IEnumerator Attack()
    {
        Enemy en = lockTarget.GetComponent<Enemy>();
        AttackAnime();
        Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX3, transform.position, en.transform.position,0, 0.3f, 0.05f, 0.3f);
        Singleton<VFXManager>.Instance.InitVFX(Singleton<VFXManager>.Instance.VFXData.bulletDamageThunder, en.transform.position, Vector2.right);

        int resultDamage = (int)AttackPower;
        int num = Mathf.Min(Mathf.Clamp(en.Health, 25, 600), resultDamage);
        en.GainHp(-num,true,true);
        resultDamage -= num;

        if (resultDamage > 0)
        {
            foreach (Collider2D collider in Physics2D.OverlapCircleAll(en.transform.position, 5.5f, (int)TowerData.attackLayer))
            {
                Enemy en2 = collider.GetComponent<Enemy>();
                if (en2 == en)
                    continue;
                int num2 = Mathf.Min(Mathf.Clamp(en2.Health, 20, 100), resultDamage);
                en2.GainHp(-num2, true, true);
                resultDamage -= num2;

                Singleton<VFXManager>.Instance.InitLineVFX(Singleton<VFXManager>.Instance.VFXData.lineVFX3, collider.transform.position, en.transform.position,0, 0.3f, 0.05f, 0.3f);
                if (resultDamage <= 0)
                    break;
            }
        }

        int subHealth = 50;
        if (HasState("Tower_Weather_Storm_Lv1"))
        {
            subHealth = 25;
        }
        if (HasState("Tower_Weather_Storm_Lv2"))
        {
            subHealth = 25;
        }
        if (HasState("Tower_Weather_Storm_Lv3"))
        {
            subHealth = 20;
        }
        if (HasState("Tower_Weather_Storm_Lv4"))
        {
            subHealth = 20;
        }
        GainHp(-subHealth, TowerDamageType.SelfDamage);
        yield return null;
    }

    public override void SearchTarget()
    {
        lockTarget = null;
        Collider2D[] colliderlist = Physics2D.OverlapCircleAll(transform.position, AttackRange, (int)TowerData.attackLayer);
        float damage = 0;

        foreach (Collider2D collider in colliderlist)
        {
            if (CheckHide(transform.position, collider.GetComponent<Enemy>().GetPredictedPosition(Vector2.Distance(transform.position, collider.transform.position) / BulletSpeed)))
                continue;
            if (collider.GetComponent<Enemy>().Health > damage)
            {
                damage = collider.GetComponent<Enemy>().Health;
                lockTarget = collider.transform;
            }
        }

        if (TargetExsit(lockTarget))
        {
            TowerActiveState = TowerActiveState.Attack;
        }

    }

    public override void GainHp(int value, TowerDamageType damageType, Enemy enemy = null)
    {
        if (damageType == TowerDamageType.Eletric && value < 0)
        {
            value = 0;
        }
        base.GainHp(value, damageType, enemy);
    }

}
