/*
 * Adds no behaviour of its own; everything comes from Tower.
 */
using UnityEngine;

public class MultipleArrowTower : Tower
{
}
