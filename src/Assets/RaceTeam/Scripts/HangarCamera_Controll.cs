/*
 * Orbits the camera by parenting it to a new gravity-free Rigidbody and turning that body with
 * torque. Horizontal mouse drag adds torque equal to the pixel delta, and angular drag set from
 * RotateSmooth damps the spin. At start, and after each release, a timer of AutoRotateTimeOut
 * seconds turns on steady auto-rotation in the last drag direction. Pressing the button again
 * cancels that timer.
 */
using UnityEngine;

public class HangarCamera_Controll : MonoBehaviour {

    Transform ActiveCar;
    Transform CameraParent;
    Rigidbody rig;

    public float RotateSmooth = 2f;
    float Delta;
    float StartPos;
    bool AutoRotate;
    bool RotateCamera;
    public float AutoRotateTimeOut = 2f;
    public float AutoRotateSpeed = 1f;
    Vector3 AutoRotateDirect;
    float LastDirectRotate;
    // Use this for initialization
	void Start () {
        // Divided once here, so an inspector value of 1 gives torque 0.1 each frame.
        AutoRotateSpeed /= 10;
        GameObject cam = new GameObject();
        cam.name = "MainCamera";
        CameraParent = cam.transform;

        rig = CameraParent.gameObject.AddComponent<Rigidbody>();
        rig.useGravity = false;
        rig.angularDrag = RotateSmooth;
        // The new parent is created at the world origin, and SetParent keeps the world pose, so
        // the camera circles the origin.
        transform.SetParent(CameraParent);
        Invoke("TurnOnAutorotate", AutoRotateTimeOut);
        AutoRotateDirect = new Vector3(0,AutoRotateSpeed,0);
        LastDirectRotate = 1;
	}

    void TurnOnAutorotate()
    {
        AutoRotate = true;
        AutoRotateDirect = new Vector3(0,LastDirectRotate * AutoRotateSpeed, 0);

    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            StartPos = Input.mousePosition.x;
            AutoRotate = false;
            CancelInvoke("TurnOnAutorotate");
            RotateCamera = true;
        }
        if (Input.GetMouseButtonUp(0))
        {
            Invoke("TurnOnAutorotate", AutoRotateTimeOut);
            RotateCamera = false;
        }
        if (Input.GetMouseButton(0) && RotateCamera)
        {
             Delta = Input.mousePosition.x - StartPos;
             StartPos = Input.mousePosition.x;


            rig.AddTorque(0, Delta, 0);
            // Mathf.Sign returns 1 for zero, so a drag that leaves no spin makes auto-rotation
            // turn positively.
            LastDirectRotate = Mathf.Sign(rig.angularVelocity.y);
        }
        if (AutoRotate)
        {

            rig.AddTorque(AutoRotateDirect);
        }
    }
}
