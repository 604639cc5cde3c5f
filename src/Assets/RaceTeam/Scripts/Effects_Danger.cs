using UnityEngine;

public class Effects_Danger : MonoBehaviour {

	LensFlare Flare;

	private float min;
	private float max;
	private float direct;
	// Use this for initialization
	void Awake ()
	{
		Flare = GetComponent<LensFlare>();
		min = 0.1f;
		max = 0.2f;
		direct = 1;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Brightness moves at 0.1 per second between 0.1 and 0.2, so one full pulse takes about 2
		// seconds. It can overshoot by one frame's step.
		Flare.brightness += Time.deltaTime *0.1f* direct;
		if (Flare.brightness >= max)
			direct = -1;
		else if (Flare.brightness <= min)
			direct = 1;
	}
}
