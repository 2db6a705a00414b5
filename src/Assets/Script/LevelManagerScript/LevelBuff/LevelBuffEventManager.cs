/*
 * Applies the level's scheduled buffs as time passes. OnLevelLoadedEvent resets state and stores
 * the level data. Each time-state change then scans LevelBuffSetDataList and adds or removes the
 * buffs whose day and time match. Active buffs are kept twice: once in a list that may repeat a
 * type, and once as a stack of params per type. Every enter or exit calls the buff info's hook and
 * raises the weather change event.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelBuffEventManager : Singleton<LevelBuffEventManager>
{
	[SerializeField]
	private List<BuffType> currentBuffList;

	[SerializeField]
	private Dictionary<BuffType, Stack<float>> buffTypeDict;

	private LevelData_SO levelData;

	public List<BuffType> CurrentBuffList
	{
		get
		{
			return currentBuffList;
		}
		set
		{
			currentBuffList = value;
		}
	}

	public Dictionary<BuffType, Stack<float>> BuffTypeDict
	{
		get
		{
			return buffTypeDict;
		}
		set
		{
			buffTypeDict = value;
		}
	}

	/// <summary>
	/// ResetData must run before Init. OnTimeStateChangeEvent reads levelData, so this call has to
	/// come before any time change.
	/// </summary>
	public void OnLevelLoadedEvent(LevelData_SO levelData)
	{
		ResetData();
		Init(levelData);
	}

	public void OnLevelStartEvent(LevelData_SO levelData)
	{
	}

	public void Init(LevelData_SO levelData)
	{
		this.levelData = levelData;
	}

	public void ResetData()
	{
		CurrentBuffList = new List<BuffType>();
		BuffTypeDict = new Dictionary<BuffType, Stack<float>>();
	}

	/// <summary>
	/// Every matching entry is applied, in list order, so one day and time can add and remove
	/// several buffs.
	/// </summary>
	public void OnTimeStateChangeEvent(int day, TimeState timeState)
	{
		foreach (LevelBuffSetData levelBuffSetData in levelData.LevelBuffSetDataList)
		{
			if (levelBuffSetData.pushDay == day && levelBuffSetData.pushTime == timeState)
			{
				if (levelBuffSetData.add)
				{
					AddNewBuff(levelBuffSetData.weather, levelBuffSetData.param);
				}
				else
				{
					RemoveBuff(levelBuffSetData.weather);
				}
			}
		}
	}

	public void OnLevelOverEvent(bool isVictory)
	{
		ClearAllBuff();
	}

	/// <summary>
	/// Buffs whose info sets removeExit go through OnBuffExit. That call removes the entry, so i--
	/// revisits the shifted index. Other buffs are dropped by Clear without an exit call. Example:
	/// [A, B], both flagged: i=0 exits A and leaves [B], i returns to 0, then B exits.
	/// </summary>
	public void ClearAllBuff()
	{
		for (int i = 0; i < CurrentBuffList.Count; i++)
		{
			if (Singleton<ConstManager>.Instance.levelBuffConstConfig.GetLevelBuffInfo(CurrentBuffList[i]).removeExit)
			{
				OnBuffExit(CurrentBuffList[i]);
				i--;
			}
		}
		CurrentBuffList.Clear();
		BuffTypeDict.Clear();
	}

	public void AddNewBuff(BuffType weather, float param)
	{
		OnBuffEnter(weather, param);
	}

	/// <summary>
	/// Does nothing when the type is not active.
	/// </summary>
	public void RemoveBuff(BuffType weather)
	{
		if (CurrentBuffList.Contains(weather))
		{
			OnBuffExit(weather);
		}
	}

	/// <summary>
	/// If the type is active and its info's mulExsit is false, the old copy exits first, so the new
	/// one replaces it. Otherwise another copy is stacked. The enter hook runs before the list and
	/// stack are updated.
	/// </summary>
	public void OnBuffEnter(BuffType weather, float param)
	{
		if (CurrentBuffList.Contains(weather) && !Singleton<ConstManager>.Instance.levelBuffConstConfig.GetLevelBuffInfo(weather).mulExsit)
		{
			RemoveBuff(weather);
		}
		Singleton<ConstManager>.Instance.levelBuffConstConfig.GetLevelBuffInfo(weather).OnWeatherEnter(param);
		CurrentBuffList.Add(weather);
		if (!BuffTypeDict.ContainsKey(weather))
		{
			BuffTypeDict.Add(weather, new Stack<float>());
		}
		BuffTypeDict[weather].Push(param);
		LevelEventHander.CallWeatherChangeEvent();
	}

	public void OnBuffExit(BuffType weather)
	{
		if (weather == BuffType.None || CurrentBuffList.Contains(weather))
		{
			// The exit hook receives the most recently pushed param for this type.
			Singleton<ConstManager>.Instance.levelBuffConstConfig.GetLevelBuffInfo(weather).OnWeatherExit(BuffTypeDict[weather].Peek());
			CurrentBuffList.Remove(weather);
			BuffTypeDict[weather].Pop();
			LevelEventHander.CallWeatherChangeEvent();
		}
	}

	/// <summary>
	/// Returns the live list itself, so callers see later changes and can alter it.
	/// </summary>
	public List<BuffType> GetCurrentBuffList()
	{
		return CurrentBuffList;
	}
}
