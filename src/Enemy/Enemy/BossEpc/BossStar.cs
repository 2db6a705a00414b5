/*
 * Boss that splits when hurt. Each damaging hit that may spawn and leaves it alive calls up
 * spawnCount skillSpawn enemies at its position, and they carry its strength multiplier and path
 * progress.
 */
using UnityEngine;

/// <summary>
/// 星星减产add怪
/// </summary>
public class BossStar : Enemy
{
    public GameObject skillSpawn;  //释放技能
    public int spawnCount; //产生数量

    public override void GainHp(int value, bool canInit = true, bool bystate = false)
    {
        base.GainHp(value, canInit, bystate);

        // This is checked after the base call, so if that call has put the boss in the Death state
        // nothing spawns; heals (value >= 0) never spawn.
        if (canInit && value < 0 && enemyState != EnemyState.Death)
        {
            for (int i = 0; i < spawnCount; i++)
            {
                var enemy = PoolManager.Instance.GetObject(skillSpawn).GetComponent<Enemy>();
                enemy.Init(transform.position, strengthMulRate, targetList, currentCount, true);
                enemy.FlashAnime();
            }
            // One sound plays per hit, not per spawned enemy.
            AudioManager.Instance.PlaySoundEffect(AudioType.SE, AudioManager.Instance.audioData.enemyBouns);
        }
    }





    public override void GetNextPos()
    {
        if (currentCount+1 == targetList.Count) { return; }
        ++currentCount;
        float angle = Random.Range(0f, 360f);
        float offsetRadio = targetList[currentCount].radio * Random.Range(0f, 0.3f);
        targetPosition = targetList[currentCount].transform.position + new Vector3(offsetRadio * Mathf.Cos(angle), offsetRadio * Mathf.Sin(angle), 0);
    }

    protected override void OnBounce(Collision2D collision)
    {
        initSpeed = false;
        CheckPathPoint();
    }
}
