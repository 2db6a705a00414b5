/*
 * Checks the prepare panel's cap on selected towers, using six hand-made tower prefabs and a panel
 * with no hold buttons. Debug mode is off, so no extra slot is added.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Xunit;

public class PreparePanelTests
{
    [Fact]
    public void SelectionStopsAtMaxSelectTower()
    {
        Engine.Reset();
        // Debug mode off: the tech map tests show it adds a slot, which would change the cap
        // checked here.
        new GameObject("GameManager").AddComponent<GameManager>().useDebugMode = false;
        new GameObject("ConstManager").AddComponent<ConstManager>().gameConstConfig = ScriptableObject.CreateInstance<GameConstConfig>();
        var gameData = new GameObject("GameDataManager").AddComponent<GameDataManager>();
        gameData.playerTowers = new List<GameObject>();
        gameData.CurrentTowerList = new List<GameObject>();
        // Six towers, one more than the cap the "5/5" text below shows, so the last click must be
        // refused.
        for (int i = 0; i < 6; i++)
        {
            var prefab = new GameObject("Tower" + i);
            prefab.SetActive(false);
            var tower = prefab.AddComponent<Tower>();
            tower.towerData = ScriptableObject.CreateInstance<TowerData_SO>();
            tower.towerData.towerName = "Tower" + i;
            gameData.playerTowers.Add(prefab);
        }
        var panel = new GameObject("PreparePanel").AddComponent<PreparePanelController>();
        panel.holdButtonList = new List<TowerHoldButton>();
        panel.countTMP = new GameObject("Count").AddComponent<TextMeshProUGUI>();

        // All six are clicked as selected; only the first MaxSelectTower are expected to be kept.
        for (int i = 0; i < 6; i++)
            panel.ClickSelectTowerButton("Tower" + i, true);

        Assert.Equal(gameData.MaxSelectTower, gameData.CurrentTowerList.Count);
        Assert.Equal("5/5", panel.countTMP.text);
        // Passing false deselects, so Tower0 leaves the current list.
        panel.ClickSelectTowerButton("Tower0", false);
        Assert.DoesNotContain(gameData.playerTowers[0], gameData.CurrentTowerList);
    }
}
