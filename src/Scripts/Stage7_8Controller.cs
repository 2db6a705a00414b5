/*
 * Runs the day-5 script of its level from Update. At set seconds it raises spawn strength, swaps
 * the music, shows title texts, revives and shields the sun tower and the mini towers, and plays
 * charge effects. Each step has its own flag, so it fires once. The steps are checked in time
 * order within a frame, so a jump past several thresholds fires them together, in order. OnDisable
 * stops the timer panel's special animation that starts at second 198.
 */
using UnityEngine;

public class Stage7_8Controller : MonoBehaviour
{
    public AudioClip specialBGM;
    public ParticleSystem chargeA;
    public ParticleSystem chargeB;
    private SunTower sunTower;
    private MiniSunTower[] miniSunTowers;
    private bool timeFlag000;
    private bool timeFlag00;
    private bool timeFlag0;
    private bool timeFlag1;
    private bool timeFlag2;
    public void Start()
    {
        // Throws if the scene has no SunTower.
        sunTower = FindObjectsOfType<SunTower>()[0];
        // Captured once in Start, so mini towers created later do not get the invincibility added
        // below.
        miniSunTowers = FindObjectsOfType<MiniSunTower>();
    }
    public void Update()
    {
        if (Singleton<LevelTimeManager>.Instance.CurrentDay == 5)
        {
            if (Singleton<LevelTimeManager>.Instance.CurrentSecond >= 0 && !timeFlag000)
            {
                timeFlag000 = true;
            }
            if (Singleton<LevelTimeManager>.Instance.CurrentSecond >= 140 && !timeFlag00)
            {
                timeFlag00 = true;
                Singleton<LevelSpawnManager>.Instance.SpawnStrengthMulRate *= 1.4f;
            }
            if (Singleton<LevelTimeManager>.Instance.CurrentSecond >= 194 && !timeFlag0)
            {
                timeFlag0 = true;
                // The 4 s fade-out ends at second 198, exactly when the special track starts
                // fading in.
                Singleton<AudioManager>.Instance.FadeOutLoopMusic(AudioType.BGM, 4f);
            }
            if (Singleton<LevelTimeManager>.Instance.CurrentSecond >= 198 && !timeFlag1)
            {
                timeFlag1 = true;
                Singleton<AudioManager>.Instance.FadeInLoopMusic(AudioType.BGM, specialBGM, 2f);
                Singleton<DamageNumberManager>.Instance.CreateTitleText((I2.Loc.LocalizedString)"Level_Text_TheLastTowerText1");
                Singleton<UIManager>.Instance.timePanelController.DisplayInfos();
                Singleton<UIManager>.Instance.timePanelController.StartSpecialAnime();
                sunTower.KillEnemies();
                sunTower.ReviveTower(5);
                // Invincibility is added to whatever time remains rather than set, so the 5 s here
                // and the 50 s at second 245 add up.
                sunTower.InvincibleTime += 5f;
                foreach (var item in miniSunTowers)
                {
                    item.InvincibleTime += 5f;
                }
                chargeA.Play();
            }
            if (Singleton<LevelTimeManager>.Instance.CurrentSecond >= 245 && !timeFlag2)
            {
                timeFlag2 = true;
                Singleton<DamageNumberManager>.Instance.CreateTitleText((I2.Loc.LocalizedString)"Level_Text_TheLastTowerText2");
                sunTower.ReviveTower(5,false);
                sunTower.InvincibleTime += 50f;
                foreach (var item in miniSunTowers)
                {
                    item.InvincibleTime += 50f;
                }
                chargeB.Play();
            }
        }
    }
    public void OnEnable()
    {

    }
    public void OnDisable()
    {
        // Pairs with StartSpecialAnime at second 198. It runs on every disable, even if that
        // second was never reached.
        Singleton<UIManager>.Instance.timePanelController.StopSpecialAnime();
    }
}
