/*
 * Unlock requirements for a level or level group, tested against saved progress and the game's
 * version and DLC flags.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UnlockCondition
{
	public List<string> requireLevelNameText = new List<string>();

	public int minMedal;

	public List<Items> requireItems = new List<Items>();

	public bool fullVersion;

	public bool supportDLC;

	public bool ceshiDLC;

	/// <summary>
	/// Returns false at the first failed test, in this order: every named level cleared, every item
	/// owned, enough medals, then the three flags. Empty lists pass.
	/// </summary>
	public bool CheckConditions()
	{
		foreach (string requireLevelName in requireLevelNameText)
		{
			if (!Singleton<GameDataManager>.Instance.IsLevelCleared(requireLevelName))
			{
				return false;
			}
		}
		foreach (Items requireItem in requireItems)
		{
			if (!Singleton<GameDataManager>.Instance.HasItems(requireItem))
			{
				return false;
			}
		}
		if (Singleton<GameDataManager>.Instance.medalCount < minMedal)
		{
			return false;
		}
		// fullVersion blocks only while DemoVersion is on. supportDLC and ceshiDLC block only when
		// the matching GameManager flag is off.
		if (Singleton<GameManager>.Instance.DemoVersion && fullVersion)
		{
			return false;
		}
		if (!Singleton<GameManager>.Instance.SupporterDLC && supportDLC)
		{
			return false;
		}
		if (!Singleton<GameManager>.Instance.CeShiDLC && ceshiDLC)
		{
			return false;
		}
		return true;
	}
}
