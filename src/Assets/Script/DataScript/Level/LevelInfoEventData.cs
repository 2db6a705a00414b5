/*
 * Info panel scheduled for a given day and time state, with a list of runtime platforms attached.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InfoEventData
{
	public InfoPanelData info;

	public List<RuntimePlatform> runtimePlatforms = new List<RuntimePlatform>();

	public int pushDay;

	public TimeState pushTime;
}
