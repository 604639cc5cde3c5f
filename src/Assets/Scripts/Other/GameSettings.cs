/*
 * Static race settings shared between scenes: bonus value, traffic mode, current level and speed
 * bonus list. LevelName.Race is also used as a scene build index.
 */
using UnityEngine;
using System.Collections.Generic;

public enum LevelName {Hangar = 1,Race = 2, Arizona = 3, CityNight = 4};

public enum TrafficType {OneWay = 0, TwoWay = 1};

public class GameSettings : MonoBehaviour {

	public static int BotCheckBonus = 10;

	public static TrafficType _TrafficType = TrafficType.OneWay; // Тип траффика

	public static LevelName _CurrentLevel; // Текущий Уровень
	public static List<int> SpeedBonus = new List<int>{0,100,150,200,10000}; // Список игнорирования штрафа

}
