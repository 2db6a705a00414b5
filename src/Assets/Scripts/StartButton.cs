/*
 * Starts a scene transition to the map scene, whose build index comes from the game constant
 * config.
 */
using I2.Loc;
using UnityEngine;

public class StartButton : MonoBehaviour
{
    public void OnClick()
    {
        TranstionManager.Instance.SetTranstion(ConstManager.Instance.gameConstConfig.mapSceneIndex);
    }
}
