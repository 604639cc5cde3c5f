using UnityEngine;

/// <summary>
/// Переключение камер гонки (0 - сверху, 1 - плавающая, 2 - с капота)
/// </summary>
public class CameraCantroller : MonoBehaviour
{
	public Transform[] Cameras;
	public Transform GameOverCamera;
	public Transform ActiveCamera; // Включённая сейчас камера

	void Awake()
	{
		SwitchCamera(PlayerPrefs.GetInt("ActiveCamera"));
	}

	void OnEnable()
	{
		EventManager.AddListener<int>(GameEvent._SwitchCamera, SwitchCamera);
	}

	void OnDisable()
	{
		EventManager.RemoveListener<int>(GameEvent._SwitchCamera, SwitchCamera);
	}

	void SwitchCamera(int CameraID)
	{
		for (int i = 0; i < Cameras.Length; i++)
			Cameras[i].gameObject.SetActive(i == CameraID);
		ActiveCamera = Cameras[CameraID];
	}

	/// <summary>
	/// Включает камеру конца игры вместо активной
	/// </summary>
	public Transform SetGameOverCamera()
	{
		ActiveCamera.gameObject.SetActive(false);
		GameOverCamera.gameObject.SetActive(true);
		ActiveCamera = GameOverCamera;
		return GameOverCamera;
	}
}
