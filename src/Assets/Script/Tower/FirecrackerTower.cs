/*
 * Chain-reaction firecracker. TryBoom damages enemies within AttackRange, then schedules the same
 * boom on every other living FirecrackerTower in range. Each delay is 0.05 seconds per unit of
 * distance. bombDict keeps the highest bombIndex seen for each matchName, so a tower fires once
 * per chain and relayed calls coming back to it stop there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class FirecrackerTower : Tower
{
    public LayerMask towerLayerMask;
    private Dictionary<string, int> bombDict = new Dictionary<string, int>();
    public void TryBoom(string matchName, int bombIndex)
    {
        if (!bombDict.ContainsKey(matchName))
        {
            // Starting at -1 lets index 0 fire the first time.
            bombDict.Add(matchName, -1);
        }
        // For example, "m" with index 2 fires and stores 2; a relayed "m" with 2 returns here,
        // while a later "m" with 3 fires again.
        if (bombDict[matchName] >= bombIndex)
        {
            return;
        }
        bombDict[matchName] = bombIndex;
        AttackAnime();
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyBouns);
        Singleton<ScreenVFXManager>.Instance.ShakeScreen(0.05f, 0.03f);
        Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.SE, Singleton<AudioManager>.Instance.audioData.enemyDeath);
        Singleton<VFXManager>.Instance.InitBulletExploseVFX(Singleton<VFXManager>.Instance.VFXData.bulletExplosion, base.transform.position, AttackRange);
        Collider2D[] enemies = Physics2D.OverlapCircleAll(base.transform.position, AttackRange, TowerData.attackLayer);
        foreach (Collider2D collider2D in enemies)
        {
            // AttackPower is truncated to int before being applied as damage.
            collider2D.GetComponent<Enemy>().GainHp(-(int)AttackPower, true);
        }
        Collider2D[] towers = Physics2D.OverlapCircleAll(base.transform.position, AttackRange, towerLayerMask);
        foreach (Collider2D towerCollider in towers)
        {
            Tower tower = towerCollider.GetComponent<Tower>();
            if (tower != this && tower.TowerActiveState != TowerActiveState.Death &&
                tower.towerData.towerName == "FirecrackerTower")
            {
                // A neighbour 4 units away booms 0.2 seconds later, which gives the chain its
                // ripple.
                float delayTime = Vector2.Distance(tower.transform.position, base.transform.position);
                // The coroutine runs on the neighbour, so Unity stops it if that tower's object is
                // destroyed or deactivated first.
                tower.StartCoroutine((tower as FirecrackerTower).DelayBomb(delayTime * 0.05f, matchName, bombIndex));
            }
        }
    }

    public IEnumerator DelayBomb(float delayTime, string matchName, int bombIndex)
    {
        yield return new WaitForSeconds(delayTime);
        TryBoom(matchName, bombIndex);
    }

}
