/*
 * Starts a transition to the map scene, using the index stored in the game constant config.
 */
using UnityEngine;

public class BackToMapButton : MonoBehaviour
{
    public void BackToMap()
    {
        TranstionManager.Instance.SetTranstion(ConstManager.Instance.gameConstConfig.mapSceneIndex);
    }
}
