/*
 * On destruction, shows a floating text pairing a random tower's display name with its towerName,
 * parented to the DamageNumberManager rather than to this object.
 */
using UnityEngine;

public class SignTower : Tower
{
    protected override void OnDestroy()
    {
        base.OnDestroy();
        var towers = ConstManager.Instance.gameConstConfig.GetAllTowers(true);
        int rand = Random.Range(0, towers.Count);
        DamageNumberManager.Instance.CreateNeonNumber(transform.position, DamageNumberManager.Instance.transform,
            towers[rand].GetComponent<Tower>().GetNameText() + " = " +
            towers[rand].GetComponent<Tower>().TowerData.towerName, 1);
    }
}
