/*
 * Holds the item type that a child ItemSelectButton reads during its Awake.
 */
using UnityEngine;

public class ItemSelectButtonParent : MonoBehaviour
{
    public Items itemType;
}
