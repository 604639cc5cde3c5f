/*
 * Supplies steering and throttle axes: from a joystick when one is connected, otherwise from the
 * VR head's roll and pitch.
 */
using UnityEngine;


/// <summary>
/// Управление вводом от пользователя
/// </summary>
public class Controller_Input : MonoBehaviour {

	public float axis_X;
	float axis_Y;


	public float Axis_X {
		get { return axis_X; }
		set { axis_X = value; }
	}
	public float Axis_Y {
		get { return axis_Y; }
		set { axis_Y = value; }
	}

	protected void Start () {
		
	}
	
	public void Update () {
		if (UnityEngine.Input.GetJoystickNames().Length > 0)
		{
			Axis_X = UnityEngine.Input.GetAxis("Horizontal");
			Axis_Y = -UnityEngine.Input.GetAxis("Vertical");

		}
		else
		{
			#region VR
			// Left right
			float LRAngle =  UnityEngine.VR.InputTracking.GetLocalRotation(UnityEngine.VR.VRNode.Head).eulerAngles.z;
			if (LRAngle > 180f)
				LRAngle -= 360f;
			// Roll is folded into -180..180 and mapped, inverted, to -1..1 over ±25°: 350° becomes
			// -10°, giving 0.4.
			LRAngle =-Mathf.Clamp(LRAngle, -25f, 25f) / 25f;
			Axis_X = LRAngle;

			// Up Down
			float UDAngle = UnityEngine.VR.InputTracking.GetLocalRotation(UnityEngine.VR.VRNode.Head).eulerAngles.x +10;
			if (UDAngle > 180f)
				UDAngle -= 360f;
			// Pitch is offset by 10° and mapped to -1..1 over ±20°.
			UDAngle = Mathf.Clamp(UDAngle, -20, 20f)/20f;
			Axis_Y = UDAngle;
			#endregion
		}
	}
}
