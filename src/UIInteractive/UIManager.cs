/*
 * Relays UI events to the panels. OnEnable subscribes private handlers to static events on
 * CursorEventHander, LevelEventHander and KeyBoardEventHander. Each handler calls the matching
 * method on the panel controllers assigned in the inspector, in a fixed order. OnDisable removes
 * every subscription that OnEnable adds, so disabling and re-enabling the object does not stack
 * duplicate handlers. A handler that reaches an unassigned controller throws at that call, and the
 * controllers after it in the same handler are not reached.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 确定UI之间的通讯关系统一调度事件执行
/// </summary>
public class UIManager : Singleton<UIManager>
{
    //正中的锚点
    public RectTransform midAnchor;
    //以下各类ui panel
    public UpgradePanelController upgradePanelController;
    public BuildPanelController buildPanelController;
    public MoneyPanelController moneyPanelController;
    public RockPanelController rockPanelController;
    public TowerInfoPanelController towerInfoPanelController;
    public DescribePanelController describePanelController;
    public CursorSquareController cursorSquareController;
    /// <summary>
    /// Receives the tower, build, sell, death, degrade, upgrade, level-load and UI enable/disable
    /// events, so its range overlay can follow the selected tower.
    /// </summary>
    public TowerRangePreviewController towerRangePreviewController;
    public TowerPreviewController towerPreviewController;
    public TimeScaleController timeScaleController;
    public TimePanelController timePanelController;
    public WeatherPanelController weatherPanelController;
    public PreparePanelController preparePanelController;
    private void OnEnable()
    {//订阅事件
        // Attached here and detached in OnDisable, so the static events stop calling this manager
        // while it is disabled.
        CursorEventHander.ClickEmptyEvent += OnClickEmptyEvent;
        CursorEventHander.ClickTowerEvent += OnClickTowerEvent;
        CursorEventHander.ClickUpgradeButtonEvent += OnClickUpgradeButtonEvent;
        CursorEventHander.ClickBuildButtonEvent += OnClickBuildButtonEvent;
        // ExitBuildModeEvent gets two handlers. OnExitBuildModeEvent serves the build and money
        // panels, and OnBuildModeExitEvent, added further down, serves the two preview
        // controllers. Both run on each raise, in this subscription order.
        CursorEventHander.ExitBuildModeEvent += OnExitBuildModeEvent;
        CursorEventHander.TowerSellEvent += OnTowerSellEvent;
        CursorEventHander.DescribePanelEnableEvent += OnDescribePanelEnableEvent;
        CursorEventHander.DescribePanelDisableEvent += OnDescribePanelDisableEvent;
        CursorEventHander.ExitBuildModeEvent += OnBuildModeExitEvent;
        CursorEventHander.TowerDegradeEvent += OnTowerDegradeEvent;



        LevelEventHander.LevelLoadedEvent += OnLevelLoadedEvent;
        LevelEventHander.TowerDeathEvent += OnTowerDeathEvent;
        LevelEventHander.EnableUIEvent += OnEnableUIEvent;
        LevelEventHander.MoneyUpdateEvent += OnMoneyUpdateEvent;
        LevelEventHander.RockUpdateEvent += OnRockUpdateEvent;
        LevelEventHander.TimeUpdateEvent += OnTimeUpdateEvent;
        LevelEventHander.StartNewDayEvent += OnStartNewDayEvent;
        LevelEventHander.DisableUIEvent += OnDisableUIEvent;
        LevelEventHander.WeatherChangeEvent += OnWeatherChangeEvent;
        KeyBoardEventHander.KeyPressedEvent += OnKeyPressedEvent;
        LevelEventHander.StartSelectTowerEvent += OnStartSelectTowerEvent;
        LevelEventHander.EndSelectTowerEvent += OnEndSelectTowerEvent;
        LevelEventHander.TimeStateChangeEvent += OnTimeStateChangeEvent;
        LevelEventHander.TechUpgradeEvent += OnTechUpgradeEvent;
        LevelEventHander.TowerGainHpEvent += OnTowerGainHpEvent;
        LevelEventHander.RefreshBuildButtonEvent += OnRefreshBuildButtonEvent;
    }
    private void OnDisable()
    {
        // Each -= mirrors a += in OnEnable. A subscription added there but not removed here would
        // keep firing after the manager is disabled, and would run twice after it is re-enabled.
        CursorEventHander.ClickEmptyEvent -= OnClickEmptyEvent;
        CursorEventHander.ClickTowerEvent -= OnClickTowerEvent;
        CursorEventHander.ClickUpgradeButtonEvent -= OnClickUpgradeButtonEvent;
        CursorEventHander.ClickBuildButtonEvent -= OnClickBuildButtonEvent;
        CursorEventHander.ExitBuildModeEvent -= OnExitBuildModeEvent;
        CursorEventHander.TowerSellEvent -= OnTowerSellEvent;
        CursorEventHander.DescribePanelEnableEvent -= OnDescribePanelEnableEvent;
        CursorEventHander.DescribePanelDisableEvent -= OnDescribePanelDisableEvent;
        CursorEventHander.ExitBuildModeEvent -= OnBuildModeExitEvent;
        CursorEventHander.TowerDegradeEvent -= OnTowerDegradeEvent;

        LevelEventHander.LevelLoadedEvent -= OnLevelLoadedEvent;
        LevelEventHander.TowerDeathEvent -= OnTowerDeathEvent;
        LevelEventHander.EnableUIEvent -= OnEnableUIEvent;
        LevelEventHander.MoneyUpdateEvent -= OnMoneyUpdateEvent;
        LevelEventHander.RockUpdateEvent -= OnRockUpdateEvent;
        LevelEventHander.TimeUpdateEvent -= OnTimeUpdateEvent;
        LevelEventHander.StartNewDayEvent -= OnStartNewDayEvent;
        LevelEventHander.DisableUIEvent -= OnDisableUIEvent;
        LevelEventHander.WeatherChangeEvent -= OnWeatherChangeEvent;
        KeyBoardEventHander.KeyPressedEvent -= OnKeyPressedEvent;
        LevelEventHander.StartSelectTowerEvent -= OnStartSelectTowerEvent;
        LevelEventHander.EndSelectTowerEvent -= OnEndSelectTowerEvent;
        LevelEventHander.TimeStateChangeEvent -= OnTimeStateChangeEvent;
        LevelEventHander.TechUpgradeEvent -= OnTechUpgradeEvent;
        LevelEventHander.TowerGainHpEvent -= OnTowerGainHpEvent;
        LevelEventHander.RefreshBuildButtonEvent -= OnRefreshBuildButtonEvent;
    }
    private void OnRefreshBuildButtonEvent()
    {
        buildPanelController.OnRefreshBuildButtonEvent();
    }
    private void OnTowerGainHpEvent(Tower tower)
    {
        towerInfoPanelController.OnTowerGainHpEvent(tower);
    }
    /// <summary>
    /// UI的订阅的事件中有类型对应关系的，通讯有如下处理：低耦合的直接订阅，高耦合通过UIManager进行订阅然后通讯传递
    /// </summary>
    //根据时间状态切换UI显示状态
    private void OnTimeStateChangeEvent(int day, TimeState timeState)
    {
        timePanelController.OnTimeStateChangeEvent(day, timeState);
    }
    //天气改变时
    private void OnWeatherChangeEvent()
    {
        weatherPanelController.OnWeatherChangeEvent();
    }
    //监听到键盘时间时广播给有关的UI
    private void OnKeyPressedEvent(string keyName)
    {
        // Every listed controller gets the same key name, in this order, whatever the key is.
        towerInfoPanelController.OnKeyPressedEvent(keyName);
        upgradePanelController.OnKeyPressedEvent(keyName);
        buildPanelController.OnKeyPressedEvent(keyName);
        timeScaleController.OnKeyPressedEvent(keyName);
        preparePanelController.OnKeyPressedEvent(keyName);
    }
    //结束关卡时关闭UI
    private void OnDisableUIEvent(bool isVictory)
    {
        upgradePanelController.OnDisableUIEvent(isVictory);
        towerInfoPanelController.OnDisableUIEvent(isVictory);
        buildPanelController.OnDisableUIEvent(isVictory);
        moneyPanelController.OnDisableUIEvent(isVictory);
        rockPanelController.OnDisableUIEvent(isVictory);
        cursorSquareController.OnDisableUIEvent(isVictory);
        // The range preview plays its hide animation here, before clearing its own levelStarted
        // flag.
        towerRangePreviewController.OnDisableUIEvent(isVictory);
        towerPreviewController.OnDisableUIEvent(isVictory);
        timeScaleController.OnDisableUIEvent(isVictory);
        timePanelController.OnDisableUIEvent(isVictory);
        weatherPanelController.OnDisableUIEvent(isVictory);
        // The prepare panel's handler takes no argument, so isVictory is not passed to it.
        preparePanelController.OnDisableUIEvent();
    }
    //开始选择防御塔备战时打开UI
    private void OnStartSelectTowerEvent(bool firstSelect)
    {
        // Only these four controllers hear that tower selection has started, and each receives
        // firstSelect unchanged.
        preparePanelController.OnStartSelectTowerEvent(firstSelect);
        timeScaleController.OnStartSelectTowerEvent(firstSelect);
        buildPanelController.OnStartSelectTowerEvent(firstSelect);
        towerInfoPanelController.OnStartSelectTowerEvent(firstSelect);
    }
    //备战结束时关闭UI
    private void OnEndSelectTowerEvent(bool firstSelect)
    {
        preparePanelController.OnEndSelectTowerEvent();
        timeScaleController.OnEndSelectTowerEvent();
        // When selection ends, only the build panel still receives firstSelect.
        buildPanelController.OnEndSelectTowerEvent(firstSelect);
        towerInfoPanelController.OnEndSelectTowerEvent();
    }
    //开始新的一天时更新时间UI
    private void OnStartNewDayEvent(int day)
    {
        timePanelController.OnStartNewDayEvent(day);
    }
    //时间改变时更新时间UI
    private void OnTimeUpdateEvent(float second)
    {
        timePanelController.OnTimeUpdateEvent(second);
    }
    //使描述面板可见
    private void OnDescribePanelEnableEvent(GameObject callGameObject, string title, string describe, bool onlyText)
    {

        describePanelController.OnDescribePanelEnableEvent(callGameObject, title, describe, onlyText);
    }
    //使描述面板不可见
    private void OnDescribePanelDisableEvent()
    {
        describePanelController.OnDescribePanelDisableEvent();
    }
    //金币数量变动时，激活建造，升级，金钱UI
    private void OnMoneyUpdateEvent(int number)
    {
        buildPanelController.OnMoneyUpdateEvent(number);
        upgradePanelController.OnMoneyUpdateEvent(number);
        moneyPanelController.OnMoneyUpdateEvent(number);
    }
    //石料数量变动时，激活升级和石料UI
    private void OnRockUpdateEvent(int number)
    {
        upgradePanelController.OnRockUpdateEvent(number);
        rockPanelController.OnRockUpdateEvent(number);
    }
    //退出建造模式时，激活建造和金钱UI
    private void OnExitBuildModeEvent(bool hasbuild)
    {
        buildPanelController.OnExitBuildModeEvent(hasbuild);
        moneyPanelController.OnExitBuildModeEvent(hasbuild);
    }
    //激活所有UI
    private void OnEnableUIEvent(LevelData_SO levelData)
    {
        upgradePanelController.OnEnableUIEvent(levelData);
        towerInfoPanelController.OnEnableUIEvent(levelData);
        buildPanelController.OnEnableUIEvent(levelData);
        moneyPanelController.OnEnableUIEvent(levelData);
        rockPanelController.OnEnableUIEvent(levelData);
        cursorSquareController.OnEnableUIEvent(levelData);
        // The range preview starts accepting show and hide calls on OnLevelLoadedEvent, not on
        // this event.
        towerRangePreviewController.OnEnableUIEvent(levelData);
        towerPreviewController.OnEnableUIEvent(levelData);
        timeScaleController.OnEnableUIEvent(levelData);
        timePanelController.OnEnableUIEvent(levelData);
        weatherPanelController.OnEnableUIEvent(levelData);
        preparePanelController.OnEnableUIEvent(levelData);
    }
    //进行技术升级
    private void OnTechUpgradeEvent(int level)
    {
        buildPanelController.OnTechUpgradeEvent(level);
        upgradePanelController.OnTechUpgradeEvent(level);
    }
    //点击建造按钮
    private void OnClickBuildButtonEvent(GameObject buildTower)
    {
        // The range preview is told last, after the tower preview. It reads the Tower component
        // from this same prefab object to size its overlay.
        upgradePanelController.OnClickBuildButtonEvent(buildTower);
        buildPanelController.OnClickBuildButtonEvent(buildTower);
        towerInfoPanelController.OnClickBuildButtonEvent(buildTower);
        towerPreviewController.OnClickBuildButtonEvent(buildTower);
        towerRangePreviewController.OnClickBuildButtonEvent(buildTower);
    }
    //点击防御塔
    private void OnClickTowerEvent(Tower tower)
    {
        // The range preview moves its overlay onto the clicked tower and records it as selected.
        // The sell and death handlers below compare against that record.
        upgradePanelController.OnClickTowerEvent(tower);
        towerInfoPanelController.OnClickTowerEvent(tower);
        towerRangePreviewController.OnClickTowerEvent(tower);
    }
    //点击空手
    private void OnClickEmptyEvent()
    {
        upgradePanelController.OnClickEmptyEvent();
        towerInfoPanelController.OnClickEmptyEvent();
        towerRangePreviewController.OnClickEmptyEvent();
    }
    //点击防御塔的升级按钮
    private void OnClickUpgradeButtonEvent()
    {
        // No tower is passed on; the range preview re-sizes from the tower it recorded on the last
        // tower click.
        upgradePanelController.OnClickUpgradeButtonEvent();
        towerInfoPanelController.OnClickUpgradeButtonEvent();
        moneyPanelController.OnClickUpgradeButtonEvent();
        rockPanelController.OnClickUpgradeButtonEvent();
        towerRangePreviewController.OnClickUpgradeButtonEvent();
    }
    //防御塔降级
    private void OnTowerDegradeEvent(Tower tower)
    {
        upgradePanelController.OnTowerDegradeEvent(tower);
        towerInfoPanelController.OnTowerDegradeEvent(tower);
        moneyPanelController.OnTowerDegradeEvent(tower);
        rockPanelController.OnTowerDegradeEvent(tower);
        // Every panel gets the degraded tower, but the range preview re-sizes from the tower it
        // recorded as selected.
        towerRangePreviewController.OnTowerDegradeEvent(tower);
    }
    //防御塔死亡
    private void OnTowerDeathEvent(Tower tower)
    {
        upgradePanelController.OnTowerDeathEvent(tower);
        towerInfoPanelController.OnTowerDeathEvent(tower);
        // The range preview hides only when the dead tower is the one it has selected.
        towerRangePreviewController.OnTowerDeathEvent(tower);
    }
    //出售防御塔
    private void OnTowerSellEvent(Tower tower)
    {
        upgradePanelController.OnTowerSellEvent(tower);
        towerInfoPanelController.OnTowerSellEvent(tower);
        moneyPanelController.OnTowerSellEvent(tower);
        rockPanelController.OnTowerSellEvent(tower);
        // As with tower death, the range preview hides only if the sold tower is the one it has
        // selected.
        towerRangePreviewController.OnTowerSellEvent(tower);
    }
    //退出建造模式
    private void OnBuildModeExitEvent(bool hasbuild)
    {
        // Subscribed after OnExitBuildModeEvent on the same ExitBuildModeEvent, so it runs second.
        // The range preview leaves build mode here and plays its hide animation.
        towerPreviewController.OnBuildModeExitEvent(hasbuild);
        towerRangePreviewController.OnBuildModeExitEvent(hasbuild);
    }
    //进入关卡时加载数据
    private void OnLevelLoadedEvent(LevelData_SO levelData)
    {
        upgradePanelController.OnLevelLoadedEvent(levelData);
        towerInfoPanelController.OnLevelLoadedEvent(levelData);
        buildPanelController.OnLevelLoadedEvent(levelData);
        moneyPanelController.OnLevelLoadedEvent(levelData);
        rockPanelController.OnLevelLoadedEvent(levelData);
        cursorSquareController.OnLevelLoadedEvent(levelData);
        // Runs on each level load: the range preview clears its selection and flags, restores its
        // alphas and re-enables its show and hide calls.
        towerRangePreviewController.OnLevelLoadedEvent(levelData);
        towerPreviewController.OnLevelLoadedEvent(levelData);
        timeScaleController.OnLevelLoadedEvent(levelData);
        timePanelController.OnLevelLoadedEvent(levelData);
        weatherPanelController.OnLevelLoadedEvent(levelData);
    }

}
