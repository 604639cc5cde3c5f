using UnityEngine;

public class HangarCarAnimation : MonoBehaviour
{

	private float VerticalHeightSwing;
	private float VerticalStep=0;
	private Transform thisCar;
	private Vector3 carPos;

	// Use this for initialization
	void Start ()
	{
		thisCar = transform;
		carPos = transform.position;
		VerticalHeightSwing = carPos.y;
	}
	
	// Update is called once per frame
	void Update ()
	{
		VerticalStep += Time.deltaTime*5f;
		// Bobs ±0.02 units around the starting height. The phase advances 5 radians per second, so
		// one cycle takes about 1.26 s.
		carPos.y = VerticalHeightSwing+Mathf.Sin (VerticalStep)*2f/100f;
		thisCar.position = carPos;
	}
}
