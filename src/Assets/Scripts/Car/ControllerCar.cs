/*
 * Drives the player's car: input axes from the Controller_Input base set an acceleration time key,
 * an AnimationCurve turns that key into speed, and CarMover moves the car along Direct. Steering
 * and tilt are applied to a hidden Target transform, and CarMesh eases toward it each physics
 * step. Car_CollisionDetector instances feed InTrigger flags and bot hits into it, and FixedUpdate
 * reads and then clears those flags. Nothing moves until a start-pause, unpause or continue event
 * sets isActive. Start broadcasts the controller so the camera can attach.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

/// <summary>
/// Контроллер игрока
/// </summary>
public class ControllerCar : Controller_Input
{
	private Transform thisCar;

	private Transform Target;
	public Transform CarMesh;

	public AnimationCurve SpeedAcceleration;
	public Vector2 Direct;
	private CarMover Mover;
	private float VerticalStep;

	[Space(20)]
	[Range(1f, 500f)]
	public float MaxSpeed = 100f;
	[Range(1f, 500f)]
	public float MaxSpeedOnBoost = 100f;
	[Range(1f, 100f)]
	public float MinSpeed = 20f;
	[Range(1f, 10f)]
	public float AccelerationTime = 5f;
	public float MinSpeedTimeKey;
	[Range(1f, 20f)]
	public float BreakSharp = 5f;
	[Range(1f, 10f)]
	public float FallAccelerationSpeed = 50f;
	[Range(1f, 20f)]
	public float CarHandling = 5f;
	private float VerticalSwingSpeed = 3f;
	private float VerticalSwingHeight = 5f;

	public float CarSpeed;
	public float Acceleration;
	public float BoostAccel;
	private float[] Lines = new float[4] { -6.5f, -2.2f, 2.2f, 6.5f };
	public Car_CollisionDetector[] SideCollisions;
	private float ClampLeft, ClampRight;
	public float CarHealth;
	public float CurrentCarHealth;
	private bool isActive;

	public AudioSource Audio;

	/// <summary>
	/// Дистанция прохождения машины
	/// </summary>
	public float CarDistance { get; set; }
	public float CarScore { get; set; }

	private float SpeedForScore; // Скорость
	private float prevDistance;

	private bool SoundStatus = true;

	private float floor = 0f;
	/// <summary>
	/// Инит машины 
	/// </summary>
	void Awake()
	{
		// The derived speeds all scale from CarParametrs.CarSpeed: with 100, the boost cap is 110,
		// the floor is 20 and the scoring threshold is 95.
		CarParametrs c = GetComponent<CarParametrs>();
		MaxSpeed = c.CarSpeed;
		MaxSpeedOnBoost = MaxSpeed * 1.1f;
		MinSpeed = MaxSpeed * 0.2f;
		SpeedForScore = MaxSpeed * 0.95f;
		AccelerationTime = c.CarAcceleration;
		BreakSharp = c.CarBreak;
		CarHandling = c.CarHandling;
		CarHealth = c.CarHealth;
		thisCar = transform;
		Mover = new CarMover(thisCar);
		Target = new GameObject().transform;
		Target.name = "TargetCar";
		Target.position = CarMesh.position;
		Target.SetParent(CarMesh.parent);
		// The speed curve runs from 0 at time 0 to MaxSpeed at AccelerationTime. The loop below
		// steps its time in fixed-step increments to find MinSpeedTimeKey, the first sampled time
		// where the curve reaches MinSpeed.
		Keyframe[] key = new Keyframe[2];
		key[0] = new Keyframe(0, 0);
		key[1] = new Keyframe(AccelerationTime, MaxSpeed);
		SpeedAcceleration = new AnimationCurve(key);
		CarSpeed = 0f;
		float S = 0f;
		MinSpeedTimeKey = 0f;
		while (S < MinSpeed || MinSpeedTimeKey > AccelerationTime)
		{
			MinSpeedTimeKey += Time.fixedDeltaTime;
			S = SpeedAcceleration.Evaluate(MinSpeedTimeKey);
		}
		CurrentCarHealth = CarHealth;
		Audio.pitch = (CarSpeed / MaxSpeed) * 2 + 0.5f;
		SoundStatus = SoundSettings.Sound;
		Audio.mute = !SoundStatus;
	}
	// Use this for initialization
	new void Start()
	{
		base.Start();
		EventManager.Broadcast(GameEvent._PlayerCarController, this);
	}

	void OnEnable()
	{
		EventManager.AddListener(GameEvent._ContinueGameAfterCrash, ContinueAfterCrash);
		EventManager.AddListener(GameEvent._Pause, Pause);
		EventManager.AddListener(GameEvent._UnPause, UnPause);
		EventManager.AddListener<bool>(GameEvent._StartPause, StartPause);
	}
	void OnDisable()
	{
		EventManager.RemoveListener(GameEvent._ContinueGameAfterCrash, ContinueAfterCrash);
		EventManager.RemoveListener(GameEvent._Pause, Pause);
		EventManager.RemoveListener(GameEvent._UnPause, UnPause);
		EventManager.RemoveListener<bool>(GameEvent._StartPause, StartPause);
	}
	void StartPause(bool Status)
	{
		// Status true means paused, so the car runs only when it is false; the running car is
		// recorded in PlayerData.
		isActive = Status == false ? true : false;
		if (isActive)
		{
			PlayerData.PlayerCar = transform;
		}
	}
	void Pause()
	{
		isActive = false;
	}
	void UnPause()
	{
		isActive = true;
	}
	void ContinueAfterCrash()
	{
		isActive = true;
		CurrentCarHealth = CarHealth;
	}

	// Update is called once per frame
	new void Update()
	{
		base.Update();
		if (SoundStatus != SoundSettings.Sound)
		{
			SoundStatus = SoundSettings.Sound;
			Audio.mute = !SoundStatus;
		}
	}

	/// <summary>
	/// Симуляция машины
	/// </summary>
	void FixedUpdate()
	{

		if (isActive)
		{

			// Acceleration is a time key into SpeedAcceleration, not a speed. Forward input adds
			// real time. Braking removes BreakSharp times as much, but not below MinSpeedTimeKey;
			// with BreakSharp 5 and a 0.02 s step, one brake step removes 0.1. With no input the
			// key decays at FallAccelerationSpeed/10 per second while above MinSpeedTimeKey.
			if (Axis_Y > 0f)
				Acceleration += Time.fixedDeltaTime;
			else if (Axis_Y < 0f)
			{
				if (Acceleration > MinSpeedTimeKey)
				{
					Acceleration -= Time.fixedDeltaTime * BreakSharp;
					Acceleration = Mathf.Clamp(Acceleration, MinSpeedTimeKey, AccelerationTime);
				}
			}
			Acceleration = Mathf.Clamp(Acceleration, 0, AccelerationTime); // Сохрнаяем едущую скорость в диапазоне допустимой

			if (Axis_Y == 0f)
			{
				if (Acceleration > MinSpeedTimeKey)
					Acceleration -= Time.fixedDeltaTime * ((FallAccelerationSpeed / 10f));

			}

			CarSpeed = SpeedAcceleration.Evaluate(Acceleration);
			VerticalStep += Time.fixedDeltaTime * VerticalSwingSpeed;
			bool Collide = false;
			Vector3 Position = Target.localPosition;

			// Only the first side found in trigger counts. A front hit stops the car, backs it 0.1
			// along its forward and locks its lateral position. A side hit halves Acceleration and
			// keeps the car at least 0.5 away from the blocked side.
			for (int i = 0; i < SideCollisions.Length; i++)
			{
				if (SideCollisions[i].Side == CarSide.Forward)
					if (SideCollisions[i].InTrigger)
					{
						CarSpeed = 0;
						Acceleration = 0;
						ClampRight = Position.x;
						ClampLeft = Position.x;
						Target.position = CarMesh.position;
						thisCar.position -= thisCar.forward * 0.1f;
						Collide = true;

						break;
					}
				if (SideCollisions[i].Side == CarSide.Left)
					if (SideCollisions[i].InTrigger)
					{
						ClampRight = Lines[3];
						ClampLeft = Position.x + 0.5f;
						Acceleration /= 2;
						Collide = true;
						break;
					}
				if (SideCollisions[i].Side == CarSide.Right)
					if (SideCollisions[i].InTrigger)
					{
						ClampLeft = Lines[0];
						ClampRight = Position.x - 0.5f;
						Acceleration /= 2;
						Collide = true;
						break;
					}

			}

			if (!Collide)
				Mover.Move(Direct, CarSpeed);
			CarDistance = Mover.Distance;
			// Distance counts toward CarScore only while speed stays at or above SpeedForScore.
			// Because prevDistance is reset to 0 below that speed, the first fast step after a
			// slow one adds nothing.
			if (CarSpeed >= SpeedForScore)
			{
				if (prevDistance != 0)
				{
					CarScore += CarDistance - prevDistance;
				}
				prevDistance = CarDistance;
			}
			else
				prevDistance = 0;



			if (Collide)
			{
				Position.x = Mathf.Clamp(Position.x, ClampLeft, ClampRight);
			}
			else
			{
				// Full steer with CarHandling 5 and a 0.02 s step moves the car 0.2 units
				// sideways, clamped to the outer lanes at ±6.5.
				Position.x += Axis_X * Time.fixedDeltaTime * CarHandling * 2;
				Position.x = Mathf.Clamp(Position.x, Lines[0], Lines[3]);
			}

			// The bobbing height cycles between -0.05 and 0.05.
			Position.y = Mathf.PingPong(Time.time * 0.1f, VerticalSwingHeight / 50f) - VerticalSwingHeight / 100f;

			Target.localPosition = Position;
			Vector3 Angles = Vector3.zero;
			if (!Collide)
			{
				Angles.x = Axis_Y * 7f;
				Angles.y = Axis_X * 15f;
				Angles.z = -Axis_X * 25f;
			}
			else
			{
				Angles.x = Axis_Y * 7f;
				Angles.y = 0;
				Angles.z = 0;
				Target.localEulerAngles = Angles;
				CarMesh.localEulerAngles = Angles;
			}
			Target.localEulerAngles = Angles;
			CarMesh.position = Vector3.Lerp(CarMesh.position, Target.position, Time.fixedDeltaTime * CarHandling);
			CarMesh.rotation = Quaternion.Lerp(CarMesh.rotation, Target.rotation, Time.fixedDeltaTime * (CarHandling / 2f));
			// These flags are set again by OnTriggerStay for as long as contact lasts.
			for (int i = 0; i < SideCollisions.Length; i++)
				SideCollisions[i].InTrigger = false;

			// Pitch goes from 0.5 at rest to 1.5 at MaxSpeed.
			Audio.pitch = (CarSpeed / MaxSpeed) + 0.5f;
		}
	}

	/// <summary>
	/// Side hits cost 30 health. Front or back hits also cost 30, or all health when speed is
	/// within 5 of MaxSpeed.
	/// </summary>
	public void CarTouchWithBot(CarSide side)
	{
		if (side == CarSide.Left || side == CarSide.Right)
		{
			CurrentCarHealth -= 30f;
			Race_Sound.Inst.PlaySound(Race_Sound.SoundClipType._TouchCar);
		}
		else
		{
			//Бот столюнулся сзади
			if (CarSpeed >= MaxSpeed - 5f)
				CurrentCarHealth = 0;
			else
			{
				Race_Sound.Inst.PlaySound(Race_Sound.SoundClipType._TouchCar);
				CurrentCarHealth -= 30f;
			}
		}

		// The crash sound plays on any fatal hit, but the crash event and final effects run only
		// while the car is still active, so a later hit does not repeat them.
		if (CurrentCarHealth <= 0)
		{
			Audio.Stop();
			Race_Sound.Inst.PlaySound(Race_Sound.SoundClipType._CrashCar);
			CurrentCarHealth = 0;
			if (isActive)
			{
				GameOver();
				GameOverCarEffects Effects = GetComponent<GameOverCarEffects>();
				Effects.ShowFinalEffects(Mover, Direct, Target, CarMesh);
			}
			isActive = false;
		}
	}


	void GameOver()
	{
		EventManager.Broadcast(GameEvent._CarCrashed);
	}
}
