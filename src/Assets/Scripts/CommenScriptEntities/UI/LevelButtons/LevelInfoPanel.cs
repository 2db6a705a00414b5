/*
 * Detail panel for one level group. InitPanel stores the group, refreshes the map's level buttons,
 * builds one ChallengeSelectButton per challenge whose condition holds, then shows challenge 0.
 * SetInfoPage fills the title, game mode, day count, start resources and description, and rebuilds
 * the buff and enemy entries for the chosen challenge; some entries are masked as "???" until that
 * challenge is cleared. The panel also cycles difficulty, offers an HP multiplier only after an
 * Impossible clear, and closes on the configured key while enabled. StartGame loads the group at
 * the shown challenge index.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelInfoPanel : MonoBehaviour
{
    /// <summary>
    /// Compared with the key names raised by KeyBoardEventHander; a match closes the panel through
    /// its FadePanel.
    /// </summary>
    public string closeKey = "Escape";
    public RectTransform hpRateButtonRect;
    public TextMeshProUGUI hpRateButtonTMP;
    public string levelTextKey;
    public string dayTextKey;
    public string challengeTextKey;
    public string noChallengeTextKey;
    public string challengeNotPassedKey;
    public string challengeHasPassedKey;
    public string morningTextKey;
    public string afternoonTextKey;
    public string eveningTextKey;
    public TextMeshProUGUI panelTitle;
    public TextMeshProUGUI challengeBlock;
    public TextMeshProUGUI gamemodeBlock;
    public TextMeshProUGUI leveltimeBlock;
    public TextMeshProUGUI startResourceBlock;
    public TextMeshProUGUI levelDescribeTMP;
    /// <summary>
    /// The instantiated entries are kept so ResetInfos can destroy them before the next page is
    /// built.
    /// </summary>
    private List<EventInfo> eventInfoList = new List<EventInfo>();
    private List<EventInfo> enemyInfoList = new List<EventInfo>();
    public Transform eventPanelTF;
    public Transform enemyPanelTF;
    public Transform challengePanelTF;
    private List<ChallengeSelectButton> challengeSelectButtons = new List<ChallengeSelectButton>();
    public TextMeshProUGUI difficultyButtonTMP;
    public TextMeshProUGUI challengeButtonTMP;
    public GameObject eventInfoElement;
    public GameObject enemyInfoElement;
    public GameObject challengeSelectButtonPrefab;
    public Color challengeNormalColor;
    /// <summary>
    /// Indexed by the cleared Difficulty value, so it needs one entry for each difficulty that can
    /// be recorded as cleared.
    /// </summary>
    public Color[] challengePassedColor;
    public Sprite defaultSprite;

    public string totalDayKey = "UI_Map_LevelInfoPanel_TotalDay";

    /// <summary>
    /// The handler is subscribed only while the panel is enabled and removed in OnDisable, so a
    /// hidden panel ignores the close key.
    /// </summary>
    public void OnEnable()
    {
        KeyBoardEventHander.KeyPressedEvent += OnKeyPressedEvent;
    }

    public void OnDisable()
    {
        KeyBoardEventHander.KeyPressedEvent -= OnKeyPressedEvent;
    }

    public void OnKeyPressedEvent(string keyName)
    {
        if (keyName == closeKey)
        {
            GetComponent<FadePanel>().ClosePanel();
        }
    }

    /// <summary>
    /// The challenge index on show; StartGame and CheckDifficultyUnlocked read it.
    /// </summary>
    private int currentIndex;
    private LevelDataGroup_SO levelDataGroup;
    public void InitPanel(LevelDataGroup_SO levelDatas)
    {
        levelDataGroup = levelDatas;


        FindObjectsOfType<MapUIManager>()[0].RefreshLevelButton();

        // The buttons must exist before SetInfoPage, which selects the one matching its index.
        // Showing page 0 therefore needs the first challenge's condition to hold.
        CreateChallengePanel();
        SetInfoPage(0);

    }

    public void CreateChallengePanel()
    {
        foreach (ChallengeSelectButton button in challengeSelectButtons)
        {
            Destroy(button.gameObject);
        }
        challengeSelectButtons.Clear();

        // This local shadows the field. It advances on both the skip path and the build path, so
        // it always equals i, and each button keeps its index in levelDatas. For example, if entry
        // 1 fails its condition, the buttons get indices 0 and 2.
        int currentIndex = 0;
        for (int i = 0; i < levelDataGroup.levelDatas.Length; ++i)
        {
            if (!levelDataGroup.levelDatas[i].condition.CheckConditions())
            {
                currentIndex++;
                continue;
            }

            ChallengeSelectButton newButton = Instantiate(challengeSelectButtonPrefab, challengePanelTF).GetComponent<ChallengeSelectButton>();
            newButton.Init(
                this,
                CreateChallengeRewardSprite(currentIndex),
                CreateChallengeNameText(currentIndex),
                CreateChallengeButtonText(currentIndex),
                GetChallengeButtonTextColor(currentIndex),
                currentIndex
            );
            challengeSelectButtons.Add(newButton);

            ++currentIndex;
        }
    }

    /// <summary>
    /// Only challenge 0 shows the group's reward, as an item or tower icon. Other challenges, and
    /// other reward types, get defaultSprite.
    /// </summary>
    public Sprite CreateChallengeRewardSprite(int index)
    {
        Sprite sp = defaultSprite;
        if (index == 0)
        {
            if (levelDataGroup.rewardType == Rewards.Item)
            {
                sp = Singleton<ConstManager>.Instance.playerItemConstConfig.GetItemInfo(levelDataGroup.getItem).itemIcon;
            }
            if (levelDataGroup.rewardType == Rewards.Tower)
            {
                sp = levelDataGroup.getTower.GetComponent<Tower>().TowerData.iconSprite;
            }
        }
        return sp;
    }

    /// <summary>
    /// Challenge 0 gets the no-challenge label and all others the same challenge label, without a
    /// number.
    /// </summary>
    public string CreateChallengeNameText(int index)
    {
        string res = string.Empty;
        if (index == 0)
        {

            res += (string)(LocalizedString)noChallengeTextKey;
        }
        else
        {
            res += (string)(LocalizedString)challengeTextKey;
        }
        return res;
    }
    public string CreateChallengeButtonText(int index)
    {
        string res = string.Empty;
        // Adds the cleared or not-cleared label. A cleared challenge also gets its cleared
        // difficulty's name in parentheses.
        bool cleared = Singleton<GameDataManager>.Instance.IsChallengeCleared(levelDataGroup.levelNameText, index);
        res += (string)(LocalizedString)(cleared ? challengeHasPassedKey : challengeNotPassedKey);
        if (cleared)
        {
            Difficulty difficulty = (Difficulty)Singleton<GameDataManager>.Instance.GetChallengeClearedDifficulty(levelDataGroup.levelNameText, index);
            DifficultyConfig difficultyConfig = Singleton<ConstManager>.Instance.gameConstConfig.GetDifficultyConfig(difficulty);
            res += "(" + (string)(LocalizedString)difficultyConfig.nameKey + ")";
        }
        return res;
    }

    /// <summary>
    /// A cleared challenge is coloured by the difficulty it was cleared on; an uncleared one uses
    /// challengeNormalColor.
    /// </summary>
    public Color GetChallengeButtonTextColor(int index)
    {
        if (Singleton<GameDataManager>.Instance.IsChallengeCleared(levelDataGroup.levelNameText, index))
        {
            Difficulty difficulty = (Difficulty)Singleton<GameDataManager>.Instance.GetChallengeClearedDifficulty(levelDataGroup.levelNameText, index);
            return challengePassedColor[(int)difficulty];
        }
        return challengeNormalColor;
    }

    public void SetInfoPage(int index)
    {
        // Set first because CheckDifficultyUnlocked, called later through RefreshDifficultyButton,
        // reads this field.
        currentIndex = index;


        // For example, index 2 shows the challenge label followed by " 2".
        challengeBlock.text = index == 0 ? (string)(LocalizedString)noChallengeTextKey : (string)(LocalizedString)challengeTextKey + " " + index;
        panelTitle.text = (string)(LocalizedString)levelTextKey + " " +
            levelDataGroup.levelChapterNameText + "-" + levelDataGroup.levelIndexNameText + " " + (string)(LocalizedString)levelDataGroup.levelNameKey;
        gamemodeBlock.text = (string)(LocalizedString)Singleton<ConstManager>.Instance.gameConstConfig.GetGameModeData(levelDataGroup.levelDatas[index].levelGameMode).nameKey;
        // {x} is replaced by the number of entries in the challenge's dayDataList.
        leveltimeBlock.text = ((string)(LocalizedString)totalDayKey).Replace("{x}", levelDataGroup.levelDatas[index].dayDataList.Count.ToString());
        // Joins start money and rock as "money+rockC"; for example, 300 and 2 give "300+2C".
        startResourceBlock.text = levelDataGroup.levelDatas[index].playerStartMoney.ToString() + "+" + levelDataGroup.levelDatas[index].playerStartRock.ToString() + "C";
        // A null translation gives an empty description. Otherwise, literal backslash-n sequences
        // in the text become real line breaks.
        if ((string)(LocalizedString)levelDataGroup.levelDescribeKey != null)
        {
            levelDescribeTMP.text = ((string)(LocalizedString)levelDataGroup.levelDescribeKey).Replace("\\n", "\n");
        }
        else
        {
            levelDescribeTMP.text = string.Empty;
        }
        // Clears the previous page's entries before new ones are added.
        ResetInfos();
        // Extra level buffs are always listed in full, with no clear-based masking.
        foreach (var item in levelDataGroup.levelDatas[index].extraLevelBuffList)
        {
            ExtraLevelBuffConfig config = Singleton<ConstManager>.Instance.levelBuffConstConfig.GetExtraLevelBuffByType(item);
            EventInfo eventInfo = Instantiate(eventInfoElement).GetComponent<EventInfo>();
            eventInfo.transform.SetParent(eventPanelTF);
            eventInfoList.Add(eventInfo);
            eventInfo.Init(config.buffIcon, config.CreateName(), config.CreateDescribe(), false);
        }

        foreach (var item in levelDataGroup.levelDatas[index].LevelBuffSetDataList)
        {
            // Weather buffs whose config turns off showIcon get no entry at all.
            if (!Singleton<ConstManager>.Instance.levelBuffConstConfig.GetLevelBuffInfo(item.weather).showIcon)
            {
                continue;
            }
            LevelBuff config = Singleton<ConstManager>.Instance.levelBuffConstConfig.GetLevelBuffInfo(item.weather);
            EventInfo eventInfo = Instantiate(eventInfoElement).GetComponent<EventInfo>();
            eventInfo.transform.SetParent(eventPanelTF);
            eventInfoList.Add(eventInfo);
            // hideInfoBeforeClear keeps the icon but masks the name and description until this
            // challenge is cleared.
            if (item.hideInfoBeforeClear
            && !Singleton<GameDataManager>.Instance.IsChallengeCleared(levelDataGroup.levelNameText, index))
            {
                eventInfo.Init(config.buffIcon, "???", "???", false);
            }
            else
            {
                // The description gets the time at which the buff is pushed appended on its own
                // line.
                eventInfo.Init(config.buffIcon, config.CreateName(item.param), config.CreateDescribe(item.param) + "\n" + Singleton<ConstManager>.Instance.MakeListInfoText(CreateTimeText(item.pushDay, item.pushTime)), !item.add);
            }
        }
        // Tracks enemy type names already listed, so each type appears once. For a type with
        // several spawn entries, only its first entry decides masking and the time shown.
        Dictionary<string, bool> hasEanemy = new Dictionary<string, bool>();
        foreach (var item in levelDataGroup.levelDatas[index].enemySpawnDataList)
        {
            EnemyData_SO enemyData = item.enemyPrefab.GetComponent<Enemy>().enemyData;
            // Every spawned enemy's type must exist in enemyTypeDataList; otherwise Find returns
            // null and the next line throws.
            EnemyTypeData enemyTypeData = Singleton<ConstManager>.Instance.enemyConstConfig.enemyTypeDataList.Find(x => x.typeName == enemyData.enemyType);
            if (!hasEanemy.ContainsKey(enemyTypeData.typeName))
            {
                hasEanemy.Add(enemyTypeData.typeName, true);
                EventInfo eventInfo = Instantiate(enemyInfoElement).GetComponent<EventInfo>();
                eventInfo.transform.SetParent(enemyPanelTF);
                enemyInfoList.Add(eventInfo);
                if (item.hideInfo
            && !Singleton<GameDataManager>.Instance.IsChallengeCleared(levelDataGroup.levelNameText, index))
                {
                    eventInfo.Init(enemyTypeData.sprite, "???", "???", false);
                }
                else
                {
                    eventInfo.Init(enemyTypeData.sprite, (string)(LocalizedString)enemyTypeData.typeNameKey, Singleton<ConstManager>.Instance.MakeListInfoText((string)(LocalizedString)enemyTypeData.typeDescribeKey + CreateTimeText(item.pushDay, item.pushTime, "|", " ")), false);
                }
            }
        }

        // Deselects all buttons, then selects the one for this index; that button exists only if
        // the challenge's condition held when the panel was built.
        foreach (var item in challengeSelectButtons)
        {
            item.CancelSelect();
        }
        challengeSelectButtons.Find(x => x.challengeIndex == index).Select();
        // Re-applies the stored difficulty, so Impossible is lowered when this challenge has not
        // unlocked it.
        RefreshDifficultyButton((int)Singleton<GameDataManager>.Instance.LevelDifficulty, index);
        // レベル選択する時 前記hpレートを戻す
        Singleton<LevelSpawnManager>.Instance.HpExtraMulRate = 1.0f;
        // The HP rate button appears only for challenges cleared on Impossible. The rate has just
        // been reset to 1.0 on every page change.
        if (Singleton<GameDataManager>.Instance.GetChallengeClearedDifficulty(levelDataGroup.levelNameText, index) == (int)Difficulty.Impossible)
        {
            hpRateButtonRect.gameObject.SetActive(true);
        }
        else
        {
            hpRateButtonRect.gameObject.SetActive(false);
        }

        // F1 shows one decimal, so the reset rate shows as 1.0.
        hpRateButtonTMP.text = ((string)(LocalizedString)"UI_Map_LevelInfoPanel_HpRateButtonTMP").Replace("{x}", Singleton<LevelSpawnManager>.Instance.HpExtraMulRate.ToString("F1"));
    }

    /// <summary>
    /// Joins pre, the day label, day + 1, separator, the time-of-day label and sub. Days are
    /// zero-based in the data, so day 0 shows as 1; any other TimeState adds no time label.
    /// </summary>
    public string CreateTimeText(int day, TimeState timeState, string pre = "", string separator = " ", string sub = "")
    {
        string times = string.Empty;
        times += pre;
        times += (string)(LocalizedString)dayTextKey;
        times += (day + 1).ToString();
        times += separator;
        if (timeState == TimeState.Morning)
        {
            times += (string)(LocalizedString)morningTextKey;
        }
        if (timeState == TimeState.Afternoon)
        {
            times += (string)(LocalizedString)afternoonTextKey;
        }
        if (timeState == TimeState.Evening)
        {
            times += (string)(LocalizedString)eveningTextKey;
        }
        times += sub;
        return times;
    }

    public void StartGame()
    {
        Singleton<GameManager>.Instance.LoadLevel(levelDataGroup, currentIndex, false);
    }

    public void ClickDifficultyButton()
    {
        // Moves to the next difficulty, wrapping modulo the number of configs, or one fewer while
        // locked so the last config is skipped. For example, with 4 configs and a locked
        // challenge, 2 wraps to 0.
        int difficulty = ((int)Singleton<GameDataManager>.Instance.LevelDifficulty + 1) % (CheckDifficultyUnlocked() ? Singleton<ConstManager>.Instance.gameConstConfig.difficultyConfigs.Length : Singleton<ConstManager>.Instance.gameConstConfig.difficultyConfigs.Length - 1);
        RefreshDifficultyButton(difficulty, currentIndex);
    }

    public bool CheckDifficultyUnlocked()
    {
        // Unlocked either by the forTheWorthy flag or by having cleared the challenge at
        // currentIndex.
        return Singleton<GameManager>.Instance.forTheWorthy || Singleton<GameDataManager>.Instance.IsChallengeCleared(levelDataGroup.levelNameText, currentIndex);
    }

    public void ClickHpRateButton()
    {
        // Each click adds 0.1, or 0.5 with Left Shift held. Passing 10.05 wraps to 1.0; the 0.05
        // margin lets 10.0 still be reached despite float rounding. For example, 9.8 with Shift
        // becomes 10.3 and wraps to 1.0.
        Singleton<LevelSpawnManager>.Instance.HpExtraMulRate += 0.1f;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            Singleton<LevelSpawnManager>.Instance.HpExtraMulRate += 0.4f;
        }
        if (Singleton<LevelSpawnManager>.Instance.HpExtraMulRate > 10.05f)
        {
            Singleton<LevelSpawnManager>.Instance.HpExtraMulRate = 1.0f;
        }
        hpRateButtonTMP.text = ((string)(LocalizedString)"UI_Map_LevelInfoPanel_HpRateButtonTMP").Replace("{x}", Singleton<LevelSpawnManager>.Instance.HpExtraMulRate.ToString("F1"));
    }


    /// <summary>
    /// Lowers Impossible by one step when CheckDifficultyUnlocked fails, then stores the result in
    /// GameDataManager. The stored difficulty is therefore never Impossible for a locked challenge.
    /// </summary>
    public void RefreshDifficultyButton(int difficulty, int currentChallengeIndex)
    {
        int unlockedDifficulty = difficulty;
        if (!CheckDifficultyUnlocked() && unlockedDifficulty == (int)Difficulty.Impossible)
        {
            unlockedDifficulty--;
        }
        difficultyButtonTMP.text = (string)(LocalizedString)Singleton<ConstManager>.Instance.gameConstConfig.GetDifficultyConfig(unlockedDifficulty).nameKey;
        Singleton<GameDataManager>.Instance.LevelDifficulty = (Difficulty)unlockedDifficulty;
    }

    public void ResetInfos()
    {
        foreach (var item in eventInfoList)
        {
            Destroy(item.gameObject);
        }
        foreach (var item in enemyInfoList)
        {
            Destroy(item.gameObject);
        }
        eventInfoList.Clear();
        enemyInfoList.Clear();
    }

    /// <summary>
    /// Called by the challenge buttons with their challengeIndex.
    /// </summary>
    public void OnClickChallengeSelectButton(int index)
    {
        SetInfoPage(index);
    }
}
