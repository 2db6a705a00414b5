/*
 * A Tower subclass that adds nothing and keeps all of its base behaviour.
 */
using UnityEngine;

public class DebugTower : Tower
{
}
