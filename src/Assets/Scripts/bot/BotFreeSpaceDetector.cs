/*
 * Latches true once any collider touches its trigger; only re-enabling clears it.
 */
using UnityEngine;

public class BotFreeSpaceDetector : MonoBehaviour 
{
	public bool InTrigger; 
	
	void OnEnable()
	{
		InTrigger = false;
	}
	
	void OnTriggerEnter(Collider other)
	{
		InTrigger = true;
	}
	
	void OnTriggerStay(Collider other)
	{
		InTrigger = true;
	}
}
