/*
 * Plays the "Take 001" clip at 1.5x speed and loads scene index 0 when the clip ends; for example,
 * a 6 second clip ends after 4 seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestResetIntro : MonoBehaviour
{

	public Animation anim;
	float speed = 1.5f;
	// Use this for initialization
	void Start ()
	{
		anim["Take 001"].speed = speed;
		anim.Play ();
		Invoke ("Reset", anim ["Take 001"].length / speed);
	}
	
	void Reset ()
	{
		SceneManager.LoadSceneAsync (0);
	}
}
