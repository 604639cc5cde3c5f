/*
 * Fades the HUD dark in Awake. In Start it initializes player data, enables only the active car
 * among Cars, turns on the bot generator and fades the HUD back in.
 */
using UnityEngine;

public class InitPlayerCar : MonoBehaviour {

	public GameObject[] Cars;
	public GameObject BotGenerator;
	// Use this for initialization
	void Awake () {
		EventManager.Broadcast<int, float, UnityEngine.Events.UnityAction>(GameEvent._HUD_Fade, 1,0f,null); // Заатемняем канвас
	}
	
	void Start () {
		PlayerData.Init(Cars.Length);

		// Create car
		for (int i = 0; i < Cars.Length; i++) {
			if (i == PlayerData.ActiveCar) {
				Cars [PlayerData.ActiveCar].SetActive (true);
			} else {
				Cars [i].SetActive (false);
			}
		}

		BotGenerator.SetActive (true); // Включаем Генератор ботов
	
		EventManager.Broadcast<int, float, UnityEngine.Events.UnityAction>(GameEvent._HUD_Fade, 0,1f,null); // Просветляем канвас
	}
}
