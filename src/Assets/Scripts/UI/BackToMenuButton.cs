/*
 * Raises the back-to-menu map event, then starts the transition to the main menu scene, so
 * listeners respond before the scene change begins.
 */
using UnityEngine;

public class BackToMenuButton : MonoBehaviour
{
    public void BackToMenu()
    {
        MapEventHander.CallBackToMenuEvent();
        TranstionManager.Instance.SetTranstion(ConstManager.Instance.gameConstConfig.mainMenuSceneIndex);
    }
}
