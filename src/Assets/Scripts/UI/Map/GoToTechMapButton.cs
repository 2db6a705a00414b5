/*
 * Starts a transition to the tech map scene, using the scene index from the game constant config.
 */
using UnityEngine;

public class GoToTechMapButton : MonoBehaviour
{
    public void ToTechMap()
    {
        TranstionManager.Instance.SetTranstion(ConstManager.Instance.gameConstConfig.techMapSceneIndex);
    }
}
