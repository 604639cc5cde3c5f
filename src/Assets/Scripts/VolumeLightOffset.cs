/*
 * Scrolls the main texture offset upward at 0.2 units per second on the renderer's own material
 * instance.
 */
using UnityEngine;

public class VolumeLightOffset : MonoBehaviour 
{
    private Renderer render;
    Vector2 offset;
	void Awake()
	{
        render = GetComponent<Renderer>();
        offset = render.material.mainTextureOffset;
    }
    void Update()
    {
        offset.y += Time.deltaTime*0.2f; 
        render.material.mainTextureOffset = offset;
    }
}
