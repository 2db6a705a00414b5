/*
 * Checks PoolManager reuse: an object pushed back is deactivated and handed out again for the same
 * prefab, and a second request then gets a new object.
 */
using UnityEngine;
using Xunit;

public class PoolTests
{
    [Fact]
    public void APushedObjectIsHandedOutAgainForItsPrefab()
    {
        Engine.Reset();
        PoolManager pool = new GameObject("PoolManager").AddComponent<PoolManager>();
        GameObject prefab = new GameObject("Bullet");

        GameObject bullet = pool.GetObject(prefab);
        pool.PushObject(bullet);
        Assert.False(bullet.activeSelf);

        Assert.Same(bullet, pool.GetObject(prefab));
        Assert.True(bullet.activeSelf);
        // The pooled bullet is already taken, so the pool must make another.
        Assert.NotSame(bullet, pool.GetObject(prefab));
    }
}
