using UnityEngine;

public class BotFreeSpaceDetector : MonoBehaviour 
{
	public bool InTrigger; 
	
	void OnEnable()
	{
		InTrigger = false;
	}
	
	void OnTriggerStay(Collider other)
	{
		InTrigger = true;
	}
}
