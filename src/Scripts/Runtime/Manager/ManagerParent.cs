/*
 * An empty singleton subclass that adds no members of its own.
 */
using UnityEngine;

public class ManagerParent : Singleton<ManagerParent>
{
}
