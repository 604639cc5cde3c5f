/*
 * Spins the hangar car by adding a constant torque about the vertical axis every frame.
 */
using UnityEngine;

public class RotateCar : MonoBehaviour
{
	public float RotateSmooth = 2f;
	/*HANGAR*/
	public float AutoRotateTimeOut = 2f;
	public float AutoRotateSpeed = 1f;
	/*HANGAR*/
	Rigidbody rig;
	Vector3 AutoRotateDirect;
	void Awake()
	{
		rig =  GetComponent<Rigidbody>();
		// A speed of 1 becomes a 0.1 torque.
		AutoRotateSpeed /= 10;
		AutoRotateDirect = new Vector3(0,AutoRotateSpeed,0);
	}


	void Update()
	{
		rig.AddTorque(AutoRotateDirect);
	}
}
