using UnityEngine;

public class BottleTower : Tower
{
    public GameObject bottleTower;
    private bool destory = false;
    protected override void Update()
    {
        base.Update();
        if (destory)
        {
            Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosionDarkSun,transform.position,GetSpecialElementValue(SpecialElementType.ExplotionRadio));
            Singleton<ScreenVFXManager>.Instance.Flash(Singleton<ScreenVFXManager>.Instance.defaultFlashColorLight);
            Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyBouns);
            var allTower = Physics2D.OverlapCircleAll((Vector2)transform.position, GetSpecialElementValue(SpecialElementType.ExplotionRadio), ((int)TowerData.attackLayer));
            foreach (var obj in allTower)
            {
                var tower = obj.GetComponent<Tower>();
                if (tower.TowerData.towerName == "BabyArrowTower")
                {
                    tower.GetComponent<BabyArrowTower>().StudyATower();
                }
                obj.GetComponent<Tower>().GainHp((int)GetSpecialElementValue(SpecialElementType.HealPower), TowerDamageType.Heal);
            }
            OnEnterDeath();
            Singleton<MapTowerManager>.Instance.DelTower(transform.position);
            var tower2=Singleton<MapTowerManager>.Instance.BuildTower(bottleTower, transform.position);
            tower2.GetComponent<Tower>().Health = Health;
            Destroy(gameObject);
        }
    }
    public override void
        OnUpgrade(int level, TowerRepackType repack)
    {
        destory = true;
    }
}
