/*
 * Forwards level start and level over events from LevelEventHander to the assigned
 * CameraController. It subscribes while enabled and unsubscribes when disabled, so no handler
 * stays registered after the component is disabled.
 */
using UnityEngine;

public class CameraManager : Singleton<CameraManager>
{
    [Header("主摄像机")] public CameraController cameraController;

    private void OnEnable()
    {
        LevelEventHander.LevelStartEvent += OnLevelStartEvent;
        LevelEventHander.LevelOverEvent += OnLevelOverEvent;
    }

    private void OnDisable()
    {
        LevelEventHander.LevelStartEvent -= OnLevelStartEvent;
        LevelEventHander.LevelOverEvent -= OnLevelOverEvent;
    }

    private void OnLevelStartEvent(LevelData_SO levelData)
    {
        cameraController.OnLevelStartEvent(levelData);
    }

    private void OnLevelOverEvent(bool isVictory, bool selfKill)
    {
        cameraController.OnLevelOverEvent(isVictory, selfKill);
    }
}
