/// <summary>
/// Игровые события
/// </summary>
public enum GameEvent
{
	_Bot_OnDestroy = 0,
	_HUD_Pedal = 1,
	_HUD_Fade = 2,
	/// <summary>
	/// Raised when the car's front collider passes a road-change marker; RoadGenerator listens for
	/// it.
	/// </summary>
	_CreateNextRoadPart = 3,
	_Bot_BonusChecked = 4,
	/// <summary>
	/// Carries the ControllerCar itself; Controller_Camera attaches when it receives it.
	/// </summary>
	_PlayerCarController = 5,
	_CarCrashed = 6,
	_ChangeCar = 7,
	_OnMenuButtonClick = 8,
	_UpgradeCar = 9,
	_UpdateCurrency = 10,
	_BuyGoldPack = 11,
	_ChangeColor = 12,
	_ChangeDecal = 13,
	_SetAddon = 14,
	_SaveUserData = 15,
	_ReadDataFromDBComplete = 16,
	_SetHiScore = 17,
	_SaveHiScore = 18,
	_ContinueGameAfterCrash = 19,
	_StartPause = 20,
	_Pause = 21,
	_UnPause = 22,
	_SwitchCamera = 23,
}
