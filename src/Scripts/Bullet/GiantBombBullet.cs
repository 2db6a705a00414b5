/*
 * Bullet that grows from half to full size over three seconds after each enable. Each pierce first
 * removes one and then adds ten, a net gain of nine, so enemy hits alone never use up a positive
 * pierce count.
 */
using UnityEngine;
using DG.Tweening;

public class GiantBombBullet : Bullet
{
    private Vector3 startScale;

    protected override void Awake()
    {
        base.Awake();
        // The scale is captured once, so repeated enables do not keep halving it.
        startScale = transform.localScale;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
         transform.localScale = startScale / 2;
        transform.DOScale(startScale, 3);
    }

    protected override void OnDisable()
    {
        // Stops the scale tween so it does not keep running on an inactive pooled object.
        transform.DOKill();
        base.OnDisable();
    }
    protected override void OnPenetration()
    {
        base.OnPenetration();
        penetrationTimes += 10;
    }
}
