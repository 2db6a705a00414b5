/*
 * Its damage scales with its current health fraction. Unless it has the salary or coffee tower
 * state, each attack state uses up one of a random 20–39 counts. At zero the tower is replaced by
 * the sleeping arrow tower, which keeps its health.
 */
using UnityEngine;

public class WorkingArrowTower : Tower
{
    public GameObject sleepingArrowTower;
    private int sleepCount;

    public override float AttackPower
    {
        get
        {
            // For example, base power 100 with 300 of 600 health gives 50.
            return base.AttackPower * ((float)Health / MaxHealth);
        }
    }
    protected override void Awake()
    {
        base.Awake();
        // The integer Range excludes its upper bound, so the count is 20 to 39.
        sleepCount = UnityEngine.Random.Range(20, 40);
    }

    public override void OnAttackState()
    {
        base.OnAttackState();
        if (!HasState("Tower_SalaryTower") && !HasState("Tower_CoffeeTower"))
        {
            sleepCount--;
            if (sleepCount <= 0)
            {
                OnEnterDeath();
                Singleton<MapTowerManager>.Instance.DelTower(transform.position);
                // Health is copied so the swap to the sleeping tower keeps the damage already
                // taken.
                Singleton<MapTowerManager>.Instance.BuildTower(sleepingArrowTower, transform.position, false, false).GetComponent<Tower>().Health = this.Health;
                Destroy(gameObject);
            }
        }

    }

}
