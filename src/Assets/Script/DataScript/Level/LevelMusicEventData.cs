/*
 * Schedules an audio clip for a given day and time state.
 */
using UnityEngine;

[System.Serializable]
public class MusicEventData
{
	public AudioClip audioClip;

	public int pushDay;

	public TimeState pushTime;
}
