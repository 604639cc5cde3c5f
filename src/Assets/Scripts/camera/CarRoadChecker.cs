/*
 * Prints LEFT or RIGHT when its trigger touches colliders named RoadLeft or RoadRight.
 */
using UnityEngine;

public class CarRoadChecker : MonoBehaviour 
{    
	void OnTriggerEnter(Collider other)
	{
		if(other.name == "RoadLeft")
		{
			print("LEFT");
		}
		if(other.name == "RoadRight")
		{
			print("RIGHT");
		}
	}
	
	void Update () {
		
	}
}
