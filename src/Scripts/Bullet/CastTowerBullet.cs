/*
 * Lobbed shell that travels on the base velocity while its sprite child rises and falls along a
 * parabola. Init derives the arc's peak and duration from the tower's stats. Each frame, OnFlying
 * shifts the sprite by the change in height. When the flight time runs out, OnDeath spawns an
 * explosion effect and damages enemies inside the blast radius, up to the shrapnel count.
 */
using UnityEngine;

public class CastTowerBullet : Bullet
{
    public float flyingHeight;
    public SpriteRenderer spriteRenderer;
    public LayerMask damageLayer;

    private float explosionRadio;
    private float shrapnelNumber;

    private float totalFlyingHeight;
    private float totalFlyingTime;
    protected override void Awake()
    {
        base.Awake();
       
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // Clears any height offset left on the sprite from a previous flight of this pooled
        // bullet.
        spriteRenderer.transform.localPosition = Vector3.zero;
    }
    protected override void RandomRotete()
    {
        spriteRenderer.transform.Rotate(0, 0, Random.Range(0f, 360f));
    }

    public override void Init(Tower tower, Vector3 position, Vector2 velocity, int attackPower, int penetrationTimes, int bounceTimes, float flyingTime, EnemyStateData_SO enemyState = null, float stateTime = 0)
    {
        base.Init(tower, position, velocity, attackPower, penetrationTimes, bounceTimes, flyingTime, enemyState,stateTime);
        totalFlyingTime = this.flyingTime;
        // Flight time times speed gives the distance covered, so the peak scales with distance
        // relative to range: a shot at half the attack range peaks at half of flyingHeight.
        totalFlyingHeight = flyingTime * tower.BulletSpeed / tower.AttackRange * flyingHeight;
        explosionRadio = tower.GetSpecialElementValue(SpecialElementType.ExplotionRadio);
        shrapnelNumber = tower.GetSpecialElementValue(SpecialElementType.ShrapnelNumber);
     
    }

    public override void OnFlying()
    {
        if (flyingTime > 0)
        {
            // The sprite is moved by the height change over this frame rather than placed at a
            // height, so the arc adds to the movement it already inherits from the parent.
            float dHeight = GetHeight(totalFlyingTime - flyingTime + Time.deltaTime) - GetHeight(totalFlyingTime - flyingTime);
            // On the last frame the step is clipped to the end of the flight, so the summed
            // offsets come back to height zero.
            if (flyingTime - Time.deltaTime < 0)
            {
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
    /// <summary>
    /// 求时间t对应的高度
    /// </summary>
    public float GetHeight(float t)
    {
       // Downward parabola h(t) = 4H·t·(T−t)/T², which is zero at t=0 and t=T and reaches H at
       // T/2; for example, H=2 and T=1 give h(0.5)=2.
       return -(4 * totalFlyingHeight / (totalFlyingTime * totalFlyingTime)) * t * t + 4 * totalFlyingHeight / totalFlyingTime * t;
    }

    protected override void OnDeath()
    {
        base.OnDeath();
        VFXManager.Instance.InitBulletExploseVFX(VFXManager.Instance.VFXData.bulletExplosionDarkSun, transform.position, explosionRadio);
        // Damage uses the tower's current AttackPower, not the bullet's own attackPower, and at
        // most shrapnelNumber colliders are hit, in the order the overlap query returns them.
        Collider2D[] enemies = Physics2D.OverlapCircleAll(transform.position, explosionRadio, damageLayer);
        int count = 0;
        int maxNumber = (int)shrapnelNumber;
        foreach (Collider2D enemy in enemies)
        {
            enemy.GetComponent<Enemy>().GainHp(-(int)tower.AttackPower,true);
            count++;
            // The cap is checked only after each hit, so a shrapnel count of 0 or 1 still damages
            // the first collider.
            if(count >= maxNumber)
            {
                break;
            }
        }
    }
}
