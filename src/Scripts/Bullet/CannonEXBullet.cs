/*
 * Projectile that uses the base Bullet behaviour without any changes.
 */
using UnityEngine;

public class CannonEXBullet : Bullet
{
  
}
