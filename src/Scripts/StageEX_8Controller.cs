/*
 * Runs a day-1 script from Update. Entering day 1 starts an outward enemy sweep from this object.
 * Second 34 fades in its track, second 180 plays the first charge effect, and second 200 starts a
 * 20 s music fade-out with the second charge effect. At second 220 the clock is moved back 200 s
 * and the sun tower's LastKill runs. Each step is guarded by its own flag so it fires once.
 */
using System.Collections;
using UnityEngine;

public class StageEX_8Controller : MonoBehaviour
{

    public ParticleSystem chargeA;
    public ParticleSystem chargeB;
    public AudioClip audioClip;
    private SunTower sunTower;
    private bool timeFlag0000;
    private bool timeFlag005;
    private bool timeFlag000;
    private bool timeFlag00;
    private bool timeFlag0;
    public void Start()
    {
        // Throws if the scene has no SunTower. Its attack layer is what KillEnemy sweeps.
        sunTower = FindObjectsOfType<SunTower>()[0];
    }
    public void Update()
		{
        if (Singleton<LevelTimeManager>.Instance.CurrentDay == 1 && !timeFlag0000)
				{
				    timeFlag0000 = true;
			  	  StartCoroutine(KillEnemy());
				}

				if (Singleton<LevelTimeManager>.Instance.CurrentDay == 1 && Singleton<LevelTimeManager>.Instance.CurrentSecond >= 34 && !timeFlag005)
				{
				    timeFlag005 = true;
				    Singleton<AudioManager>.Instance.FadeInLoopMusic(AudioType.BGM, audioClip, 4f);
				}
				if (Singleton<LevelTimeManager>.Instance.CurrentDay == 1 && Singleton<LevelTimeManager>.Instance.CurrentSecond >= 180 && !timeFlag000)
				{
				    timeFlag000 = true;
				    chargeA.Play();
				}
				if (Singleton<LevelTimeManager>.Instance.CurrentDay == 1 && Singleton<LevelTimeManager>.Instance.CurrentSecond >= 200 && !timeFlag00)
				{
				    timeFlag00 = true;
				    // The 20 s fade-out ends at second 220, the moment of the rewind below.
				    Singleton<AudioManager>.Instance.FadeOutLoopMusic(AudioType.BGM, 20f);
			  	  chargeB.Play();
    
				}
				if (Singleton<LevelTimeManager>.Instance.CurrentDay == 1 && Singleton<LevelTimeManager>.Instance.CurrentSecond >= 220 && !timeFlag0)
				{
				    // Setting 220 back to 20 puts the clock before the 34, 180 and 200 thresholds
				    // again. Their flags are already set, so none of them fires a second time, and
				    // timeFlag0 stops this block from repeating.
				    Singleton<LevelTimeManager>.Instance.CurrentSecond -= 200f;
				    timeFlag0 = true;
				    Singleton<DamageNumberManager>.Instance.CreateTitleText((I2.Loc.LocalizedString)"Level_Text_EXLevelText5A");
				    chargeB.Play();
				    sunTower.LastKill();
    
				}
		}

    public IEnumerator KillEnemy()
		{
			yield return new WaitForSeconds(2);
			// Rings grow by one unit every 0.1 s up to the map diagonal plus 5. For example, a
			// 30×40 map gives 50 + 5 = 55 rings over about 5.5 s. Every collider hit must carry an
			// Enemy component.
			int max_value = (int)Vector2Int.Distance(Vector2Int.zero, new Vector2Int(Singleton<MapDataManager>.Instance.Width, Singleton<MapDataManager>.Instance.Height)) + 5;
			for(int i = 1;i <= max_value; i++)
			{
				Collider2D[] collider2Ds = Physics2D.OverlapCircleAll(transform.position, i, sunTower.TowerData.attackLayer);
				foreach (var item in collider2Ds)
				{
					      // The flag is true when there are 40 hits or fewer. Otherwise it is true
					      // only when a draw from 0 to n-1 is 40 or less.
					      item.GetComponent<Enemy>().KillSelf(collider2Ds.Length <= 40 ? true: Random.Range(0,collider2Ds.Length) > 40 ? false : true);
				}
				yield return new WaitForSeconds(0.1f);
			}
		}
}
