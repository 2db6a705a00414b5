/*
 * Asset of effect prefabs, made through the Game/VFXData_SO menu. It holds bullet hits and
 * explosions, line effects, generic tower effects, sun tower effects, and the enemy death and
 * damage arrays. VFXManager picks from the enemy arrays by body type.
 */
using UnityEngine;

/// <summary>
/// 特效数据
/// </summary>
[CreateAssetMenu(fileName = "VFXData_SO", menuName = "Game/VFXData_SO")]
public class VFXData_SO : ScriptableObject
{
    [Header("子弹")]
    public GameObject bulletBounce;
    public GameObject bulletDamage;
    public GameObject bulletDamageThunder;
    public GameObject bulletExplosion;
    public GameObject bulletExplosionDarkSun;
    public GameObject bulletExplosionPulse;
    public GameObject thermalTowerExplose;
    public GameObject earthquakeTowerWave;
    public GameObject pointerCollision;
    public GameObject thunder;
    [Header("连线")]
    public GameObject lineVFX;
    public GameObject lineVFX2;
    public GameObject lineVFX3;
    public GameObject lineVFX4;
    public GameObject lineVFXEnemy;
    [Header("防御塔")]
    public GameObject towerAttack;
    public GameObject towerBuild;
    public GameObject towerDamage;
    public GameObject towerDeath;
    public GameObject towerRevive;
    public GameObject towerSell;
    public GameObject towerUpgrade;
    [Header("太阳塔")]
    public GameObject sunTowerDeathVFX;
    public GameObject sunTowerEnterDeathVFX;
    public GameObject sunTowerExploseVFX;
    public GameObject sunTowerFullPowerVFX;
    public GameObject sunTowerGlowVFX;
    public GameObject sunTowerHugeDamage;
    public GameObject sunTowerRaisePower1VFX;
    public GameObject sunTowerRaisePower2VFX;
    public GameObject sunTowerRaisePower3VFX;
    [Header("敌人（按体型EnemyBodyType排列）")]
    public GameObject[] enemyDeathVFXs;
    public GameObject[] enemyDamageVFXs;
}
