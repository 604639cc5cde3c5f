using UnityEngine;

public class WilndmillAnimation : MonoBehaviour {

	Transform thisTrans;
	// Use this for initialization
	void Start () {
		thisTrans = transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Turns 20 degrees per second about local z, independent of frame rate.
		thisTrans.Rotate(0, 0, -Time.deltaTime*20, Space.Self);
		
	}
}
