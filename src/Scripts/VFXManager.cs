/*
 * Spawns effects through the object pool and returns them when they finish. InitVFX places,
 * rotates, rescales and plays a pooled particle system. A coroutine then waits for it to end and
 * pushes it back to the pool. The explosion and enemy variants rescale what InitVFX returns. Line
 * effects use their own coroutine, which narrows a two-point LineRenderer and then pushes it back.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 特效管理：从对象池生成特效，播放完后回收
/// </summary>
public class VFXManager : Singleton<VFXManager>
{
    [Header("特效数据")]
    public VFXData_SO VFXData;

    //在position生成朝向direction的粒子特效
    public ParticleSystem InitVFX(GameObject prefab, Vector3 position, Vector2 direction)
    {
        GameObject vfx = Singleton<PoolManager>.Instance.GetObject(prefab);
        vfx.transform.position = position;
        // Turns about z to face the direction: (0,1) gives 90 degrees and (-1,0) gives 180
        // degrees.
        vfx.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
        // A pooled object keeps its old scale, so it is reset to the prefab's. Without this, the
        // callers' multiplied scales would compound on each reuse.
        vfx.transform.localScale = prefab.transform.localScale;
        ParticleSystem particleSystem = vfx.GetComponent<ParticleSystem>();
        particleSystem.Play();
        StartCoroutine(PushAfterPlay(particleSystem));
        return particleSystem;
    }

    //爆炸特效，大小随爆炸半径
    public void InitBulletExploseVFX(GameObject prefab, Vector3 position, float radius)
    {
        // Example: a prefab scale of (1,1,1) and radius 2 give (2,2,2); the effect faces right, at
        // 0 degrees.
        InitVFX(prefab, position, Vector2.right).transform.localScale = prefab.transform.localScale * radius;
    }

    //两点之间的连线特效，从startWidth变细到endWidth后消失
    public void InitLineVFX(GameObject prefab, Vector3 startPos, Vector3 endPos, float delay = 0, float startWidth = 0.3f, float endWidth = 0.05f, float lifeTime = 0.3f)
    {
        StartCoroutine(LineVFX(prefab, startPos, endPos, delay, startWidth, endWidth, lifeTime));
    }

    public void InitEnemyDeathVFX(EnemyBodyType enemyBodyType, Vector3 position, Vector2 direction, float scale)
    {
        // The body type's value is the array index; the scale multiplies the prefab scale that
        // InitVFX has just reset.
        InitVFX(VFXData.enemyDeathVFXs[(int)enemyBodyType], position, direction).transform.localScale *= scale;
    }

    public void InitEnemyDamageVFX(EnemyBodyType enemyBodyType, Vector3 position, Vector2 direction, float scale)
    {
        InitVFX(VFXData.enemyDamageVFXs[(int)enemyBodyType], position, direction).transform.localScale *= scale;
    }

    private IEnumerator PushAfterPlay(ParticleSystem particleSystem)
    {
        //单次特效播放完持续时间后结束，循环特效等到被停止
        yield return new WaitForSeconds(particleSystem.main.duration);
        yield return new WaitWhile(() => particleSystem.main.loop && particleSystem.isPlaying);
        //已被其他脚本回收的、随场景销毁的不再回收
        if (particleSystem != null && particleSystem.gameObject.activeSelf)
        {
            Singleton<PoolManager>.Instance.PushObject(particleSystem.gameObject);
        }
    }

    private IEnumerator LineVFX(GameObject prefab, Vector3 startPos, Vector3 endPos, float delay, float startWidth, float endWidth, float duration)
    {
        if (delay > 0)
        {
            // The delay is in scaled time, so a pause holds the line back.
            yield return new WaitForSeconds(delay);
        }
        GameObject vfx = Singleton<PoolManager>.Instance.GetObject(prefab);
        LineRenderer lineRenderer = vfx.GetComponent<LineRenderer>();
        lineRenderer.positionCount = 2;
        lineRenderer.SetPosition(0, startPos);
        lineRenderer.SetPosition(1, endPos);
        // Time advances by scaled deltaTime, so at a time scale of 0 the line holds its width.
        // With the defaults 0.3, 0.05 and 0.3 s, the width at 0.15 s is 0.175.
        for (float time = 0; time < duration; time += Time.deltaTime)
        {
            lineRenderer.widthMultiplier = Mathf.Lerp(startWidth, endWidth, time / duration);
            yield return null;
        }
        // An object destroyed meanwhile, for example by a scene load, compares equal to null in
        // Unity and is not pushed.
        if (vfx != null)
        {
            Singleton<PoolManager>.Instance.PushObject(vfx);
        }
    }
}
