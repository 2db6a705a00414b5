/*
 * Tests of coins, the tech map and what it unlocks, each started through TestGame. They cover pay
 * for a won level, buying card slots in order, hold buttons given by items and debug mode, the
 * difficulty panel and the debug button's gifts. Item finds a map button by the item it sells and
 * fails unless exactly one exists.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static TestGame;

public class TechMapTests
{
    static ItemSelectButton Item(Items items) => Object.FindObjectsOfType<ItemSelectButton>().Single(b => b.Items == items);

    [Fact]
    public void AWonLevelPaysItsKillsTimesTheDifficultysCoinRateAndTheMapShowsThem()
    {
        StartGame();
        Play("call GameManager.LoadLevel Levels/Level1-1 0 false", "wait 3");
        // Expert is set after loading, so the pay rate is read when the level is unloaded.
        GameDataManager.Instance.LevelDifficulty = Difficulty.Expert;
        LevelDataManager.Instance.EnemyKillCount = 21;

        Play("call GameManager.UnloadLevel true true false", "wait 3");

        // 21 kills at Expert's rate of 2 make 42 coins, which the coin panel shows.
        Assert.Equal(21 * 2, GameDataManager.Instance.coinCount);
        Assert.Equal("42", Object.FindObjectOfType<CoinPanelController>().numberTMP.text);
        // Zeroed and reloaded, so 42 must have come from the save.
        GameDataManager.Instance.coinCount = 0;
        GameDataManager.Instance.Load();
        Assert.Equal(42, GameDataManager.Instance.coinCount);
    }

    [Fact]
    public void EachCardSlotUnlocksAfterTheOneBeforeIsBoughtAndABuyNeedsItsCoins()
    {
        StartGame();
        // 15 coins: slot 7 costs 5 and slot 8 costs 10, which spends all of them and leaves
        // nothing for slot 9.
        GameDataManager.Instance.coinCount = 15;
        Play("click StartButton", "wait 2", "click GoToTechMapButton", "wait 2");
        Assert.True(Item(Items.CardSlot_7).buttonPanel.activeSelf);
        // Only slot 7 is open at first; the later slots show their locked outline.
        Assert.All(new[] { Items.CardSlot_8, Items.CardSlot_9, Items.CardSlot_12 }, i => Assert.True(Item(i).outline.activeSelf));

        // Buying slot 7 takes 5 coins, masks it, opens slot 8 and draws one line.
        Play("click ButtonPanel#0", "click YesButton", "wait 1");
        Assert.Equal(new[] { Items.CardSlot_7 }, GameDataManager.Instance.playerItems);
        Assert.Equal(10, GameDataManager.Instance.coinCount);
        Assert.True(Item(Items.CardSlot_7).hasMask.activeSelf);
        Assert.False(Item(Items.CardSlot_7).buttonPanel.GetComponent<Button>().interactable);
        Assert.True(Item(Items.CardSlot_8).buttonPanel.GetComponent<Button>().interactable);
        Assert.False(Item(Items.CardSlot_9).buttonPanel.activeSelf);
        Assert.Equal(1, Object.FindObjectOfType<TechMapUIManager>().lineParent.childCount);

        // Slot 9 is clicked with 0 coins: it is not bought, its button stays inactive and the
        // select panel stays hidden.
        Play("click ButtonPanel#1", "click YesButton", "wait 1", "click ButtonPanel#2", "wait 1");
        Assert.Equal(0, GameDataManager.Instance.coinCount);
        Assert.False(Item(Items.CardSlot_9).buttonPanel.GetComponent<Button>().interactable);
        Assert.Equal(0f, Object.FindObjectOfType<SelectPanelController>().GetComponent<CanvasGroup>().alpha);
        Assert.Equal(new[] { Items.CardSlot_7, Items.CardSlot_8 }, GameDataManager.Instance.playerItems);
    }

    [Fact]
    public void ThePreparePanelShowsAHoldButtonForEachSlotTheItemsAndDebugModeGive()
    {
        StartGame();
        var items = Resources.Load<PlayerItemConstConfig>("Configs/PlayerItemConstConfig").itemDataConfigs;
        // The first three items raise MaxSelectTower to 8, shown as 8 hold buttons and "0/8".
        items.Take(3).ToList().ForEach(i => i.OnItemGet());
        Play("call GameManager.LoadLevel Levels/Level1-1 0 false", "wait 3");
        var holdButtons = Object.FindObjectOfType<PreparePanelController>().holdButtonList;
        Assert.Equal(8, GameDataManager.Instance.MaxSelectTower);
        Assert.Equal(8, holdButtons.Count(b => b.gameObject.activeSelf));
        Assert.Equal("0/8", Object.FindObjectOfType<PreparePanelController>().countTMP.text);

        items.ForEach(i => i.OnItemGet());
        GameManager.Instance.useDebugMode = true;
        // The UI event is raised again so the panel rebuilds its hold buttons from the new state.
        LevelEventHander.CallEnableUIEvent(LevelDataManager.Instance.LevelData_SO);
        // All items with debug mode give 12 buttons, the 12th with shortcut "="; without debug
        // mode there are 11.
        Assert.Equal(12, holdButtons.Count(b => b.gameObject.activeSelf));
        Assert.Equal("=", holdButtons[11].shortCutTMP.text);
        GameManager.Instance.useDebugMode = false;
        LevelEventHander.CallEnableUIEvent(LevelDataManager.Instance.LevelData_SO);
        Assert.Equal(11, holdButtons.Count(b => b.gameObject.activeSelf));
    }

    static GameObject DifficultyWindow => Object.FindObjectOfType<DifficultyPanelController>().GetComponent<FadePanel>().rectTransform.gameObject;

    [Fact]
    public void TheDifficultyPanelOpensOnlyWhenNoDifficultyIsSetAndItsButtonsSetOne()
    {
        // No difficulty is set, so the map opens the difficulty panel.
        StartGame(null);
        Play("click StartButton", "wait 2");
        Assert.True(DifficultyWindow.activeSelf);
        Play("click DifficultyExpert", "wait 1");
        Assert.Equal(Difficulty.Expert, GameDataManager.Instance.LevelDifficulty);
        Assert.False(DifficultyWindow.activeSelf);

        // Once a difficulty is set, returning to the map leaves the panel closed.
        Play("click BackToMenuButton", "wait 2", "click StartButton", "wait 2");
        Assert.False(DifficultyWindow.activeSelf);
    }

    [Fact]
    public void TheDebugButtonGivesItsTowersItemsClearedLevelsCoinsAndMedals()
    {
        StartGame();
        Play("click StartButton", "wait 2", "call GetThings.OnClick");
        // The button object may be inactive, so inactive objects are searched; exactly one must
        // exist.
        GetThings things = (GetThings)Object.FindObjectsOfType(typeof(GetThings), true).Single();

        Assert.All(things.giveTowerList, t => Assert.Contains(t, GameDataManager.Instance.playerTowers));
        Assert.Equal(things.giveItemList, GameDataManager.Instance.playerItems);
        // Each listed level is expected to count 2 cleared challenges.
        Assert.All(things.clearLevelList, l => Assert.Equal(2, GameDataManager.Instance.GetLevelClearedChallengeCount(l)));
        Assert.Equal(99999, GameDataManager.Instance.coinCount);
        Assert.Equal(999, GameDataManager.Instance.medalCount);
    }
}
