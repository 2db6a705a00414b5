using UnityEngine;
using UnityEngine.SceneManagement;

public class NewVersionUpdate : MonoBehaviour
{
    public GameObject cannonEX;
    // Start is called before the first frame update
    void Start()
    {
        // Grants cannonEX at every scene start once the named level is cleared.
        if (Singleton<GameDataManager>.Instance.IsLevelCleared("Level 5-8"))
        {
            Singleton<GameDataManager>.Instance.GetNewTower(cannonEX, true);
        }
    }
}
