/*
 * Picks a random color from Colors on every enable, so reused bots change color.
 */
using UnityEngine;

public class BotRandomColor : MonoBehaviour 
{
	public Color[] Colors;
	public Renderer thisRenderer;
	
	void OnEnable()
	{
		Material mat = thisRenderer.material;
		int rnd = UnityEngine.Random.Range(0, Colors.Length);
		mat.color = Colors[rnd];

		
		thisRenderer.material = mat;
	}
}
