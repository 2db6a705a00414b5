/*
 * Builds UpgradeButton and DegradeButton components on switched-off GameObjects and checks when
 * their Unity Button becomes interactable. Inactive creates each object already deactivated,
 * NewTower gives a tower a fresh TowerData_SO with build cost 100 at level 1, and Managers resets
 * Engine and creates the manager objects, with LevelBuffManager's money and rock cost rates at 1.
 * Each test calls Managers first, then wires the button's UI fields by hand and calls Init before
 * checking.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TowerButtonTests
{
    static T Inactive<T>() where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        // Deactivating before AddComponent means Unity holds back Awake and OnEnable on the new
        // component, and nothing here ever activates the object.
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    static T NewTower<T>() where T : Tower
    {
        var tower = Inactive<T>();
        tower.towerData = ScriptableObject.CreateInstance<TowerData_SO>();
        tower.towerData.buildCost = 100;
        tower.Level = 1;
        return tower;
    }

    static void Managers()
    {
        Engine.Reset();
        var constManager = new GameObject("ConstManager").AddComponent<ConstManager>();
        constManager.towerConstConfig = ScriptableObject.CreateInstance<TowerConstConfig>();
        var buff = new GameObject("LevelBuffManager").AddComponent<LevelBuffManager>();
        buff.moneyCostRate = buff.rockCostRate = 1;
        new GameObject("LevelDataManager").AddComponent<LevelDataManager>();
        new GameObject("LevelStateManager").AddComponent<LevelStateManager>();
    }

    [Fact]
    public void UpgradeNeedsMoneyRockAndTechLevel()
    {
        Managers();
        var button = Inactive<UpgradeButton>();
        button.button = button.gameObject.AddComponent<Button>();
        button.iconImage = button.gameObject.AddComponent<Image>();
        // All four text fields point at one shared TextMeshProUGUI component.
        button.nameTMP = button.moneyCostTMP = button.rockCostTMP = button.shortCutTMP = button.gameObject.AddComponent<TextMeshProUGUI>();
        button.Init(new UpgradeData { upgradeNameKey = "Upgrade", upgradeCostRate = 1, upgradeCostRock = 5 }, NewTower<Tower>(), "Alpha1", false);

        // The arguments 100, 5 and 2 are expected to be just enough money, rock and tech level for
        // this upgrade. Lowering any one of them by one (99, 4 or 1) must turn the button off.
        button.CheckConditions(100, 5, 2, false);
        Assert.True(button.button.interactable);
        button.CheckConditions(99, 5, 2, false);
        Assert.False(button.button.interactable);
        button.CheckConditions(100, 4, 2, false);
        Assert.False(button.button.interactable);
        button.CheckConditions(100, 5, 1, false);
        Assert.False(button.button.interactable);
    }

    [Fact]
    public void DegradeNeedsAnUpgradeToUndo()
    {
        Managers();
        var button = Inactive<DegradeButton>();
        button.button = button.gameObject.AddComponent<Button>();
        button.moneyTMP = button.rockTMP = button.gameObject.AddComponent<TextMeshProUGUI>();
        var tower = NewTower<Tower>();

        // With an empty HistoryUpgradeList there is nothing to undo, so the button starts off.
        // Init is called again after adding an entry so that the button re-reads the history.
        button.Init(tower);
        Assert.False(button.button.interactable);
        tower.HistoryUpgradeList.Add(new UpgradeData { upgradeCostRate = 1 });
        button.Init(tower);
        Assert.True(button.button.interactable);
    }
}
