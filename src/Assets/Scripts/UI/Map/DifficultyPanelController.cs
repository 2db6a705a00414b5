/*
 * On Start, opens the difficulty panel when no difficulty is set, and stores the difficulty picked
 * through a button's integer argument before closing.
 */
using UnityEngine;

public class DifficultyPanelController : MonoBehaviour
{
    void Start()
    {
        if(Singleton<GameDataManager>.Instance.LevelDifficulty==Difficulty.None)
        {
            OpenPanel();
        }
    }

    public void OpenPanel()
    {
        GetComponent<FadePanel>().OpenPanel();
    }

    public void SetDifficulty(int difficulty)
    {
        // The integer is cast directly to Difficulty, so button arguments must match the enum
        // values.
        Singleton<GameDataManager>.Instance.LevelDifficulty = (Difficulty)difficulty;
        GetComponent<FadePanel>().ClosePanel();
    }
}
