/*
 * Tower type whose behaviour comes entirely from Tower.
 */
using UnityEngine;

public class GoldenWatermelonTower : Tower
{
}
