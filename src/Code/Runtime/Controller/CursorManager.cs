/*
 * Turns mouse input during a level into tower clicks, empty clicks and tower placement, and
 * reports them through CursorEventHander events. Input is ignored until LevelStartEvent sets
 * levelStart, and LevelLoadedEvent and DisableUIEvent clear it again. Each frame,
 * UpdateMoveDistance first records where each button went down and whether it was over UI. Then
 * CheckClickUpdate runs in normal mode, or BuildingModeUpdate runs after ClickBuildButtonEvent has
 * supplied a tower prefab. Build mode ends only through ExitBuildModeEvent, which this class also
 * raises itself.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class CursorManager : Singleton<CursorManager>
{
	/// <summary>
	/// UI objects in this list do not count as UI hits in InteractWithUI, so clicks on them still
	/// reach the map.
	/// </summary>
	public List<GameObject> ignoreTargetList = new();
	private bool levelStart;
	private bool isBuilding;
	private GameObject towerPrefab;

	private Vector3 rightClickDownMouseScreenPos;

	private Vector3 leftClickDownMouseScreenPos;
	private bool leftClickDownInteractWithUI;

	private bool rightClickDownInteractWithUI;

	private Vector3 clickDownTouchScreenPos;
	private bool touchDownInteractWithUI;
	Vector3 lastTouchPosition = Vector3.zero;
	/// <summary>
	/// The screen position is built with z = 0 and converted through the main camera; the result is
	/// narrowed to a Vector2, so z is dropped.
	/// </summary>
	public Vector2 MouseWorldPos { get => Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y)); }
	public bool IsBuilding { get => isBuilding; set => isBuilding = value; }

	private void Update()
	{
		if (levelStart == false)
		{
			return;
		}
		// This runs before either mode so that the press position and UI flag recorded this frame
		// are ready when the same frame's click is checked.
		UpdateMoveDistance();

		if (isBuilding == false)
		{
			CheckClickUpdate();
		}

        // This is a separate if rather than an else, so if a handler called during
        // CheckClickUpdate sets isBuilding, BuildingModeUpdate also runs in that frame.
        if(isBuilding == true)
        {
            BuildingModeUpdate();
        }
	}

	/// <summary>
	/// Handlers are added here and removed in OnDisable, so a disabled manager receives no level or
	/// cursor events.
	/// </summary>
	private void OnEnable()
	{
		CursorEventHander.ExitBuildModeEvent += OnBuildModeExitEvent;
		CursorEventHander.ClickBuildButtonEvent += OnClickBuildButtonEvent;
		LevelEventHander.LevelLoadedEvent += OnLevelLoadedEvent;
		LevelEventHander.LevelStartEvent += OnLevelStartEvent;
		LevelEventHander.EnableUIEvent += OnEnableUIEvent;
		LevelEventHander.DisableUIEvent += OnDisableUIEvent;
	}


	private void OnDisable()
	{
		CursorEventHander.ExitBuildModeEvent -= OnBuildModeExitEvent;
		CursorEventHander.ClickBuildButtonEvent -= OnClickBuildButtonEvent;
		LevelEventHander.LevelLoadedEvent -= OnLevelLoadedEvent;
		LevelEventHander.LevelStartEvent -= OnLevelStartEvent;
		LevelEventHander.EnableUIEvent -= OnEnableUIEvent;
		LevelEventHander.DisableUIEvent -= OnDisableUIEvent;
	}

	/// <summary>
	/// Loading a level clears all state, so input stays off until LevelStartEvent arrives.
	/// </summary>
	public void OnLevelLoadedEvent(LevelData_SO levelData_SO)
	{
		ResetData();
	}


	public void OnLevelStartEvent(LevelData_SO levelData_SO)
	{
		levelStart = true;
	}

	private void OnEnableUIEvent(LevelData_SO levelData)
	{
	}

	private void OnDisableUIEvent(bool isVictory)
	{
		levelStart = false;
	}

	/// <summary>
	/// Any exit ends build mode, whether or not a tower was built; towerPrefab is kept until
	/// ResetData.
	/// </summary>
	private void OnBuildModeExitEvent(bool hasbuild)
	{
		isBuilding = false;
	}
	


	/// <summary>
	/// Only stores the prefab and the flag; placement checks begin on the next Update.
	/// </summary>
	private void OnClickBuildButtonEvent(GameObject towerPrefab)
	{
		this.towerPrefab = towerPrefab;
		isBuilding = true;
	}


	public void ResetData()
	{
		levelStart = false;
		isBuilding = false;
		towerPrefab = null;
	}

	/// <summary>
	/// A right press cancels building. A left press over UI is ignored. Otherwise, if the cell
	/// allows the tower's tilemap type, the cost is (int)(buildCost * moneyCostRate); for example,
	/// 100 * 0.8 gives 80. With enough money the tower is built, build mode exits with true and the
	/// new tower is selected; otherwise build mode exits with false. On a cell that cannot be built
	/// on, nothing happens and build mode stays on.
	/// </summary>
	private void BuildingModeUpdate()
	{
		if (Input.GetMouseButtonDown(1))
		{
			CursorEventHander.CallExitBuildModeEvent(false);
			return;
		}

		if (Input.GetMouseButtonDown(0))
		{
			// leftClickDownInteractWithUI was set by UpdateMoveDistance earlier in this same
			// frame, so both checks test the current press.
			if (InteractWithUI() || leftClickDownInteractWithUI)
			{
				return;
			}
			if (Singleton<MapTowerManager>.Instance.CanBuild(MouseWorldPos, towerPrefab.GetComponent<Tower>().TowerData.tilemapType))
			{
				if (Singleton<LevelDataManager>.Instance.Money >= (int)(towerPrefab.GetComponent<Tower>().TowerData.buildCost * Singleton<LevelBuffManager>.Instance.moneyCostRate))
				{
					GameObject tower = Singleton<MapTowerManager>.Instance.BuildTower(towerPrefab, MouseWorldPos, true, true);
					CursorEventHander.CallExitBuildModeEvent(true);
					CursorEventHander.CallClickTowerEvent(tower.GetComponent<Tower>());
					return;
				}
				CursorEventHander.CallExitBuildModeEvent(false);
			}
		}
	}

	/// <summary>
	/// Stores the screen position and UI state at each press, for CheckClickUpdate's drag-distance
	/// test and the UI checks.
	/// </summary>
	private void UpdateMoveDistance()
	{
		if (Input.GetMouseButtonDown(1))
		{
			rightClickDownMouseScreenPos = Input.mousePosition;
			rightClickDownInteractWithUI = InteractWithUI();
		}
		if (Input.GetMouseButtonDown(0))
		{
			leftClickDownMouseScreenPos = Input.mousePosition;
			leftClickDownInteractWithUI = InteractWithUI();
		}
	}

    /// <summary>
    /// A right-button release counts as an empty click only if the cursor moved at most 75 pixels
    /// since the press, so a longer right drag does nothing here. A left press over UI is ignored.
    /// Otherwise a tower under the cursor gets sound, animation, ClickTowerEvent and OnClick, and a
    /// press on anything else raises an empty click.
    /// </summary>
    private void CheckClickUpdate()
    {
		if (Input.GetMouseButtonUp(1))
		{
			// For example, a press at (100,100) and a release at (160,140) are 72 pixels apart,
			// which counts; a release at (200,100) is 100 pixels away and does not.
			if(Vector2.Distance(rightClickDownMouseScreenPos, Input.mousePosition) <= 75)
			{
				CursorEventHander.CallClickEmptyEvent();
			}
		}

        if (Input.GetMouseButtonDown(0))
        {
            if (InteractWithUI() || leftClickDownInteractWithUI)
            {
                return;
            }

			Tower tower = TowerAtMousePos();
			if (tower != null)
			{
				Singleton<AudioManager>.Instance.PlaySoundEffect(AudioType.UI, Singleton<AudioManager>.Instance.audioData.UIClickTower);
				tower.ScaleAnime(false);
				CursorEventHander.CallClickTowerEvent(tower);
                tower.OnClick();
				return;
			}
			CursorEventHander.CallClickEmptyEvent();
        }
	}

	private Tower TowerAtMousePos()
    {
		return Singleton<MapTowerManager>.Instance.GetTower(MouseWorldPos);
    }

	/// <summary>
	/// Tests for a 2D collider at the position that MapDataManager.WorldPosToGirdMedium returns for
	/// the cursor.
	/// </summary>
	private Collider2D ObjectAtMousePos()
	{
		return Physics2D.OverlapPoint(Singleton<MapDataManager>.Instance.WorldPosToGirdMedium(MouseWorldPos));
	}

	/// <summary>
	/// Raycasts every EventSystem raycaster at the mouse position and returns true at the first hit
	/// not in ignoreTargetList. It returns false when nothing is hit or when every hit is ignored.
	/// </summary>
	public bool InteractWithUI()
	{
		List<RaycastResult> results = new List<RaycastResult>();
		PointerEventData eventData = new PointerEventData(EventSystem.current);
		eventData.position = Input.mousePosition;
		EventSystem.current.RaycastAll(eventData, results);
		if (results.Count > 0)
		{
			foreach (var result in results)
			{
				if (ignoreTargetList.Contains(result.gameObject))
				{
					continue;
				}
				
				return true;
			}
		}
		return false;
	}
}
