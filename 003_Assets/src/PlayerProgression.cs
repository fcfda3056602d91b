/*
 * Holds the player's progress as one lazily loaded object, cached in a static field and persisted
 * as JSON in PlayerPrefs under a fixed key. The first GetPlayerProgress reads it, and an empty or
 * "null" string creates fresh data and marks a first launch. FirstLaunch forces that load, and
 * changes stay in memory until SavePlayerProgress writes them.
 */
using Assets.Core.HyperEngine.Scripts.Meta;
using JellyTools.Utils;
using UnityEngine;
using Assets.Core.HyperEngine.Scripts.Engine.Config;

public static class PlayerProgression
{
	private const string ProgressPlayerPrefKey = "Player_Progress_2";

	private static PlayerProgressData _loadedData;

	private static bool _firstLaunch;

	public static bool FirstLaunch
	{
		get
		{
			if (_loadedData == null)
			{
				GetPlayerProgress();
			}
			return _firstLaunch;
		}
		set
		{
			_firstLaunch = value;
		}
	}

	public static PlayerProgressData GetPlayerProgress()
	{
		if (_loadedData == null)
		{
			string json = PlayerPrefs.GetString(ProgressPlayerPrefKey, string.Empty);
			if (StringUtil.IsNullOrEmpty(json) || json == "null")
            {
				_loadedData = new PlayerProgressData();
				FirstLaunch = true;
			}
			else
			{
				_loadedData = JsonUtil.Deserialize<PlayerProgressData>(json);
				FirstLaunch = false;
			}
		}
		return _loadedData;
	}

	public static void SavePlayerProgress()
	{
		string json = JsonUtil.Serialize(_loadedData);
		PlayerPrefs.SetString(ProgressPlayerPrefKey, json);
	}

	public static void SetPlayerProgressData(PlayerProgressData loadedData)
	{
		_loadedData = loadedData;
	}
}
