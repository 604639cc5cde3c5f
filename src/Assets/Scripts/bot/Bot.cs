/*
 * Drives one traffic car. InitBot gives it a direction, a random speed and a CarMover, and
 * FixedUpdate moves it while it is active. Road checker triggers replace the direction and
 * reparent the car onto the next road piece. A collision plays a short fly-off animation, and one
 * second later _Bot_OnDestroy hands the car back to the generator; OnEnable resets the visuals for
 * reuse. Pause and unpause events stop and resume movement, and the crash event pauses it after
 * four seconds.
 */
using UnityEngine;
using System.Collections;

public class Bot : MonoBehaviour
{
	public float BotSpeed = 25;
	public bool isReverse;
	Vector2 Direct;	
	Transform bot;	
	CarMover Mover;
	bool isActive;
	public GameObject VisualPart;
	DirectBuilder _DirectBuilder;
	bool Crashed;
	bool BackAnimation;
	bool LeftSideAnimation;
	bool RightSideAnimation;
	
    bool GameOver;

    void Start()
    {
        Application.targetFrameRate = 60;
        bot = transform;
    }

    public void Crash()
    {
        isActive = false;
        Crashed = true;
    }

    void OnEnable()
    {
        EventManager.AddListener(GameEvent._Pause, Pause);
        EventManager.AddListener(GameEvent._UnPause, UnPause);
        EventManager.AddListener(GameEvent._CarCrashed, OnGameOver);
        Crashed = false;

        VisualPart.SetActive(true);
        VisualPart.transform.localEulerAngles = Vector3.zero;
        transform.localEulerAngles = Vector3.zero;
        BackAnimation = false;
        RightSideAnimation = false;
        LeftSideAnimation = false;
    }

    void OnDisable()
    {
        isActive = false;
        EventManager.RemoveListener(GameEvent._Pause, Pause);
        EventManager.RemoveListener(GameEvent._UnPause, UnPause);
        EventManager.RemoveListener(GameEvent._CarCrashed, OnGameOver);
    }

    void OnGameOver()
    {
        Invoke("Pause", 4);
    }

    public void InitBot(Vector2 _Direct, bool _isReverse = false)
    {
        bot = transform;
        // The mover's base height is fixed at 0.6 rather than taken from the current y.
        Mover = new CarMover(bot, 0.6f, false, _isReverse);
        Direct = _Direct;

        // Integer overload, so speeds range from 50 to 89.
        BotSpeed = Random.Range(50, 90);
        isReverse = _isReverse;
        isActive = true;
        _DirectBuilder = new DirectBuilder();


        Vector3 p = bot.localPosition;
        p.y = 0;
        bot.localPosition = p;
    }	//OnStart
    /*ANIMATION OFF*/
    public void BotCollided(CarSide side)
    {
        // HideBot clears all three flags before its first yield, and that yield happens inside
        // this call, so the flags set below survive.
        StartCoroutine("HideBot");
        if (side == CarSide.Back || side == CarSide.Forward)
        {
            BackAnimation = true; RightSideAnimation = false; LeftSideAnimation = false;
        }
        else if (side == CarSide.Left) { LeftSideAnimation = true; BackAnimation = false; RightSideAnimation = false; }
        else if (side == CarSide.Right) { RightSideAnimation = true; BackAnimation = false; LeftSideAnimation = false; }
        isActive = false;
    }
    IEnumerator HideBot()
    {
        BackAnimation = false; RightSideAnimation = false; LeftSideAnimation = false;
        yield return new WaitForSeconds(1);
        // One second after the collision, the bot is handed back through this event.
        EventManager.Broadcast(GameEvent._Bot_OnDestroy, gameObject);
    }
    /*ANIMATION ON*/
    void Pause()
    {
        isActive = false;
    }

    void UnPause()
    {
        isActive = true;
    }

    void LateUpdate()
    {

        // Side hits drift the car sideways, backward and up while rolling its visual part. Front
        // or back hits lift the whole car and pitch it over.
        if (LeftSideAnimation)
        {
            transform.localPosition += new Vector3(-Time.deltaTime * 10, Time.deltaTime * 15, -Time.deltaTime * 10);
            VisualPart.transform.Rotate(new Vector3(0, 0, Time.deltaTime * 200), Space.World);
        }
        if (RightSideAnimation)
        {
            transform.localPosition += new Vector3(Time.deltaTime * 10, Time.deltaTime * 15, -Time.deltaTime * 10);
            VisualPart.transform.Rotate(new Vector3(0, 0, -Time.deltaTime * 200), Space.World);
        }
        if (BackAnimation)
        {
            transform.localPosition += new Vector3(0, Time.deltaTime * 15, 0);
            transform.Rotate(new Vector3(-Time.deltaTime * 400, 0, 0), Space.World);
        }
    }
    void FixedUpdate()
    {
        if (isActive)
        {
            if (GameOver)
            {
                BotSpeed -= Time.fixedDeltaTime * 10;
                if (BotSpeed <= 0) { BotSpeed = 0; isActive = false; }
            }
            Mover.Move(Direct, BotSpeed);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!isReverse)
        {
            // Forward bots react only to RoadChecker triggers and reversed bots only to
            // RoadCheckerReverse, so each follows its own checker set.
            if (other.name == "RoadChecker")
            {
                Direct = _DirectBuilder.GetDirect(other.tag);
                // After reparenting, the mover's local coordinates refer to the new road piece.
                bot.SetParent(other.transform.parent);
            }
        }
        else
        {
            if (other.name == "RoadCheckerReverse")
            {
                Direct = _DirectBuilder.GetDirect(other.tag);
                bot.SetParent(other.transform.parent);
            }
        }
    }
}//end
