/*
 * Keeps a TextMeshPro label in step with the level's money. Loading a level resets it to the
 * starting money, each money update rolls the number from the old amount to the new one, and
 * building, upgrading, degrading or selling plays a scale pop. The tweens run on unscaled time, so
 * they still play when Time.timeScale is 0.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// 关卡金币面板
/// </summary>
public class MoneyPanelController : MonoBehaviour
{
    [Header("相关物体组件")]
    public TextMeshProUGUI numberTMP;
    public float textRollDuration;
    public Ease textRollEase;

    private int currentMoney;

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
        currentMoney = levelData.playerStartMoney;
        numberTMP.text = currentMoney.ToString();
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
    /// 金币变化时滚动数字
    /// </summary>
    public void OnMoneyUpdateEvent(int number)
    {
        // Values are floored, so rolling from 10 to 25 shows 10, 11 … 25. currentMoney jumps
        // straight to the target, so a second update during a roll starts from that target.
        DOTween.To((x) => { numberTMP.text = ((int)Mathf.Floor(x)).ToString(); }, currentMoney, number, textRollDuration).SetEase(textRollEase).SetUpdate(true);
        currentMoney = number;
    }

    //建造、升级、降级、出售花费或返还金币时的动画
    public void OnExitBuildModeEvent(bool hasbuild)
    {
        if (hasbuild)
        {
            ScaleAnime();
        }
    }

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
        // From() starts the panel at startScale + scaleDelta and shrinks it back. The reset and
        // DOKill stop overlapping pops from building on each other.
        rectTransform.DOScale(rectTransform.localScale + scaleDelta, scaleDuration).From().SetEase(scaleEase).SetUpdate(true);
    }
}
