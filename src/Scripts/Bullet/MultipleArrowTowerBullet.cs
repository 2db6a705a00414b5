/*
 * Arrow projectile that uses the base Bullet behaviour unchanged.
 */
using UnityEngine;

public class MultipleArrowTowerBullet : Bullet
{
}
