/*
 * Shows the upgrade buttons for the last clicked tower and keeps them in step with gameplay
 * events. A tower click calls DisplayUpgrade, which slides the panel in or scales the new buttons
 * if the panel is already out, destroys the old buttons and creates one UpgradeButton per matching
 * upgrade entry. Money, rock and tech changes make each button recheck its conditions. Selling the
 * shown tower, its unrevivable death, an empty click or a build click call CancelUpgrade to slide
 * the panel out. Nothing is shown until OnLevelLoadedEvent sets levelStarted.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 防御塔升级面板
/// </summary>
public class UpgradePanelController : MonoBehaviour
{
    /// <summary>
    /// 升级按钮物体
    /// </summary>
    public GameObject upgradeButton;
    /// <summary>
    /// 快捷键List
    /// </summary>
    public List<string> shortcutKeyList;
    /// <summary>
    /// 上一次选择的塔
    /// </summary>
    private Tower lastTower;

    /// <summary>
    /// 升级按钮是否存在
    /// </summary>
    private bool buttonIsExsit;
    /// <summary>
    /// 升级按钮列表
    /// </summary>
    private List<UpgradeButton> upgradeButtonList = new List<UpgradeButton>();

    /// <summary>
    /// 一个关卡是否已经开始的标志
    /// 解决没进入关卡的时候就有塔椒图被暂停的BUG
    /// </summary>
    private bool levelStarted;

    [Header("动画相关")]
    public RectTransform rectTransform;
    public Vector3 scaleDelta;
    public float scaleDuration;
    public Ease scaleEase;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Awake()
    {

    }

    /// <summary>
    /// 按键按下事件监听
    /// </summary>
    /// <param name="keyName"></param>
    public void OnKeyPressedEvent(string keyName)
    {
        //按按钮按键时触发按钮效果
        if (buttonIsExsit && upgradeButtonList != null)
        {
            var startButtonList = upgradeButtonList;
            // Count is reread on every pass, so a key handler that empties the list ends the loop
            // instead of indexing past its end.
            for (int i = 0; i < upgradeButtonList.Count; i++)
            {
                if (upgradeButtonList != startButtonList)
                    break;
                upgradeButtonList[i].OnKeyPressedEvent(keyName);
            }
        }
    }

    /// <summary>
    /// 载入关卡监听
    /// </summary>
    public void OnLevelLoadedEvent(LevelData_SO levelData)
    {
        //重置升级界面的塔
        ResetData();
        // Set after ResetData; DisplayUpgrade returns early while this is false, and
        // OnDisableUIEvent clears it again.
        levelStarted = true;
    }

    /// <summary>
    /// 启用界面事件监听
    /// </summary>
    /// <param name="levelData"></param>
    public void OnEnableUIEvent(LevelData_SO levelData)
    {
    }

    /// <summary>
    /// 科技升级监听
    /// </summary>
    /// <param name="level"></param>
    public void OnTechUpgradeEvent(int level)
    {
        //显示升级按钮
        if (buttonIsExsit)
        {
            //显示升级按钮
            foreach (var item in upgradeButtonList)
            {
                //判断条件是否成功
                item.CheckConditions(Singleton<LevelDataManager>.Instance.Money, Singleton<LevelDataManager>.Instance.Rock, level, true);
            }
        }
    }
    /// <summary>
    /// 金币信息改变监听
    /// </summary>
    /// <param name="number"></param>
    public void OnMoneyUpdateEvent(int number)
    {
        //显示升级按钮
        if (buttonIsExsit)
        {
            //显示升级按钮
            foreach (var item in upgradeButtonList)
            {
                //判断条件是否成功
                item.CheckConditions(number, Singleton<LevelDataManager>.Instance.Rock, Singleton<LevelDataManager>.Instance.TechLevel, true);
            }
        }
    }

    /// <summary>
    /// 钢铁信息改变监听
    /// </summary>
    /// <param name="number"></param>
    public void OnRockUpdateEvent(int number)
    {
        //显示升级按钮
        if (buttonIsExsit)
        {
            //显示升级按钮
            foreach (var item in upgradeButtonList)
            {
                //判断条件是否成功
                item.CheckConditions(Singleton<LevelDataManager>.Instance.Money, number, Singleton<LevelDataManager>.Instance.TechLevel, true);
            }
        }
    }

    /// <summary>
    /// 点击塔的监听
    /// </summary>
    public void OnClickTowerEvent(Tower tower)
    {
        //先判断是否打开升级面板
        DisplayUpgrade(tower);
    }

    /// <summary>
    /// 出售防御塔的监听
    /// </summary>
    public void OnTowerSellEvent(Tower tower)
    {
        //取消升级面板
        if (buttonIsExsit && lastTower == tower)
        {
            // Only the shown tower matters; selling any other tower leaves the panel open.
            CancelUpgrade();
        }
    }

    /// <summary>
    /// 防御塔死亡的监听
    /// </summary>
    public void OnTowerDeathEvent(Tower tower)
    {
        // Tests lastTower rather than the tower passed in, so any death event rechecks the shown
        // tower, and the panel closes only when that tower is dead and its data says it cannot be
        // revived.
        if (buttonIsExsit && lastTower != null && lastTower.IsDeath() && !lastTower.TowerData.canBeRevive)
        {
            CancelUpgrade();
        }
    }

    /// <summary>
    /// 点击空白地块的监听
    /// </summary>
    public void OnClickEmptyEvent()
    {
        //先判断是否打开升级面板
        if (buttonIsExsit)
        {
            CancelUpgrade();
        }
    }

    /// <summary>
    /// 点击升级按钮的监听
    /// </summary>
    public void OnClickUpgradeButtonEvent()
    {
        // With Left Shift held, the click jumps to the nearest tower with the same towerName one
        // Level below lastTower, among towers whose grid cell passes CheckIsInMap and that lie
        // closer than 9999 units. For example, from a level 3 tower with level 2 copies 4 and 7
        // units away, the one at 4 wins. lastTower is read without a null check, so a tower must
        // already be shown.
        if (Input.GetKey(KeyCode.LeftShift))//长按Shift键点击时切换回原来塔
        {
            float maxDistance = 9999;
            var targetTower = lastTower;
            foreach (var item in Singleton<MapTowerManager>.Instance.MapTowers[lastTower.TowerData.towerName])//遍历所有塔，找到第一个原来等级塔
            {
                if (item.Level == lastTower.Level - 1)
                {
                    if (Singleton<MapDataManager>.Instance.CheckIsInMap((Singleton<MapDataManager>.Instance.WorldToArrayPos(item.transform.position)).y, (Singleton<MapDataManager>.Instance.WorldToArrayPos(item.transform.position)).x, true))
                    {
                        var distanceNow = Vector2.Distance(item.transform.position, lastTower.transform.position);
                        if (distanceNow < maxDistance)
                        {
                            maxDistance = distanceNow;
                            targetTower = item;
                        }
                    }
                }
            }
            // When no tower qualifies, targetTower keeps its start value and the panel is rebuilt
            // for lastTower. Otherwise the target plays ScaleAnime(false) and a new
            // ClickTowerEvent lets the tower-click listeners switch to it.
            if (targetTower != lastTower)//如果目标塔和当前塔不一样，则CallClickTowerEvent
            {
                targetTower.ScaleAnime(false);
                CursorEventHander.CallClickTowerEvent(targetTower);
            }
            else
            {
                DisplayUpgrade(lastTower);
            }
        }
        else
        {
            DisplayUpgrade(lastTower);
        }
    }

    /// <summary>
    /// 防御塔低级监听
    /// </summary>
    /// <param name="tower"></param>
    public void OnTowerDegradeEvent(Tower tower)
    {
        // Mirror of the Shift search above, but it looks for same-named towers one Level above
        // lastTower, e.g. level 2 towers while a level 1 tower is shown.
        if (Input.GetKey(KeyCode.LeftShift))
        {
            float maxDistance = 9999;
            var targetTower = lastTower;
            foreach (var item in Singleton<MapTowerManager>.Instance.MapTowers[lastTower.TowerData.towerName])
            {
                if (item.Level == lastTower.Level + 1)
                {
                    if (Singleton<MapDataManager>.Instance.CheckIsInMap((Singleton<MapDataManager>.Instance.WorldToArrayPos(item.transform.position)).y, (Singleton<MapDataManager>.Instance.WorldToArrayPos(item.transform.position)).x, true))
                    {
                        var distanceNow = Vector2.Distance(item.transform.position, lastTower.transform.position);
                        if (distanceNow < maxDistance)
                        {
                            maxDistance = distanceNow;
                            targetTower = item;
                        }
                    }
                }
            }
            if (targetTower != lastTower)
            {
                targetTower.ScaleAnime(false);
                CursorEventHander.CallClickTowerEvent(targetTower);
            }
            else
            {
                DisplayUpgrade(lastTower);
            }
        }
        else
        {
            DisplayUpgrade(lastTower);
        }
    }

    /// <summary>
    /// 点击建造按钮监听
    /// </summary>
    /// <param name="buildTower"></param>
    public void OnClickBuildButtonEvent(GameObject buildTower)
    {
        if (buttonIsExsit)
        {
            CancelUpgrade();
        }
    }

    /// GamePanel交互监听
    /// <summary>
    /// 禁用界面事件监听
    /// </summary>
    public void OnDisableUIEvent(bool isVictory)
    {
        // Cleared first, so no DisplayUpgrade call can reopen the panel while it slides out. The
        // buttons are made non-interactable for that window and are destroyed only in the callback
        // passed to MoveOut.
        levelStarted = false;
        foreach (var item in upgradeButtonList)
        {
            item.button.interactable = false;
        }

        GetComponent<MovePanel>().MoveOut(-1, -1, () =>
        {
            //销毁按钮
            DestoryButtons();
        });
    }

    /// <summary>
    /// 重置数据
    /// </summary>
    public void ResetData()
    {
        // Drops the button references without destroying their objects, and marks the panel closed
        // without moving it.
        lastTower = null;
        buttonIsExsit = false;
        upgradeButtonList.Clear();
    }

    /// <summary>
    /// 显示升级
    /// </summary>
    public void DisplayUpgrade(Tower tower)
    {
        if (!levelStarted)
            return;
        // True when the panel is already out: the panel stays put and the new buttons scale in
        // instead of the whole panel sliding in.
        bool needDoScaleAnime = false;
        //判断出升级列表是否已经生成，以及生成动画
        if (!buttonIsExsit)
        {
            //移动入场
            GetComponent<MovePanel>().MoveIn(-1, -1, null);
        }
        else
        {
            needDoScaleAnime = true;
        }
        buttonIsExsit = true;//按钮已经生成了

        lastTower = tower;


        //销毁之前的按钮
        DestoryButtons();

        //显示对应该级防御塔的升级列表
        var upgradeList = tower.UpgradeList_SO.upgradeList;
        // count indexes shortcutKeyList and grows only when a key is handed out, so with three
        // keys and five matching entries the first three buttons get keys and the last two get an
        // empty string.
        var count = 0;
        for (int i = 0; i < upgradeList.Count; i++)
        {
            // An entry matches when its needTowerLevel and needRepackType equal the tower's Level
            // and ReapckType. Nothing matches once Level reaches maxSunTowerLevel truncated to
            // int, e.g. a cap of 5.0 hides all upgrades for a level 5 tower.
            if (upgradeList[i].needTowerLevel == tower.Level && upgradeList[i].needRepackType == tower.ReapckType && tower.Level < (int)Singleton<LevelBuffManager>.Instance.maxSunTowerLevel)
            {
                var button = Instantiate(upgradeButton, transform);
                //设置详细数值
                button.GetComponent<UpgradeButton>()
                    .Init(upgradeList[i], tower, count < shortcutKeyList.Count ? shortcutKeyList[count++] : string.Empty, needDoScaleAnime);
                upgradeButtonList.Add(button.GetComponent<UpgradeButton>());
                if (needDoScaleAnime)
                {
                    // From() starts each button at its local scale plus scaleDelta and eases it
                    // back to its local scale; SetUpdate(true) runs the tween on unscaled time, so
                    // it still plays while Time.timeScale is 0.
                    button.GetComponent<RectTransform>().DOScale(button.GetComponent<RectTransform>().localScale + scaleDelta, scaleDuration).From().SetEase(scaleEase).SetUpdate(true);
                }
            }
        }

        // With no matching entries, including a tower at the level cap, the panel closes again.
        if (upgradeButtonList.Count == 0)
            CancelUpgrade();
    }

    /// <summary>
    /// 取消升级
    /// </summary>
    public void CancelUpgrade()
    {
        if (!buttonIsExsit)
            return;

        buttonIsExsit = false;

        foreach (var item in upgradeButtonList)
        {
            item.button.interactable = false;
        }

        // The buttons stay alive but non-interactable after sliding out; DestoryButtons removes
        // them on the next DisplayUpgrade or on UI disable.
        GetComponent<MovePanel>().MoveOut(-1, -1, null);
    }

    /// <summary>
    /// 销毁按钮
    /// </summary>
    public void DestoryButtons()
    {
        // Each button is hidden and disabled before Destroy because Unity destroys the object only
        // at the end of the frame, so until then it could still be seen or clicked.
        foreach (var item in upgradeButtonList)
        {
            item.gameObject.SetActive(false);
            item.button.interactable = false;
            Destroy(item.gameObject);
        }

        upgradeButtonList.Clear();
    }

}
