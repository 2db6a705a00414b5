/*
 * Watches key presses for the configured sequence. A press matching the next key advances the
 * count, any other key press restarts it, and finishing the sequence calls GetTowers. GetTowers
 * grants every hidden tower, but only when "Level 5-S" is cleared and the SupporterDLC flag is
 * set.
 */
using System.Collections.Generic;
using UnityEngine;

public class SecretKeyChecker : MonoBehaviour
{
    public List<KeyCode> keyCodes;
    int cnt;
    // Update is called once per frame
    void Update()
    {
        if (Input.anyKeyDown)
        {
            // keyCodes must be non-empty, because cnt indexes into it.
            if (Input.GetKeyDown(keyCodes[cnt]))
            {
                cnt++;
                if (cnt == keyCodes.Count)
                {
                    GetTowers();
                    cnt = 0;
                }
            }
            else
            {
                cnt = 0;
            }
        }
    }

    public void GetTowers()
    {
        if (Singleton<GameDataManager>.Instance.IsLevelCleared("Level 5-S") && Singleton<GameManager>.Instance.SupporterDLC)
        {
            for (int i = 0; i < Singleton<ConstManager>.Instance.gameConstConfig.hideTowers.Count; i++)
            {
                Singleton<GameDataManager>.Instance.GetNewTower(Singleton<ConstManager>.Instance.gameConstConfig.hideTowers[i], true);
            }
        }
    }
}
