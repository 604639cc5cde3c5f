/*
 * Spins the object about local z by a random 0–5 degrees every frame.
 */
using UnityEngine;

public class Screw : MonoBehaviour 
{
	Transform thisTrans;
	Vector3 angle;


	void Awake()
	{
		thisTrans = transform;
		angle.z = Random.value*5;
	}

	void Update()
	{
		thisTrans.Rotate(angle);
	}	
}
