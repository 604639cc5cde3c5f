/*
 * Follows the player's car once ControllerCar broadcasts itself: each frame the rig sits one unit
 * behind the car along its facing and looks at it. In float mode the camera's parent follows the
 * mesh sideways and copies its yaw. Otherwise the saved default pose is restored once, and pitch
 * eases toward the car's pitch.
 */
using UnityEngine;

/// <summary>
/// Камера, следующая за машиной игрока
/// </summary>
public class Controller_Camera : MonoBehaviour
{
	public bool FloatCamera; // Плавающая камера
	public Transform CurrentCamera;
	private Transform Car;
	private Transform CarMesh;
	private Transform thisTrans;
	private bool CarInited;
	private bool Floated;
	private Vector3 DefCameraPosition;
	private Quaternion DefCameraRotation;

	void OnEnable()
	{
		EventManager.AddListener<ControllerCar>(GameEvent._PlayerCarController, ConnectToCarController);
	}
	void OnDisable()
	{
		EventManager.RemoveListener<ControllerCar>(GameEvent._PlayerCarController, ConnectToCarController);
	}

	/// <summary>
	/// Подключение к контроллеру машины игрока
	/// </summary>
	void ConnectToCarController(ControllerCar _script)
	{
		Car = _script.transform;
		CarMesh = _script.CarMesh;
		CarInited = true;
		thisTrans = transform;
		// The default pose is captured on connect so that leaving float mode can restore it.
		DefCameraPosition = CurrentCamera.parent.localPosition;
		DefCameraRotation = CurrentCamera.parent.localRotation;
	}

	void Update()
	{
		if (CarInited)
		{
			Vector3 Position = Car.position;
			Position -= Car.rotation * Vector3.forward;
			thisTrans.position = Position;
			thisTrans.LookAt(Car);
			if (FloatCamera)
			{
				Floated = true;
				Position = CurrentCamera.parent.localPosition;
				// With the small Time.deltaTime weight, the result stays close to the mesh's x.
				Position.x = Mathf.Lerp(CarMesh.localPosition.x, Position.x, Time.deltaTime);
				CurrentCamera.parent.localPosition = Position;
				Quaternion Rotation = CurrentCamera.parent.localRotation;
				Position = Rotation.eulerAngles;
				Position.y = CarMesh.localEulerAngles.y;
				Rotation.eulerAngles = Position;
				CurrentCamera.parent.localRotation = Rotation;
			}
			else
			{
				if (Floated)
				{
					CurrentCamera.parent.localPosition = DefCameraPosition;
					CurrentCamera.parent.localRotation = DefCameraRotation;
					Floated = false;
				}
				Position = thisTrans.eulerAngles;
				Position.x = Mathf.Lerp(Position.x, Car.eulerAngles.x, Time.deltaTime * 3f);
				thisTrans.eulerAngles = Position;
			}
		}
	}
}
