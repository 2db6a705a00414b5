/*
 * Projectile that uses the base Bullet behaviour with nothing overridden.
 */
using UnityEngine;

public class CycloneTowerBullet : Bullet
{
}
