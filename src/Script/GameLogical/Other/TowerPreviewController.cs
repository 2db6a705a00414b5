/*
 * Shows a ghost of the tower being placed. A build-button click loads the tower's icon and turns
 * the preview on. Each frame the ghost then follows the cursor through MapDataManager's grid
 * snapping, hides while the cursor is over UI, and is tinted by whether MapTowerManager allows
 * building there. Leaving build mode or disabling the UI turns it off.
 */
using UnityEngine;

public class TowerPreviewController : MonoBehaviour
{
    [Header("建造模式")]
    public GameObject towerPreview;
    public SpriteRenderer towerOutline;
    public SpriteRenderer towerIcon;
    public Color canBuildColor;
    public Color cantBuildColor;
    private Tower tower;
    private bool usePreview;
    /// <summary>
    /// Set only by OnLevelLoadedEvent after ResetData clears it, so build clicks before a level
    /// loads or after UI shutdown are ignored.
    /// </summary>
    private bool levelStarted;
    public void Update()
    {
      
        if (usePreview)
        {
            TowerPreviewUpdate();
        }
    }

    public void OnLevelLoadedEvent(LevelData_SO levelData)
    {
        ResetData();
        levelStarted = true;
    }

    public void OnBuildModeExitEvent(bool hasbuild)
    {
        towerPreview.SetActive(false);
        usePreview = false;
    }

    public void OnClickBuildButtonEvent(GameObject towerPrefab)
    {
        if (!levelStarted)
        {
            return;
        }
        towerPreview.SetActive(true);
        tower = towerPrefab.GetComponent<Tower>();
        usePreview = true;
        // tower is assigned above because UpdatePreviewColor reads its tilemap type.
        towerIcon.sprite = towerPrefab.GetComponent<Tower>().TowerData.iconSprite;
        UpdatePreviewColor();
    }

    public void OnEnableUIEvent(LevelData_SO levelData)
    {

    }

    public void OnDisableUIEvent(bool isVictory)
    {
        towerPreview.SetActive(false);
        usePreview = false;
        levelStarted = false;
        tower = null;
    }

    private void TowerPreviewUpdate()
    {
        towerPreview.transform.position = Singleton<MapDataManager>.Instance.WorldPosToGirdMedium(
            Singleton<CursorManager>.Instance.MouseWorldPos);
        // Hidden while the cursor is over UI; the color is still updated so it is correct when the
        // ghost reappears.
        if (Singleton<CursorManager>.Instance.InteractWithUI())
        {
            towerPreview.SetActive(false);
        }
        else
        {
            towerPreview.SetActive(true);
        }

        UpdatePreviewColor();
    }

    public void ResetData()
    {
        usePreview = false;
        levelStarted = false;
        tower = null;
    }

    private void UpdatePreviewColor()
    {
        // The same color goes to the base sprite, the outline and the icon, so the whole ghost
        // reads as buildable or blocked.
        if (Singleton<MapTowerManager>.Instance.CanBuild(Singleton<CursorManager>.Instance.MouseWorldPos, tower.TowerData.tilemapType))
        {
            towerPreview.GetComponent<SpriteRenderer>().color = canBuildColor;
            towerOutline.color = canBuildColor;
            towerIcon.color = canBuildColor;
            
        }
        else
        {
            towerPreview.GetComponent<SpriteRenderer>().color = cantBuildColor;
            towerOutline.color = cantBuildColor;
            towerIcon.color = cantBuildColor;
        }

    }
}
