/*
 * Crossbow projectile that relies entirely on the base Bullet behaviour.
 */
using UnityEngine;

public class CrossbowBullet : Bullet
{
   
}
