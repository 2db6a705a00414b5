/*
 * Drives a tower that loses autoHealthDecrease health every second and, on death, bursts to heal
 * the enemies around it. Once destroyed, it checks the towers in its square: if at least four are
 * GoldMine, it builds the goldApple prefab in its place; otherwise four CrystalMine towers make it
 * build crystalApple.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppleTower : Tower
{
    public GameObject goldApple;
    public GameObject crystalApple;
    private float timer = 1f;
    public int autoHealthDecrease;

    protected override void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            GainHp(-autoHealthDecrease, TowerDamageType.SelfDamage);

            // Adding one second instead of resetting keeps the overshoot: a timer at -0.02 becomes
            // 0.98, so the drain averages one tick per second.
            timer++;
        }

        base.Update();
    }

    public override void OnEnterDeath()
    {
        Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosionDarkSun, transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio));

        Singleton<ScreenVFXManager>.Instance.ShakeScreen(1f, 0.05f);
        Singleton<ScreenVFXManager>.Instance.Flash(Singleton<ScreenVFXManager>.Instance.defaultFlashColorLight, 0.06f);
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyBouns);
        // Every collider on the attack layer inside the explosion radius is expected to carry an
        // Enemy, which receives a positive HealPower amount.
        Collider2D[] circleArray = Physics2D.OverlapCircleAll(transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio), TowerData.attackLayer.value);
        foreach (Collider2D col in circleArray)
        {
            col.GetComponent<Enemy>().GainHp((int)GetSpecialElementValue(SpecialElementType.HealPower));
        }

        base.OnEnterDeath();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        List<Tower> towers = MapTowerManager.Instance.GetTowersBySquare(transform.position);
        int sameCount = 0;
        foreach (Tower t in towers)
        {
            if (t.TowerData.towerName == "GoldMine")
            {
                sameCount++;
            }
        }
        // GoldMine is checked first, so a square holding four of each type yields a gold apple.
        if (sameCount >= 4)
        {
            MapTowerManager.Instance.BuildTower(goldApple, transform.position, false);
        }
        else
        {
            sameCount = 0;
            foreach (Tower t in towers)
            {
                if (t.TowerData.towerName == "CrystalMine")
                {
                    sameCount++;
                }
            }
            if (sameCount >= 4)
            {
                MapTowerManager.Instance.BuildTower(crystalApple, transform.position, false);
            }
        }
    }
}
