/*
 * Shows the button only when the supporter DLC is owned and Level 2-8 is cleared; clicking it
 * grants each tower in GameManager.supportTowers and saves. Once Level 5-8 is cleared, a click
 * also sends levelDatas through the map's level-button event. While Level 5-S is still uncleared,
 * the label reads "Secret Level!!!".
 */
using TMPro;
using UnityEngine;

public class SupporterPackButton : MonoBehaviour
{
    public LevelDataGroup_SO levelDatas;
    public TextMeshProUGUI text;

    public void Start()
    {
        if (!GameManager.Instance.SupporterDLC)
        {
            gameObject.SetActive(false);
            return;
        }

        if (!GameDataManager.Instance.IsLevelCleared("Level 2-8"))
        {
            gameObject.SetActive(false);
        }

        if(GameDataManager.Instance.IsLevelCleared("Level 5-8")&&
            !GameDataManager.Instance.IsLevelCleared("Level 5-S"))
        {
            text.text = "Secret Level!!!";
        }
    }
    public void Onclick()
    {
        // The ownership and Level 2-8 conditions are checked again at click time before anything
        // is granted.
        if (GameManager.Instance.SupporterDLC&&GameDataManager.Instance.IsLevelCleared("Level 2-8"))
        {
            foreach (var tower in GameManager.Instance.supportTowers)
            {
                GameDataManager.Instance.GetNewTower(tower, true);
            }
            GameDataManager.Instance.Save();

            if(GameDataManager.Instance.IsLevelCleared("Level 5-8"))
            {
                MapEventHander.ClickLevelButtonEvent(levelDatas);
            }
        }
    }
}
