/// <summary>
/// Button actions: race, car browsing, road menu, audio toggles, camera views.
/// </summary>
public enum ButtonActionType{
	_RACE,
	_CAR_NEXT,
	_CAR_PREVIOS,
	_ROAD_CONTINUE,
	_ROAD_TOHANGAR,
	_ROAD_RESTART,
	_MUSIC_SWITCH,
	_SOUND_SWITCH,
	_SwitchCamera_Top,
	_SwitchCamera_Float,
	_SwitchCamera_Hood,
};
