/*
 * Arrow projectile that uses the base Bullet behaviour without any overrides.
 */
using UnityEngine;

public class TemporaryArrowTowerBullet : Bullet
{
}
