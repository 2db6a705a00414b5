/*
 * Asset that holds every AudioClip the game plays, made through the Game/AudioData_SO menu. The
 * clips are grouped by inspector headers: main-menu music, level events, pointer and UI sounds,
 * tower sounds and enemy sounds.
 */
using UnityEngine;

/// <summary>
/// 音频数据
/// </summary>
[CreateAssetMenu(fileName = "AudioData_SO", menuName = "Game/AudioData_SO")]
public class AudioData_SO : ScriptableObject
{
    [Header("背景音乐")]
    public AudioClip mainMenuBGM;
    [Header("关卡")]
    public AudioClip levelLoaded;
    public AudioClip levelStarted;
    public AudioClip newAreaDisplay;
    public AudioClip newAreaMoving;
    public AudioClip thunder;
    public AudioClip thunderDamage;
    [Header("界面")]
    public AudioClip UIClickTower;
    public AudioClip pointerClickDown;
    public AudioClip pointerClickUp;
    public AudioClip pointerCollsion;
    public AudioClip pointerEnter;
    public AudioClip pointerExit;
    [Header("防御塔")]
    public AudioClip towerDamage;
    public AudioClip towerDeath;
    public AudioClip towerDegrade;
    public AudioClip towerExploseBullet;
    public AudioClip towerRevive;
    public AudioClip towerSell;
    public AudioClip towerUpgrade;
    /// <summary>
    /// The sun tower has its own death, upgrade, glow and wave clips, kept apart from the generic
    /// tower clips above.
    /// </summary>
    public AudioClip sunTowerDeath;
    public AudioClip sunTowerGlowAudioClip;
    public AudioClip sunTowerUpgrade;
    public AudioClip sunTowerWave;
    [Header("敌人")]
    public AudioClip enemyBouns;
    public AudioClip enemyDamage;
    public AudioClip enemyDeath;
}
