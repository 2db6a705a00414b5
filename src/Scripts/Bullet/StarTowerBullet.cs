/*
 * Falling-star bullet. Its sprite child starts flyingHeight above the bullet and drops linearly to
 * it over the flight time while spinning. On landing it explodes, damaging up to the shrapnel
 * count of enemies in the blast radius. Init restarts the spin and a delayed fade-in, and switches
 * the trail on only after that delay.
 */
using DG.Tweening;
using UnityEngine;

public class StarTowerBullet : Bullet
{
    public float flyingHeight;
    public SpriteRenderer spriteRenderer;
    public LayerMask damageLayer;

    private float explosionRadio;
    private float shrapnelNumber;
    private float totalFlyingTime;
    protected override void Awake()
    {
        base.Awake();
       
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        trailRenderer.Clear();
    }

    /// <summary>
    /// Left empty because the spin is set up in Init, so randomRotate does not rotate the bullet
    /// itself.
    /// </summary>
    protected override void RandomRotete()
    {
       
    }

    public override void Init(Tower tower, Vector3 position, Vector2 velocity, int attackPower, int penetrationTimes, int bounceTimes, float flyingTime, EnemyStateData_SO enemyState = null, float stateTime = 0)
    {
        base.Init(tower, position, velocity, attackPower, penetrationTimes, bounceTimes, flyingTime, enemyState,stateTime);
        totalFlyingTime = this.flyingTime;
        explosionRadio = tower.GetSpecialElementValue(SpecialElementType.ExplotionRadio);
        shrapnelNumber = tower.GetSpecialElementValue(SpecialElementType.ShrapnelNumber);
        // Old tweens are killed first, because the pooled sprite would otherwise keep a previous
        // spin or fade.
        spriteRenderer.transform.DOKill();
        Vector3 to = new Vector3(0, 0, Random.Range(0f, 360f));
        spriteRenderer.transform.Rotate(to);
        // Spins one full turn per second from the random start angle, looping until the tween is
        // killed.
        spriteRenderer.transform.DORotate(to + new Vector3(0, 0, 360), 1, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
        spriteRenderer.DOKill();
        trailRenderer.enabled = false;
        // The alpha is zeroed so the sprite starts out invisible.
        spriteRenderer.color = new Color(255, 255, 255, 0);
        // The two fades to alpha 0 (instant, then 0.1 s) only act as a delay; after it, the trail
        // is enabled and cleared so it starts at the current position, and the sprite fades in to
        // 0.3 alpha over one second.
        spriteRenderer.DOFade(0, 0).OnComplete(()=> 
        {
        spriteRenderer.DOFade(0, 0.1f).OnComplete(()=> 
        {
            trailRenderer.enabled = true;
            trailRenderer.Clear();
            spriteRenderer.DOFade(0.3f, 1);
              
            });
        
          });

    }

    public override void OnFlying()
    {
        if (flyingTime > 0)
        {
            flyingTime -= Time.deltaTime;
            // Height is linear in the remaining time: with flyingHeight 5 and half the time left,
            // the sprite sits 2.5 above the bullet, and it reaches 0 at landing.
            spriteRenderer.transform.localPosition = new Vector3(0, flyingHeight * (flyingTime / totalFlyingTime), 0);
          
        }
        else
        {
            OnDestory();
        }
    }

    protected override void OnDeath()
    {
        base.OnDeath();
        VFXManager.Instance.InitBulletExploseVFX(VFXManager.Instance.VFXData.bulletExplosionDarkSun, transform.position, explosionRadio);
        // At most shrapnelNumber colliders are hit, counted after each hit, and each takes the
        // tower's current attack power.
        Collider2D[] enemies = Physics2D.OverlapCircleAll(transform.position, explosionRadio, damageLayer);
        int count = 0;
        int maxNumber = (int)shrapnelNumber;
        foreach (Collider2D enemy in enemies)
        {
            enemy.GetComponent<Enemy>().GainHp(-(int)tower.AttackPower,true);
            count++;
            if(count >= maxNumber)
            {
                break;
            }
        }
    }

}
