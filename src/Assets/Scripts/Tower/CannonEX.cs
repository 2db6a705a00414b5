/*
 * A tower whose every Shoot call fires the base bullet and then spawns atkVFX at the tower's
 * position.
 */
using UnityEngine;

public class CannonEX : Tower
{
    public GameObject atkVFX;
    public override void Shoot(GameObject bulletObject, Vector2 dir)
    {
        base.Shoot(bulletObject, dir);
        Singleton<VFXManager>.Instance.InitVFX(atkVFX, transform.position, Vector2.right);
    }
}
