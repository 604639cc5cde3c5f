/*
 * Spawns and recycles traffic. The generator rides along the road with its own CarMover at the
 * player's speed. It drops a bot at its own position when it has travelled far enough and fewer
 * than maxBots are alive. Bots come from a free list that BotPrefabs seeds and _Bot_OnDestroy
 * refills, and BotsList keys the live bots by name. PlayerCar must arrive through
 * _PlayerCarController before spawning starts, because FixedUpdate and GenerateBot read it.
 */
using UnityEngine; 
using System.Collections;
using System.Collections.Generic;

public class BotGenerator : MonoBehaviour 
{
    ControllerCar PlayerCar;
	CarMover Mover;
	Vector2 Direct;
	public Transform BotPrefab;
    public GameObject[] BotPrefabs;
	Dictionary<string,bool> BotsList = new Dictionary<string, bool>();
	bool isActive;
	DirectBuilder _DirectBuilder;
	float maxBots;
    List<GameObject> FreeBots = new List<GameObject>(); 
	
	void Awake()
	{
		// With the generator flag set, the mover skips pitching, so the generator never tilts.
		Mover = new CarMover(transform, 0, true);
		StartCoroutine("Init");
		StartCoroutine("StartGenereteBots");
		_DirectBuilder = new DirectBuilder();
		for(int i = 0; i<BotPrefabs.Length; i++)
		{
		    FreeBots.Add(BotPrefabs[i]);
		}
    }

	IEnumerator Init()
	{
		yield return new WaitForSeconds(0.2f);
		int count = 0;
		// Pushes the generator forward at speed 350 for 50 frames, each step sized by the fixed
		// time step, before maxBots is set.
		while(count < 50)
		{
			Mover.Move(Direct, 350f, 0f);
            yield return null;
            count++;
        }
		maxBots = 5;
	}

	void OnEnable()
	{
		EventManager.AddListener<ControllerCar>(GameEvent._PlayerCarController,ConnectToCarController);
		EventManager.AddListener<GameObject>(GameEvent._Bot_OnDestroy,OnBotDestoyed);
		EventManager.AddListener(GameEvent._Pause,Pause);
		EventManager.AddListener(GameEvent._UnPause,UnPause);
		EventManager.AddListener(GameEvent._CarCrashed,OnGameOver);
	}

	void OnDisable()
	{
		EventManager.RemoveListener<ControllerCar>(GameEvent._PlayerCarController,ConnectToCarController);
		EventManager.RemoveListener<GameObject>(GameEvent._Bot_OnDestroy,OnBotDestoyed);
		EventManager.RemoveListener(GameEvent._Pause,Pause);
		EventManager.RemoveListener(GameEvent._UnPause,UnPause);
		EventManager.RemoveListener(GameEvent._CarCrashed,OnGameOver);
	}

	void ConnectToCarController(ControllerCar _script)
	{
		PlayerCar = _script;
	}
	void OnBotDestoyed(GameObject objBot)
    {
        // An unknown name is tolerated; the object is still deactivated and returned to the free
        // list.
        if (BotsList.ContainsKey(objBot.name))
        {
            BotsList.Remove(objBot.name);
        }
        objBot.SetActive(false);
        FreeBots.Add(objBot);
    }
    /*Start*/
    IEnumerator StartGenereteBots()
	{
		yield return new WaitForSeconds(2);
		GenerateBot();
		isActive = true;
	}
	
	void Pause()
	{
		isActive = false;
	}
	
	void UnPause()
	{
		isActive = true;
	}
	
	void OnGameOver()
	{
		isActive = false;
	}
	/*Game*/
	void FixedUpdate()
	{
		if(!isActive){return;}
		// The limit grows by one per 1000 distance, starting from 4 and capped at 9: 3000 gives 7,
		// and 10000 gives 9.
		maxBots = (PlayerCar.CarDistance/1000f) + 4f;
		maxBots = Mathf.Clamp(maxBots,4,9);
		Mover.Move(Direct,PlayerCar.CarSpeed);
		if(BotsList.Count < maxBots)
		{
			// Spawns only after the generator has moved more than about 14.1 units (a squared
			// distance of 200) since the last spawn.
			if((transform.position - prev).sqrMagnitude >200)
			{
				GenerateBot();
			}
		}
	}

    Vector3 prev;

	void GenerateBot()
	{
        // Nothing spawns while the player is stopped, and prev is left unchanged.
        if (PlayerCar.CarSpeed == 0) {return;}
		Transform bot;
        if (FreeBots.Count == 0)
		{
			bot = Instantiate(BotPrefab);
			Debug.LogError(" Instantiate ");
		}
		else 
		{
            var index = Random.Range(0, FreeBots.Count);
            bot = FreeBots[index].transform;
			FreeBots.RemoveAt(index);
			bot.gameObject.SetActive(true);
		}	
		
		bot.name = "bot" + Random.Range(0,99999);
		BotsList[bot.name] = true;
		bot.SetParent(transform.parent); 
		bot.localPosition = transform.localPosition;
		Quaternion rotate = Quaternion.identity;
		Vector2 Direct2 = Direct;
        bool isReverse = false;
		if(GameSettings._TrafficType == TrafficType.TwoWay)
		{	
			// In two-way traffic, half the bots are reversed: their x direction is negated and
			// they are turned 180 degrees about y.
			isReverse = Random.value > 0.5f;		
			if(isReverse)
			{
				Direct2.x = -Direct2.x;
				rotate.eulerAngles += new Vector3(0,180,0);
			}
		}
		
		bot.localRotation = rotate;
		Bot tmpB  = bot.GetComponent<Bot>();
		tmpB.InitBot(Direct2, isReverse);
		prev = transform.position;
	}

    #region OnTrigger - Potok
    private void OnTriggerEnter(Collider other)
    {
        if (other.name == "RoadChecker")
        {
                // As in Bot, the trigger's tag sets the new direction and the generator moves
                // under the next road piece.
                Direct = _DirectBuilder.GetDirect(other.tag);
                transform.SetParent(other.transform.parent);
        }
    }
    #endregion
}
