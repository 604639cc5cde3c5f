/*
 * Plays the crash sequence handed over by ControllerCar. Sparks start at once, and smoke and the
 * explosion follow after 1.5 s. Each frame the car keeps rolling on the same CarMover while its
 * height follows FinalAnimation.
 */
using UnityEngine;
/// <summary>
/// Итоговая анмиация Конца игры
/// </summary>
public class GameOverCarEffects : MonoBehaviour {

	public AnimationCurve FinalAnimation;
	float finalAnimationTime;
	public ParticleSystem CrashSmoke;
	public ParticleSystem SpartksTrail;
	public GameObject Explosion;
	float CarSpeed;
	CarMover Mover;
	Vector2 Direct;
	Transform Target;
	Transform CarMesh;
	bool Process;
	public void ShowFinalEffects(CarMover _mover, Vector2 direct,Transform target, Transform carMesh)
	{
		CarSpeed = 50f;
		Mover = _mover;
		Direct = direct;
		Target = target;
		CarMesh = carMesh;
		Process = true;
		SpartksTrail.Play(true);
		Invoke("Boom",1.5f);
	}
	void Boom()
	{
		CrashSmoke.Play();
		Explosion.SetActive(true);
	}
	// Update is called once per frame
	void Update () {
		if (Process)
		{
			// Speed falls from 50 at 20 per second, so the car stops after 2.5 s; the curve is
			// sampled at 0.6 times real time.
			CarSpeed -= Time.deltaTime * 20;
			CarSpeed = Mathf.Clamp(CarSpeed, 0, 50);
			Mover.Move(Direct, CarSpeed, 0);
			Target.localEulerAngles = Vector3.zero;
			CarMesh.rotation = Quaternion.Lerp(CarMesh.rotation, Target.rotation, Time.fixedDeltaTime * 5);
			Vector3 localP = transform.localPosition;
			float CA = FinalAnimation.Evaluate(finalAnimationTime);
			localP.y = Mover.Altitude(Direct.y,Direct.x, CA,localP.z);
			transform.localPosition = localP;
			finalAnimationTime += Time.deltaTime * 0.6f;
		}
	}
}
