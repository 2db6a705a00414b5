/*
 * Map button for one level group. Awake takes the group from the parent's LevelDataGroupParent,
 * and Init fills in the index, chapter and name, colours the button by level type, shows any medal
 * requirement, and shows a cleared/total challenge count coloured by the lowest cleared
 * difficulty. Refresh, called through MapUIManager, shows the button when the group's unlock
 * condition holds and draws lines to the levels it requires. A click raises ClickLevelButtonEvent
 * with the group.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectButton : MonoBehaviour
{
    public GameObject buttonPanel;
    public GameObject outline;
    LevelDataGroup_SO levelDatas;
    public LevelDataGroup_SO LevelDatas
    {
        get { return levelDatas; }
        set { levelDatas = value; }
    }
    public TextMeshProUGUI levelIndexTMP;
    public TextMeshProUGUI levelChapterTMP;
    public TextMeshProUGUI levelNameTMP;
    public TextMeshProUGUI levelChallengeTMP;

    public Image levelColor;
    public Color compaginLevelColor;
    public Color branchLevelColor;
    public Color bounsLevelColor;
    public GameObject conditionPanel;
    public TextMeshProUGUI medelNeedTMP;

    public string chapterNameKey;
    public string challengeNameKey;
    public Color normalChallengeColor;
    public Color fullChallengeColor;


    MapUIManager mapUIManager;


    private void Awake()
    {
        // Uses the first MapUIManager in the scene; Refresh draws its lines through it.
        mapUIManager = FindObjectsOfType<MapUIManager>()[0];

        Init(transform.parent.GetComponent<LevelDataGroupParent>().levelDataGroup);

    }
    private void Start()
    {
    }

    public void Init(LevelDataGroup_SO levelDataGroup)
    {
        levelIndexTMP.text = levelDataGroup.levelIndexNameText;
        levelChapterTMP.text = (string)(LocalizedString)chapterNameKey + " " + levelDataGroup.levelChapterNameText;
        levelNameTMP.text = (string)(LocalizedString)levelDataGroup.levelNameKey;

        // Level types other than these three leave the image colour unchanged.
        if (levelDataGroup.levelType == LevelType.Compagin)
        {
            levelColor.color = compaginLevelColor;
        }
        if (levelDataGroup.levelType == LevelType.Branch)
        {
            levelColor.color = branchLevelColor;
        }
        if (levelDataGroup.levelType == LevelType.Bouns)
        {
            levelColor.color = bounsLevelColor;
        }

        // A zero medal requirement leaves conditionPanel in its existing state.
        if (levelDataGroup.unlockCondition.minMedal != 0)
        {
            conditionPanel.SetActive(true);
            // Counts below 10 get a leading zero: 7 shows as "x07" and 12 as "x12".
            if (levelDataGroup.unlockCondition.minMedal < 10)
            {
                medelNeedTMP.text = "x0" + levelDataGroup.unlockCondition.minMedal;
            }
            else
            {
                medelNeedTMP.text = "x" + levelDataGroup.unlockCondition.minMedal;
            }
        }

        int currentNum = Singleton<GameDataManager>.Instance.GetLevelClearedChallengeCount(levelDataGroup.levelNameText);
        int totalNum = 0;
        // 10 serves as a value above any difficulty; it remains 10 when no challenge passes its
        // condition.
        int minDifficulty = 10;
        for (int i = 0; i < levelDataGroup.levelDatas.Length; ++i)
        {
            if (!levelDataGroup.levelDatas[i].condition.CheckConditions())
            {
                continue;
            }
            ++totalNum;
            // Takes the lowest cleared difficulty over the available challenges. If any of them
            // returns -1, the whole count uses the normal colour.
            minDifficulty = Mathf.Min(minDifficulty, Singleton<GameDataManager>.Instance.GetChallengeClearedDifficulty(levelDataGroup.levelNameText, i));
        }

        if (minDifficulty == -1 || minDifficulty == 10)
        {
            levelChallengeTMP.color = challengeNormalColor;
        }
        else
        {
            levelChallengeTMP.color = challengePassedColor[minDifficulty];
            // When every available challenge is cleared and the lowest difficulty is above 0, the
            // colour moves up one step. For example, a lowest difficulty of 1 uses index 2, so
            // challengePassedColor needs an entry at minDifficulty + 1.
            if (currentNum == totalNum && minDifficulty != 0)
            {
                levelChallengeTMP.color = challengePassedColor[minDifficulty + 1];
            }
        }
        levelChallengeTMP.text = (string)(LocalizedString)challengeNameKey + " " + currentNum + "/" + totalNum;


        // Stored last; Refresh and OnClick read it, so they need Awake to have run.
        LevelDatas = levelDataGroup;
    }

    public void Refresh()
    {
        if (LevelDatas.unlockCondition.CheckConditions())
        {
            buttonPanel.SetActive(true);
            outline.SetActive(false);
            foreach (string levelName in LevelDatas.unlockCondition.requireLevelNameText)
            {
                mapUIManager.DrawLine(transform.position, mapUIManager.FindPosition(levelName), mapUIManager.lineParent);

            }
        }
        else
        {
            buttonPanel.SetActive(false);
            outline.SetActive(true);
        }
    }

    public Color challengeNormalColor;
    public Color[] challengePassedColor;

    public void OnClick()
    {
        MapEventHander.ClickLevelButtonEvent.Invoke(levelDatas);
    }
}
