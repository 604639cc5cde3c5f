/*
 * Holds per-car speed, handling, health, jump and boost values, with no behaviour of its own.
 */
using UnityEngine;

public class CarParametrs : MonoBehaviour 
{
	public  int CarID;
	public int CarSpeed;
	public float CarAcceleration, CarBreak, CarHandling, CarHealth;
	public bool JumpStatus; public int  JumpTime;
	public bool BoostStatus; public int  BoostTime;
}
