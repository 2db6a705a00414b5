/*
 * Arrow projectile that uses the base Bullet behaviour with nothing added.
 */
using UnityEngine;

public class StrengthArrowTowerBullet : Bullet
{
}
