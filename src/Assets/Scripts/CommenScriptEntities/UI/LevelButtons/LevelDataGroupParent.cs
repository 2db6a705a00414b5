/*
 * Holds the level group that a child LevelSelectButton reads during its Awake.
 */
using UnityEngine;

public class LevelDataGroupParent : MonoBehaviour
{
    public LevelDataGroup_SO levelDataGroup;
}
