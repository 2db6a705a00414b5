/*
 * Serializable entry pairing an enemy type name with text keys and a sprite.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyTypeData
{
    public string typeName;
    public string typeNameKey;
    public string typeDescribeKey;
    public Sprite sprite;
}
