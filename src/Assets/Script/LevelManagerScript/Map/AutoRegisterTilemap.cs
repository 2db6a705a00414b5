/*
 * Empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;

public class AutoRegisterTilemap : MonoBehaviour
{
}
