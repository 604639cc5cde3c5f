using UnityEngine;

/// <summary>
/// Текущий триггер перемещения дороги
/// </summary>
public enum RoadType
{
	_Line,
	_Up,
	_Down,
}

/// <summary>
/// The RType on a part's Finish decides what may follow it. _Up forces a down part next.
/// </summary>
public class RoadMarker : MonoBehaviour {

	public RoadType RType;
	public GameObject ChangeRoadMarker;
	
}
