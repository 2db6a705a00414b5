/*
 * Tower that studies other towers from its square. Each StudyATower call picks one eligible
 * neighbour at random and clones it under towerParent as an invisible, collider-less copy at this
 * tower's position. It then lights the next icon slot with that tower's sprite, up to
 * maxStudyCount copies. Death hides the copies and fades the icons onto this tower's sorting
 * layer; leaving death reverses both.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 箭弹塔
/// </summary>
public class BabyArrowTower : Tower
{
    /// <summary>
    /// 塔父节点
    /// </summary>
    public Transform towerParent;

    /// <summary>
    /// 可研究塔的最大数量
    /// </summary>
    public int maxStudyCount = 12;

    /// <summary>
    /// 塔研究UI显示
    /// </summary>
    public List<SpriteRenderer> studyIcons = new List<SpriteRenderer>();

    /// <summary>
    /// Tower names that are never studied.
    /// </summary>
    public List<string> dontStudyList = new List<string>();

    /// <summary>
    /// 已研究并实例化的塔
    /// </summary>
    private List<Tower> studyTowerList = new List<Tower>();

    /// <summary>
    /// 当前研究塔数量
    /// </summary>
    private int nowStudyCount = 0;

    /// <summary>
    /// 研究塔
    /// </summary>
    public void StudyATower()
    {
        // studyIcons needs at least maxStudyCount entries, because nowStudyCount indexes it.
        if (nowStudyCount >= maxStudyCount) return;
        List<Tower> towers = MapTowerManager.Instance.GetTowersBySquare(transform.position);

        for(int i = 0; i< towers.Count; i++)
        {
            // Drops towers that cannot be revived, towers of this same type and names in
            // dontStudyList; stepping i back after Remove keeps the next element from being
            // skipped.
            if (towers[i].TowerData.canBeRevive == false || towers[i].TowerData.towerName == TowerData.towerName || dontStudyList.Contains(towers[i].TowerData.towerName))
            {
                towers.Remove(towers[i]);
                i--;
            }
        }

        if(towers.Count>0)
        {
            int idx = UnityEngine.Random.Range(0, towers.Count);
            GameObject towerObject = Instantiate(towers[idx].gameObject, towerParent);
            towerObject.transform.position = transform.position;
            var tower = towerObject.GetComponent<Tower>();
            // Zero alpha and a disabled collider leave the copy active but unseen and outside
            // collider queries.
            tower.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
            tower.IconImage.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
            tower.IconOutline.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
            tower.GetComponent<Collider2D>().enabled = false;
            studyTowerList.Add(tower);

            // Slots fill in order, and the counter advances only when a copy was made, so a square
            // with no eligible tower leaves it unchanged.
            studyIcons[nowStudyCount].gameObject.SetActive(true);
            studyIcons[nowStudyCount].sprite = tower.IconImage.GetComponent<SpriteRenderer>().sprite;
            nowStudyCount++;
        }
    }


    public override void OnEnterDeath()
    {
        base.OnEnterDeath();

        foreach(var t in studyIcons)
        {
            t.DOFade(Singleton<ConstManager>.Instance.towerConstConfig.deathAlpha, Singleton<ConstManager>.Instance.towerConstConfig.fadeDuration);
            // The icons take the body's sorting layer while dead; OnExitDeath restores
            // startSortingLayerId.
            t.sortingLayerID = GetComponent<SpriteRenderer>().sortingLayerID;
        }

        foreach(var t in studyTowerList)
        {
            // Copies are deactivated, not destroyed, so they return when the tower leaves death.
            t.gameObject.SetActive(false);
        }
    }

    public override void OnExitDeath()
    {
        base.OnExitDeath();

        foreach (var t in studyIcons)
        {
            t.DOFade(1, Singleton<ConstManager>.Instance.towerConstConfig.fadeDuration);
            t.sortingLayerID = startSortingLayerId;
        }
        
        foreach (var t in studyTowerList)
        {
            t.gameObject.SetActive(true);
        }
    }
}
