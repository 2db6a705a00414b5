/*
 * Bullet that hits towers instead of enemies. It keeps the base bounce handling on the border and
 * hill layers. On the tower layer it damages the tower as enemy-bullet damage and uses up a
 * pierce, and ends once none remain. Enemy layers are ignored, because this override does not call
 * the base handler.
 */
using UnityEngine;

public class HexagramBullet : Bullet
{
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
        else if (collision.gameObject.layer == towerLayer)
        {
            // Unlike enemy hits, tower hits have no invincibility check and apply no status
            // effect.
            collision.gameObject.GetComponent<Tower>().GainHp(-attackPower,TowerDamageType.EnemyBullet);
            if (OpinionManager.Instance.ParticalLevelDelta >= -1)
            {
                VFXManager.Instance.InitVFX(VFXManager.Instance.VFXData.bulletDamage, transform.position, rigidbody2D.velocity);
            }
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
}
