/*
 * On start, logs a StartRace analytics event with the active car and current level, then loads the
 * Race scene additively over the current one.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

/// <summary>
/// Контроллер Загрузки сцены
/// </summary>
public class RaceLoadControl : MonoBehaviour {
	

	void Start () {

		Dictionary<string, object> Param = new Dictionary<string, object>();
		Param.Add("Car", PlayerData.ActiveCar);
		Param.Add("Trace", GameSettings._CurrentLevel.ToString());
		Analytics.CustomEvent("StartRace", Param);

		SceneManager.LoadScene((int)LevelName.Race, LoadSceneMode.Additive);
	}
}
