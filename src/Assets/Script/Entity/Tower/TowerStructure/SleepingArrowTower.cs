/*
 * An arrow tower whose attack power scales with its remaining health and which turns into
 * workingArrowTower when woken. Receiving the salary or coffee state swaps it at once, keeping
 * Health and the same state. An upgrade only sets a flag; on the next Update the tower is deleted
 * and, at level 2 with the first or second repack, the working tower is built with the coffee or
 * salary state for 30.
 */
using UnityEngine;

public class SleepingArrowTower : Tower
{
    public GameObject workingArrowTower;
    public TowerStateData_SO salaryState;
    public TowerStateData_SO coffeeState;
    /// <summary>
    /// The float cast keeps the ratio fractional: 60 of 100 health gives 0.6 of base power.
    /// </summary>
    public override float AttackPower =>
        base.AttackPower * ((float)Health / MaxHealth);

    private bool destory = false;

    protected override void Update()
    {
       
        base.Update();
        if (destory)
        {
            OnEnterDeath();
            MapTowerManager.Instance.DelTower(transform.position);
            if (level == 2
                && reapckType == TowerRepackType.Repack1)
            {
                var t = MapTowerManager.Instance.BuildTower
                    (workingArrowTower, transform.position,
                    false, false).GetComponent<Tower>();
                t.Health = Health;
                t.AddState(coffeeState, 30);
            }
            if (level == 2
                && reapckType == TowerRepackType.Repack2)
            {
                var t = MapTowerManager.Instance.BuildTower
                    (workingArrowTower, transform.position,
                    false, false).GetComponent<Tower>();
                t.Health = Health;
                t.AddState(salaryState, 30);
            }
            Destroy(gameObject);
        }
    }

    public override void AddState(TowerStateData_SO towerStateData_SO, float effectTime)
    {
        base.AddState(towerStateData_SO, effectTime);
        if (towerStateData_SO.towerStateName == "Tower_SalaryTower"
            || towerStateData_SO.towerStateName == "Tower_CoffeeTower")
        {
            OnEnterDeath();
            MapTowerManager.Instance.DelTower(transform.position);
            var t = MapTowerManager.Instance.BuildTower(
                workingArrowTower, transform.position,false, false)
                .GetComponent<Tower>();
            t.Health = Health;
            t.AddState(towerStateData_SO, effectTime);
            Destroy(gameObject);

            return;
        }
    }
    /// <summary>
    /// Does not call the base upgrade. Update does the swap on its next run and reads the tower's
    /// level field, not this parameter.
    /// </summary>
    public override void OnUpgrade(int level,TowerRepackType repack)
    {
        destory = true;
    }
    
}
