/*
 * Lays road pieces end to end from pools tagged free or busy: each call moves a chosen piece to
 * the current piece's Finish point, enables it and tags it busy. Start places two pieces 0.1 s
 * apart. Later pieces come on _CreateNextRoadPart, whose sender tags the previously passed part
 * free again.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// Управляет спавном Переключения дороги
/// </summary>
public class RoadGenerator : MonoBehaviour {

	public Transform[] RoadLine;
	public Transform[] RoadUp;
	public Transform[] RoadDown;
	public Transform CurrentRoad;
	public bool RandomRoad = true;	
	bool StartRoadParts;
	int CurrentIDRoad;

	void Start () {
		StartCoroutine("GenereteStartRoad");
	}

	IEnumerator GenereteStartRoad()
	{
		StartRoadParts = true;	
		GeneretaRoad();
		yield return new WaitForSeconds(0.1f);
		GeneretaRoad();
	}
	
	void OnEnable()
	{
		EventManager.AddListener(GameEvent._CreateNextRoadPart, GeneretaRoad);
	}
	void OnDisable()
	{
		EventManager.RemoveListener(GameEvent._CreateNextRoadPart, GeneretaRoad);
	}

	void GeneretaRoad()
	{
		// Получаем установочный транссформ
		Transform finish = CurrentRoad.FindChild("Finish");
		// Включаем статус
		RoadMarker marker = finish.GetComponent<RoadMarker>();


		// Marker and finish are read from the piece before the switch; the first call always picks
		// RoadLine[1].
		if (StartRoadParts)
		{	
			CurrentRoad = RoadLine[1];
			StartRoadParts = false;
			CurrentIDRoad = 1;
		}
		else
		{
			if (RandomRoad)
			{
				// After an up piece only down pieces are drawn; otherwise the line and up pools
				// each get about half the draws. Draws repeat until a piece tagged free comes up.
				if (marker.RType != RoadType._Up)
				{
					do
					{
						if (Random.value > 0.5f)
							CurrentRoad = RoadLine[Random.Range(0, RoadLine.Length)];
						else
							CurrentRoad = RoadUp[Random.Range(0, RoadUp.Length)];
					}
					while (CurrentRoad.tag!="free");
				}
				else
				{
					do
					{

							CurrentRoad = RoadDown[Random.Range(0, RoadDown.Length)];
					}
					while (CurrentRoad.tag!="free");
				}
			}
			else
			{
				CurrentIDRoad++;
				if (CurrentIDRoad == RoadLine.Length)
					CurrentIDRoad = 0;
				CurrentRoad = RoadLine[CurrentIDRoad];
			}
		}
		marker.ChangeRoadMarker.SetActive(true);

		CurrentRoad.gameObject.SetActive(true);
		// Мещаем дорогу
		CurrentRoad.position = finish.position;
		CurrentRoad.rotation = finish.rotation;
		CurrentRoad.tag = "busy";
	}
}
