using DG.Tweening;
using UnityEngine;
using Xunit;

public class TweenTests
{
    [Fact]
    public void TweenReachesItsEndValueAndCallsOnCompleteAfterItsDuration()
    {
        Engine.Reset();
        Transform transform = new GameObject("Mover").transform;
        bool completed = false;
        transform.DOMoveX(4f, 1f).SetEase(Ease.Linear).OnComplete(() => completed = true);

        Engine.Run(0.5f);
        Assert.InRange(transform.position.x, 1.9f, 2.1f);
        Assert.False(completed);

        Engine.Run(0.52f);
        Assert.Equal(4f, transform.position.x);
        Assert.True(completed);
    }
}
