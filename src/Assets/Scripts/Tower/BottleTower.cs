/*
 * A tower that turns into another tower when upgraded. OnUpgrade only raises a flag. The next
 * Update plays an explosion and heals every tower collider within ExplotionRadio. It then runs the
 * tower's own death and rebuilds the bottleTower prefab on the same cell, carrying over the
 * current Health.
 */
using UnityEngine;

public class BottleTower : Tower
{
    public GameObject bottleTower;
    /// <summary>
    /// Set by OnUpgrade. It is acted on in Update, after base.Update has run for that frame.
    /// </summary>
    private bool destory = false;
    protected override void Update()
    {
        base.Update();
        if (destory)
        {
            Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosionDarkSun,transform.position,GetSpecialElementValue(SpecialElementType.ExplotionRadio));
            Singleton<ScreenVFXManager>.Instance.Flash(Singleton<ScreenVFXManager>.Instance.defaultFlashColorLight);
            Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyBouns);
            var allTower = Physics2D.OverlapCircleAll(transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio), TowerData.attackLayer);
            foreach (var collider in allTower)
            {
                var tower = collider.GetComponent<Tower>();
                // Any tower in range named BabyArrowTower also gets StudyATower before the heal.
                if (tower.TowerData.towerName == "BabyArrowTower")
                {
                    tower.GetComponent<BabyArrowTower>().StudyATower();
                }
                collider.GetComponent<Tower>().GainHp((int)GetSpecialElementValue(SpecialElementType.HealPower), TowerDamageType.Heal);
            }
            OnEnterDeath();
            // The cell is cleared before the replacement is built at the same position. Health is
            // copied so that damage already taken survives the swap.
            Singleton<MapTowerManager>.Instance.DelTower(transform.position);
            var newTower=Singleton<MapTowerManager>.Instance.BuildTower(bottleTower, transform.position);
            newTower.GetComponent<Tower>().Health = Health;
            Destroy(gameObject);
        }
    }
    public override void
        OnUpgrade(int level, TowerRepackType repack)
    {
        destory = true;
    }
}
