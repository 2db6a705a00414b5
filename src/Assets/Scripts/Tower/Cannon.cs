/*
 * Adds nothing of its own. All targeting, firing and health behaviour comes from Tower.
 */
using UnityEngine;

public class Cannon : Tower
{

}
