using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class TextureBias :  MonoBehaviour {

	public Texture txt;
	// Use this for initialization
	void Start () {
		// A negative bias selects sharper mip levels. The change applies to the texture asset
		// itself, so every user of it is affected.
		txt.mipMapBias = -1.5f;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
