/*
 * Adds nothing to Tower; revive crystals use live instances as relay points.
 */
using UnityEngine;

public class RefractiveCrystal : Tower
{

}
