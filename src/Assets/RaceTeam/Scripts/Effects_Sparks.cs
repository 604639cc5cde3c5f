/*
 * Plays Sparks two seconds after Start, then again every 2 to 4 whole seconds, because integer
 * Random.Range excludes 5.
 */
using UnityEngine;
using VRStandardAssets.Utils;

public class Effects_Sparks : MonoBehaviour {

	public ParticleSystem Sparks;
	// Use this for initialization
	void Start () {
		Invoke("ShowSparks", 2f);
	}
	
	void ShowSparks()
	{
		Sparks.Play();
		Invoke("ShowSparks", UnityEngine.Random.Range(2,5));
	}
	
}
