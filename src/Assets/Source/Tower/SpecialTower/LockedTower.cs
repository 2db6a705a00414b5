/*
 * A tower that removes itself instead of upgrading. OnUpgrade only sets a flag. On the next Update
 * the tower runs its death handling, deletes itself from the map manager at its position and
 * destroys its object. It also ignores electric damage.
 */
using UnityEngine;

public class LockedTower : Tower
{
    bool destroy = false;
    protected override void Update()
    {
        base.Update();
        if (destroy)
        {
            OnEnterDeath();
            Singleton<MapTowerManager>.Instance.DelTower(transform.position);
            Destroy(gameObject);
        }
    }
    public override void OnUpgrade(int level,TowerRepackType repack)
    {
        // The base upgrade is not called, so no level change is applied before removal.
        destroy = true;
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
