/*
 * Lobbed shell that moves on the base velocity while its sprite child follows a parabolic arc
 * worked out in Init from the tower's speed and range. When the flight time runs out, OnDeath
 * plays an explosion and damages every collider on damageLayer inside the radius, with no limit on
 * the count.
 */
using UnityEngine;

public class DebugBullet : Bullet
{
    public float flyingHeight;
    public SpriteRenderer spriteRenderer;
    public LayerMask damageLayer;

    private float exploseRadio;

    private float totalFlyingHeight;
    private float totalFlyingTime;
    protected override void Awake()
    {
        base.Awake();

    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // Removes any height offset the sprite kept from its previous flight.
        spriteRenderer.transform.localPosition = Vector3.zero;
    }

    public override void Init(Tower tower, Vector3 position, Vector2 velocity, int attackPower, int penetrationTimes, int bounceTimes, float flyingTime, EnemyStateData_SO enemyState = null, float stateTime = 0)
    {
        base.Init(tower, position, velocity, attackPower, penetrationTimes, bounceTimes,  flyingTime, enemyState,stateTime);
        totalFlyingTime = this.flyingTime;
        // The peak height is proportional to the distance flown over the attack range, times
        // flyingHeight.
        totalFlyingHeight = flyingTime * tower.BulletSpeed / tower.AttackRange * flyingHeight;
        exploseRadio = tower.GetSpecialElementValue(SpecialElementType.ExplotionRadio);


    }

    public override void OnFlying()
    {
        if (flyingTime > 0)
        {
            // The sprite is shifted by the height difference between the current and next time
            // step.
            float dHeight = GetHeight(totalFlyingTime - flyingTime + Time.deltaTime) - GetHeight(totalFlyingTime - flyingTime);
            if (flyingTime - Time.deltaTime < 0)
            {
                // On the final frame the step stops at the total flight time, so the sprite lands
                // back at height zero.
                dHeight = GetHeight(totalFlyingTime) - GetHeight(totalFlyingTime - flyingTime);
            }

            flyingTime -= Time.deltaTime;
            spriteRenderer.transform.position += new Vector3(0, dHeight, 0);
        }
        else
        {
            OnDestory();
        }
    }

    public float GetHeight(float t)
    {
        // Equals 4H·t·(T−t)/T²: zero at launch and landing, with a peak of H at the midpoint.
        return -(4 * totalFlyingHeight / (totalFlyingTime * totalFlyingTime)) * t * t + 4 * totalFlyingHeight / totalFlyingTime * t;
    }
    protected override void OnDeath()
    {
        VFXManager.Instance.InitBulletExploseVFX(VFXManager.Instance.VFXData.bulletExplosion, transform.position, exploseRadio);
        // Every collider found takes the bullet's own attackPower, with no cap on how many are
        // hit.
        Collider2D[] enemies = Physics2D.OverlapCircleAll(transform.position, exploseRadio, damageLayer);
        foreach(Collider2D c in enemies)
        {
            c.GetComponent<Enemy>().GainHp(-attackPower,true);
        }
    }
}
