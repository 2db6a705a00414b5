/*
 * Drives the chapter map screen through MapEventHander's chapter, level and back events. Choosing
 * a chapter shows only that chapter's map content, destroys drawn lines and refreshes every
 * LevelSelectButton in the scene. Choosing a level opens the info panel at page 0. Both the level
 * and back events save the scroll position and current chapter to GameDataManager, and Awake
 * restores that position. DrawLine builds a stretched connector image between two points, and
 * FindPosition looks up a level button's position by name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class MapUIManager : MonoBehaviour
{
    public GameObject drawImagePrefab;
    public Transform lineParent;
    public RectTransform content;
    public LevelInfoPanel levelInfoPanel;
    public List<ChapterSelectButtonData> chapterSelectButtonDatas;
    /// <summary>
    /// Set only by ClickChapterButtonEvent for a known chapter; it stays null until then, and null
    /// is what gets saved if the player leaves first.
    /// </summary>
    string currentChapterName;


    public void Awake()
    {
        // A saved position of exactly (0, 0) counts as no saved position, so the map falls back to
        // the default.
        if (Singleton<GameDataManager>.Instance.lastExitDeltaPosX != 0 || Singleton<GameDataManager>.Instance.lastExitDeltaPosY != 0)
        {
            content.localPosition = new Vector2(Singleton<GameDataManager>.Instance.lastExitDeltaPosX, Singleton<GameDataManager>.Instance.lastExitDeltaPosY);
        }
        else
        {
            ResetMapPos();
        }
    }
    public void OnEnable()
    {
        MapEventHander.ClickChapterButtonEvent += ClickChapterButtonEvent;
        MapEventHander.ClickLevelButtonEvent += ClickLevelButtonEvent;
        MapEventHander.BackToMenuEvent += BackToMenuEvent;
    }
    public void OnDisable()
    {
        MapEventHander.ClickChapterButtonEvent -= ClickChapterButtonEvent;
        MapEventHander.ClickLevelButtonEvent -= ClickLevelButtonEvent;
        MapEventHander.BackToMenuEvent -= BackToMenuEvent;
    }
    // Start is called before the first frame update
    public void Start()
    {

    }
    public void BackToMenuEvent()
    {
        Singleton<GameDataManager>.Instance.lastExitDeltaPosX = content.localPosition.x;
        Singleton<GameDataManager>.Instance.lastExitDeltaPosY = content.localPosition.y;
        Singleton<GameDataManager>.Instance.lastExitChapterPageNameText = currentChapterName;
    }
    public void ClickLevelButtonEvent(LevelDataGroup_SO levelDataGroup_SO)
    {
        levelInfoPanel.GetComponent<FadePanel>().OpenPanel();
        levelInfoPanel.InitPanel(levelDataGroup_SO);
        levelInfoPanel.SetInfoPage(0);

        Singleton<GameDataManager>.Instance.lastExitDeltaPosX = content.localPosition.x;
        Singleton<GameDataManager>.Instance.lastExitDeltaPosY = content.localPosition.y;
        Singleton<GameDataManager>.Instance.lastExitChapterPageNameText = currentChapterName;



    }
    public void ClickChapterButtonEvent(string levelChapterName, bool auto)
    {
        // An unknown chapter name is ignored and leaves the current map unchanged.
        if (chapterSelectButtonDatas.Find(n => n.chapterNameText == levelChapterName) != null)
        {
            foreach (var chapterData in chapterSelectButtonDatas)
            {
                chapterData.mapContent.SetActive(false);
            }
            currentChapterName = levelChapterName;
            chapterSelectButtonDatas.Find(n => n.chapterNameText == levelChapterName).mapContent.SetActive(true);
            DestoryLines();
            RefreshLevelButton();
            // When auto is false, the scroll resets to the default; when it is true, the current
            // position, such as one restored in Awake, is kept.
            if (!auto)
            {
                ResetMapPos();
            }

        }
    }
    public void DestoryLines()
    {
        // Iterates backward over the children. Destroy is deferred until the end of the frame, so
        // the child indices stay valid during the loop.
        for (int i = lineParent.childCount - 1; i >= 0; i--)
        {
            Destroy(lineParent.GetChild(i).gameObject);
        }
    }
    public void RefreshLevelButton()
    {
        foreach (var levelButton in FindObjectsOfType<LevelSelectButton>())
        {
            levelButton.Refresh();
        }
    }
    /// <summary>
    /// Returns the world position of the first LevelSelectButton in the scene whose level name
    /// matches, or (0, 0) if none matches.
    /// </summary>
    public Vector2 FindPosition(string name)
    {
        foreach (var levelButton in FindObjectsOfType<LevelSelectButton>())
        {
            if (levelButton.LevelDatas.levelNameText == name)
            {
                return levelButton.transform.position;
            }
        }
        return new Vector2(0, 0);
    }
    public Image DrawLine(Vector2 a, Vector2 b, Transform parent)
    {
        // (0, 0) is FindPosition's not-found value, so no line is drawn and null is returned.
        if (b == new Vector2(0, 0)) return null;
        var child = Instantiate(drawImagePrefab).GetComponent<Image>();
        float distance = Vector2.Distance(a, b);
        // The bar is centred at the midpoint, sized to the distance by 5, and rotated by the angle
        // from left to a−b. For example, a=(0,10) and b=(0,0) give a−b pointing up, an angle of
        // 90, and a rotation of −90, so the bar stands vertical.
        float angle = Vector2.SignedAngle(a - b, Vector2.left);
        child.GetComponent<RectTransform>().anchoredPosition = (a + b) / 2f;
        child.GetComponent<RectTransform>().sizeDelta = new Vector2(distance, 5f);
        child.transform.localRotation = Quaternion.AngleAxis(-angle, Vector3.forward);
        child.transform.SetParent(parent);
        return child;
    }

    public void ResetMapPos()
    {
        // Default scroll position for the map content.
        content.localPosition = new Vector2(-960, 540);
    }

}
/// <summary>
/// Pairs a chapter name with the map content object shown for that chapter.
/// </summary>
[Serializable]
public class ChapterSelectButtonData
{
    public string chapterNameText;
    public GameObject mapContent;
}
/// <summary>
/// Pairs a transform with a level data group.
/// </summary>
[Serializable]
public class MapLevelData
{
    public Transform tf;
    public LevelDataGroup_SO levelDataGroup;
}
