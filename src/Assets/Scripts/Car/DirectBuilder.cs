/*
 * Maps a road-checker tag to a direction vector, with x for left/right and y for up/down;
 * "Forward" and any unmatched tag give zero. Car_CollisionDetector assigns the result to the car's
 * Direct.
 */
using UnityEngine;

public class DirectBuilder {

	public Vector2 GetDirect(string TrigerTag)
	{

		Vector2 Direct = Vector2.zero;
		switch(TrigerTag)
		{
		case "Forward":
			Direct = Vector2.zero;
			break;
			case "ForwardUP":
			Direct = new Vector2(0, 1); 
			break; 
		case "ForwardDown":
			Direct = new Vector2(0, -1);
			break;
		case "Left":
			Direct = new Vector2(-1, 0);
			break;
		case "LeftUp":
			Direct = new Vector2(-1, 1);
			break;
		case "LeftDown":
			Direct = new Vector2(-1, -1);
			break;
		case "Right":
			Direct = new Vector2(1, 0);
			break;
		case "RightUp":
			Direct = new Vector2(1, 1);
			break;
		case "RightDown":
			Direct = new Vector2(1, -1);
			break;
		}
		return Direct;
	}
}
