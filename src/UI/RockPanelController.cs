/*
 * Shows the level's rock on a TextMeshPro label. A level load sets it to playerStartRock, each
 * rock update rolls the number from the previous total to the new one, and upgrading, degrading or
 * selling a tower plays a scale pop. Awake caches the resting scale that every reset returns to,
 * and the tweens ignore Time.timeScale.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// 关卡石料面板
/// </summary>
public class RockPanelController : MonoBehaviour
{
    [Header("相关物体组件")]
    public TextMeshProUGUI numberTMP;
    public float textRollDuration;
    public Ease textRollEase;

    private int currentRock;

    [Header("动画相关")]
    public RectTransform rectTransform;
    public Vector3 scaleDelta;
    public float scaleDuration;
    public Ease scaleEase;
    private Vector3 startScale;

    public void Awake()
    {
        startScale = rectTransform.localScale;
    }

    public void OnLevelLoadedEvent(LevelData_SO levelData)
    {
        rectTransform.localScale = startScale;
        currentRock = levelData.playerStartRock;
        numberTMP.text = currentRock.ToString();
    }

    public void OnEnableUIEvent(LevelData_SO levelData)
    {
        GetComponent<MovePanel>().MoveIn();
    }

    public void OnDisableUIEvent(bool isVictory)
    {
        GetComponent<MovePanel>().MoveOut();
    }

    /// <summary>
    /// 石料变化时滚动数字
    /// </summary>
    public void OnRockUpdateEvent(int number)
    {
        // Floor keeps the shown number whole, so rolling from 40 down to 35 steps 40, 39 … 35.
        DOTween.To((x) => { numberTMP.text = ((int)Mathf.Floor(x)).ToString(); }, currentRock, number, textRollDuration).SetEase(textRollEase).SetUpdate(true);
        currentRock = number;
    }

    //升级、降级、出售花费或返还石料时的动画
    public void OnClickUpgradeButtonEvent()
    {
        ScaleAnime();
    }

    public void OnTowerDegradeEvent(Tower tower)
    {
        ScaleAnime();
    }

    public void OnTowerSellEvent(Tower tower)
    {
        ScaleAnime();
    }

    public void ScaleAnime()
    {
        rectTransform.localScale = startScale;
        rectTransform.DOKill();
        // Scales from startScale + scaleDelta back to startScale. DOKill first stops any running
        // pop, so the next one starts clean.
        rectTransform.DOScale(rectTransform.localScale + scaleDelta, scaleDuration).From().SetEase(scaleEase).SetUpdate(true);
    }
}
