/*
 * Scales enemy spawn strength over days 0 to 4 and sweeps enemies away at the start of days 1 to
 * 4. Start halves the spawn multiplier unless difficulty is Impossible. Reaching second 140 on
 * each of days 0 to 4 multiplies it by 1.4 once, and entering each of days 1 to 4 divides it by
 * 1.4, undoing the previous day's boost. For example, r becomes 0.5r, then 0.7r at 140 s on day 0,
 * then 0.5r again when day 1 starts.
 */
using System.Collections;
using UnityEngine;

public class Stage7_8BController : MonoBehaviour
{
    private SunTower sunTower;
    private bool[] timeFlage1 = new bool[5];
    private bool[] timeFlage2 = new bool[5];
		private float timecnt = 140;
    public void Start()
    {
        // Throws if the scene has no SunTower. Its attack layer decides which colliders the sweep
        // hits.
        sunTower = FindObjectsOfType<SunTower>()[0];
        if (Singleton<GameDataManager>.Instance.LevelDifficulty != Difficulty.Impossible)
            Singleton<LevelSpawnManager>.Instance.SpawnStrengthMulRate *= 0.5f;
    }
    public void Update()
		{

    for (int i = 0; i < 5; i++)
			{
				    if (!timeFlage1[i] && Singleton<LevelTimeManager>.Instance.CurrentDay == i && Singleton<LevelTimeManager>.Instance.CurrentSecond >= timecnt)
				    {
				    		timeFlage1[i] = true;
				    		Singleton<LevelSpawnManager>.Instance.SpawnStrengthMulRate *= 1.4f;
				    }
			}
			for (int i = 1; i < 5; i++)
			{
				    if (!timeFlage2[i] && Singleton<LevelTimeManager>.Instance.CurrentDay == i)
				    {
				    		timeFlage2[i] = true;
				    		Singleton<LevelSpawnManager>.Instance.SpawnStrengthMulRate /= 1.4f;
				    		StartCoroutine(KillEnemy());
				    }
			}
		}
		public IEnumerator KillEnemy()
		{
			yield return new WaitForSeconds(2);
			int max_value = (int)Vector2Int.Distance(Vector2Int.zero, new Vector2Int(Singleton<MapDataManager>.Instance.Width, Singleton<MapDataManager>.Instance.Height)) + 5;
			for(int i = 1;i <= max_value; i++)
			{
				Collider2D[] collider2Ds = Physics2D.OverlapCircleAll(transform.position, i, sunTower.TowerData.attackLayer);
				foreach (var item in collider2Ds)
				{
					      // Up to 40 hits the flag is always true. Above that, Random.Range picks
					      // from 0 to n-1 and the flag is true for 41 of those n values, so with
					      // 100 hits it is true about 41% of the time.
					      item.GetComponent<Enemy>().KillSelf(collider2Ds.Length <= 40 ? true: Random.Range(0,collider2Ds.Length) > 40 ? false : true);

				}
				yield return new WaitForSeconds(0.1f);
			}
		}
}
