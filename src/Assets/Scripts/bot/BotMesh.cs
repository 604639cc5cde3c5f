/*
 * Controls a bot's visible body under its Bot parent. It picks a lane on enable, eases toward a
 * target rotation, keeps its audio mute in step with SoundSettings, and reacts to trigger names.
 * Reaching another car's back slows the bot, shows the brake lights and tries a lane change. The
 * lane change probes the target lane with BotFreeSpaceDetector, blinks an indicator, and slides
 * sideways while the lane stays clear. Road markers and the destroy zone return the bot through
 * _Bot_OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class BotMesh : MonoBehaviour 
{
	Bot thisBot;
	public Bot BotController;
	public BotFreeSpaceDetector FreeSpaceCheker;
	bool MoveTowards;
	Quaternion rotate;
	float PreviosSpeed;
	public GameObject[] Povorots;
    public GameObject Stops;
	Coroutine Blink;
	AudioSource Audio;
	float LinesWidth = 4.3f;
	float BotMoveDirect = 1;
	bool SoundStatus = true;
	
	void Awake ()
	{
		thisBot =  transform.parent.GetComponent<Bot>();
		rotate = transform.localRotation;
		Audio = GetComponent<AudioSource>();
		SoundStatus = SoundSettings.Sound;
		Audio.mute = !SoundStatus;
	}

	void OnEnable()
	{
		// One-way forward bots take any of these lanes; two-way and reversed bots take only the
		// two positive ones.
		float[] Pos = new float[]{-6.5f, - 2.2f , 2.2f , 6.5f};
		Vector3 newPos = transform.localPosition;
		int ind = 0;
		if(!BotController.isReverse)
		{
			if(GameSettings._TrafficType == TrafficType.OneWay)
			{
				ind = UnityEngine.Random.Range(0,4);
			}else{ ind = UnityEngine.Random.Range(2,4);}
		}else{ ind = UnityEngine.Random.Range(2,4);}
		
		newPos.x = Pos[ind];
		transform.localPosition = newPos;
		transform.localRotation = Quaternion.identity;
		rotate = transform.localRotation;
		MoveTowards = false;
		// Clears the probe, indicators and brake lights for a bot that is being reused.
		FreeSpaceCheker.gameObject.SetActive(false);
		Povorots[0].SetActive(false);
		Povorots[1].SetActive(false);
		Stops.SetActive(false);
	}

	void InCar()
	{
		StartCoroutine("TryMoveTowards");
    }

	IEnumerator TryMoveTowards()
	{
		float dist = (transform.position - PlayerData.PlayerCar.position).sqrMagnitude;
		// No lane change within about 22.4 units (a squared distance of 500) of the player car.
		if(dist <500)
		{
			Debug.Log(" LOCK Towerds\t");
			yield return new WaitForEndOfFrame();
            yield break;
		}
		int PovorotNumber = 0;
		// Keeps a second lane change from starting while one is running.
		if(!MoveTowards)
		{
			MoveTowards = true;
			Vector3 Position = Vector3.zero;
			if(GameSettings._TrafficType == TrafficType.OneWay)
			{
				// Outer lanes beyond ±5 can only move inward by one lane width of 4.3, so -6.5
				// targets -2.2 with indicator 1. Middle lanes pick a side at random.
				if(transform.localPosition.x < -5)
				{
					Position.x += LinesWidth;
					PovorotNumber = 1;
				}else if(transform.localPosition.x > 5)
				{
					Position.x -= LinesWidth;
				}else
				{
					float akoff = 1;
					if(UnityEngine.Random.value > 0.5f){akoff = -1;}else{PovorotNumber = 1;}
					Position.x = LinesWidth*akoff;
				}
				
			}else
			{
				if( BotController.isReverse)
				{
					if(transform.localPosition.x > 5)
					{
						Position.x -= LinesWidth;
					}else
					{
						Position.x += LinesWidth;
						PovorotNumber = 1;
					}
				}else
				{
				 	if(transform.localPosition.x > 5)
					{
						Position.x -= LinesWidth;
					}else
					{
						Position.x += LinesWidth;
						PovorotNumber = 1;
					}
				}
			}
			
			// Indicator 1 goes with a move toward positive x, and indicator 0 with a move toward
			// negative x.
			Povorots[PovorotNumber].SetActive(true);
			if(Blink != null){StopCoroutine(Blink);}
			Blink = StartCoroutine(BlinkPovorot(PovorotNumber));
			
			FreeSpaceCheker.transform.localPosition = Position;
			FreeSpaceCheker.gameObject.SetActive(true);
			
			// Waits one physics step so the probe can register overlaps in the target lane before
			// InTrigger is read.
			yield return new WaitForFixedUpdate();
			
			if(!FreeSpaceCheker.InTrigger)
			{
				Vector3 pos = transform.localPosition;
				float newPosition = pos.x + Position.x;
				float delta = Position.x;
				float direct = Mathf.Sign(delta);
				if(BotMoveDirect == -1)
				{
					rotate.eulerAngles = new Vector3(0, 180-direct*10, direct*8);
				}else
				{
					rotate.eulerAngles = new Vector3(0, direct*10, -direct*8);
				}
				// The probe sits just ahead of the sideways motion, so the slide stops if
				// something enters it.
				FreeSpaceCheker.transform.localPosition = new Vector3(direct*0.5f, 0,0);
				// Each frame moves 5 times the fixed time step toward the target, until within 0.1
				// of it or until the probe is hit.
				while(Mathf.Abs(delta) >0.1f && !FreeSpaceCheker.InTrigger)
				{
					pos.x += direct*Time.fixedDeltaTime*5;
					transform.localPosition = pos;
					yield return new WaitForEndOfFrame();
					pos = transform.localPosition;
					delta = pos.x - newPosition;
				}
				thisBot.BotSpeed = PreviosSpeed;
			}
			// Whether or not the slide ran, the tilt is cleared and the probe is hidden and
			// recentred.
			if(BotMoveDirect == -1)
			{
				rotate.eulerAngles = new Vector3(0, 180, 0);
			}else
			{
				rotate.eulerAngles = new Vector3(0, 0, 0);
			}
			FreeSpaceCheker.gameObject.SetActive(false);
			MoveTowards = false;
			FreeSpaceCheker.transform.localPosition = Vector3.zero;
		}
	}

	IEnumerator BlinkPovorot(int povorotNumber)
	{
		Povorots[0].SetActive(false);
		Povorots[1].SetActive(false);
		for( int i = 0; i < 3; i++)
		{
			Povorots[povorotNumber].SetActive(true);
			yield return new WaitForSeconds(0.5f);
			Povorots[povorotNumber].SetActive(false);
			yield return new WaitForSeconds(0.3f);
		}
	}
	
	void Update ()
	{
		if(SoundStatus != SoundSettings.Sound)
		{
			SoundStatus = SoundSettings.Sound;
			Audio.mute = !SoundStatus;
		}
		transform.localRotation = Quaternion.Lerp(transform.localRotation,rotate,Time.deltaTime*3);
	}
	
	void OnTriggerEnter(Collider other)
	{
		switch(other.name)
		{
			case "CarForward":
				thisBot.BotSpeed = 0;
				break;
			case "Back":
				Bot tmpBot = other.transform.parent.parent.GetComponent<Bot>();
				if(tmpBot != null)
				{
					PreviosSpeed = thisBot.BotSpeed;
					// Follows at a quarter of the leading bot's speed, so 80 becomes 20. If the
					// grandparent has no Bot, the speed is kept and only the lane change is tried.
					thisBot.BotSpeed = tmpBot.BotSpeed/4;
                    StartCoroutine(ShowStop());
                }
                InCar();
				break;
			case "BotsGenerator":
				break;
			case "ChangeRoadMarker":
                // Fires only for a marker on the road piece the bot is currently parented to.
                if (transform.parent.parent == other.transform.parent)
				{
					Debug.LogError("BOT SOME ERROR");
					EventManager.Broadcast(GameEvent._Bot_OnDestroy,transform.parent.gameObject);
				}
				break;
			case "BotsDestroyed":
				EventManager.Broadcast(GameEvent._Bot_OnDestroy,transform.parent.gameObject);
				break;
		}
	}

    IEnumerator ShowStop()
    {
        Stops.SetActive(true);
        yield return new WaitForSeconds(2);
        Stops.SetActive(false);
    }
 }
