/*
 * Asset for one enemy kind. It holds the body type, strength and spawn value, base health, attack
 * power and interval, movement tuning, the states the enemy starts with, and the prefabs spawned
 * on death with their counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "EnemyData_SO", menuName = "Enemy/EnemyData_SO")]
public class EnemyData_SO : ScriptableObject
{
    [Header("名称")] public string enemyType;
    public EnemyBodyType enemyBodyType;

    [Header("基础数值")] public float enemyStrength;
    public float enemySpawnValue;
    public int baseMaxHealth;
    public int attackPower;
    /// <summary>
    /// Assigned to attackCooldown after a contact hit on a tower, so it is the minimum time between
    /// such hits.
    /// </summary>
    public float attackTime;

    [Header("移动")] public bool autoRotate;
    public float autoRotateSpeed;
    public bool randomStartRotate;
    public float minInitSpeed, maxInitSpeed;
    public float maxSpeed, acceleration, rotateSpeed;
    public float bounceSpeed;

    public List<EnemyStateData_SO> startStates = new List<EnemyStateData_SO>();
    
    public List<InitOnDeath> initOnDeath = new List<InitOnDeath>();
}

[Serializable]
public class InitOnDeath
{
    public GameObject initPrefab;
    public int iniNumber;
}
