using UnityEngine;

/// <summary>
/// Bullet that deals no damage on contact. Hits on enemies, flying enemies and enemy walls only
/// spawn the impact effect and use up a pierce, while bounces on the border and hill layers work as
/// in the base. However the bullet ends (lifetime, bounces or pierces), OnDeath explodes at its
/// position. The explosion damages up to the shrapnel count of colliders in the radius, searched on
/// the tower data's attack layer.
/// </summary>
public class WizardTowerBullet : Bullet
{
    private float explosionRadio;
    private float shrapnelNumber;


    public override void Init(Tower tower, Vector3 position, Vector2 velocity, int attackPower, int penetrationTimes, int bounceTimes, float flyingTime, EnemyStateData_SO enemyState = null, float stateTime = 0)
    {
        base.Init(tower, position, velocity, attackPower, penetrationTimes, bounceTimes, flyingTime,enemyState,stateTime);
        // Read from the tower on every Init, so a change in the tower's stats applies from the
        // next shot.
        explosionRadio = tower.GetSpecialElementValue(SpecialElementType.ExplotionRadio);
        shrapnelNumber = tower.GetSpecialElementValue(SpecialElementType.ShrapnelNumber);

    }

    /// <summary>
    /// Replaces the base handler entirely, so contact damage and status effects never happen.
    /// </summary>
    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        if (bulletState == BulletState.Death)
        {
            return;
        }
        if (collision.gameObject.layer == borderLayer || collision.gameObject.layer == hillLayer)
        {
            if (OpinionManager.Instance.ParticalLevelDelta >= -1)
            {
                VFXManager.Instance.InitVFX(VFXManager.Instance.VFXData.bulletBounce, transform.position, -rigidbody2D.velocity);
            }
            if (bounceTimes > 0)
            {
                bounceTimes--;
                OnBounce(collision);
            }
            else
            {
                OnDestory();
            }
        }
        else if (collision.gameObject.layer == enemyLayer || collision.gameObject.layer == enemyFlyLayer)
        {

            Enemy enemy = collision.gameObject.GetComponent<Enemy>();
            // An invincible enemy neither triggers the effect nor uses up a pierce.
            if (enemy.IsInvincible())
            {
                return;
            }
            if (OpinionManager.Instance.ParticalLevelDelta >= -1)
            {
                VFXManager.Instance.InitVFX(VFXManager.Instance.VFXData.bulletDamage, transform.position, rigidbody2D.velocity);
            }
            // With penetrationTimes 0, the first enemy hit ends the bullet and sets off the
            // explosion.
            if (penetrationTimes > 0)
            {
                penetrationTimes--;
                OnPenetration();
            }
            else
            {
                OnDestory();
            }
        }
        else if (collision.gameObject.layer == enemyWallLayer)
        {


            Enemy enemy = collision.gameObject.GetComponent<Enemy>();
            // Invincible walls are passed through without using up a pierce.
            if (enemy.IsInvincible())
            {
                return;
            }
            if (OpinionManager.Instance.ParticalLevelDelta >= -1)
            {
                VFXManager.Instance.InitVFX(VFXManager.Instance.VFXData.bulletDamage, transform.position, rigidbody2D.velocity);
            }
            // Each wall hit uses up a pierce like an enemy hit, and the last one leads to the
            // explosion.
            if (penetrationTimes > 0)
            {
                penetrationTimes--;
                OnPenetration();
            }
            else
            {
                OnDestory();
            }
        }
    }
    protected override void OnDeath()
    {
        base.OnDeath();

        VFXManager.Instance.InitBulletExploseVFX(VFXManager.Instance.VFXData.bulletExplosionDarkSun, transform.position, explosionRadio);
        // Searches the layers in the tower data's attackLayer rather than a mask on the bullet.
        Collider2D[] enemies = Physics2D.OverlapCircleAll(transform.position, explosionRadio, tower.TowerData.attackLayer);
        int count = 0;
        // The cap is checked only after each hit, so a shrapnel count of 0 still damages the first
        // collider; the damage is the tower's current AttackPower cast to int.
        int maxNumber = (int)shrapnelNumber;
        foreach (Collider2D enemy in enemies)
        {
            enemy.GetComponent<Enemy>().GainHp(-(int)tower.AttackPower,true);
            count++;
            if (count >= maxNumber)
            {
                break;
            }
        }
    }
}
