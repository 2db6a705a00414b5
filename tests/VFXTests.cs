/*
 * Checks that a non-looping particle effect spawned by VFXManager stays active through its 0.5 s
 * duration, then is deactivated and handed out again as the same instance by the next InitVFX
 * call.
 */
using UnityEngine;
using Xunit;

public class VFXTests
{
    [Fact]
    public void AnEffectGoesBackToThePoolWhenItsSystemHasPlayed()
    {
        Engine.Reset();
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<PoolManager>();
        VFXManager vfxManager = managers.AddComponent<VFXManager>();
        GameObject prefab = new GameObject("Explosion");
        ParticleSystem prefabSystem = prefab.AddComponent<ParticleSystem>();
        prefabSystem.loop = false;
        prefabSystem.duration = 0.5f;

        ParticleSystem effect = vfxManager.InitVFX(prefab, new Vector3(2, 1, 0), Vector2.up);
        Assert.Equal(new Vector3(2, 1, 0), effect.transform.position);
        Engine.Run(0.3f);
        Assert.True(effect.gameObject.activeSelf);
        // Total run time is now 0.6, past the 0.5 duration, so the effect should have finished.
        Engine.Run(0.3f);

        Assert.False(effect.gameObject.activeSelf);
        Assert.Same(effect, vfxManager.InitVFX(prefab, Vector3.zero, Vector2.right));
    }
}
