using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Эенум стороны машины, в которой расположен коллайдер
/// </summary>
public enum CarSide
{
	Forward,
	Left,
	Right,
	Back,
	BonusChecker,
	RoadPartChanger
}

/// <summary>
/// Детектор столкновений для бота
/// Задается коллизия на передней задней левай правой части машины
/// </summary>
public class Car_CollisionDetector : MonoBehaviour
{
	public CarSide Side = CarSide.Forward; // Сторона машины
	public bool InTrigger; // Triger стороны машины
	public ControllerCar Car;
	private int BotColliderLayer; // Колиайдер Бота
	private List<string> CollidedBots = new List<string>(); // Столкнешвиеся боты
	private DirectBuilder _DirectBuilder;
	private Transform previosRoadPart;

	private void Awake()
	{
		BotColliderLayer = LayerMask.NameToLayer("BotColliders");
		_DirectBuilder = new DirectBuilder();
	}
	/// <summary>
	/// Слшает столкновений боковых колайдеров
	/// </summary>
	/// <param name="other"></param>
	void OnTriggerEnter(Collider other)
	{
		// Only the forward collider moves the road on. The part passed before is tagged free and
		// hidden so RoadGenerator can pick it again.
		if (other.name == "ChangeRoadMarker" && Side == CarSide.Forward)
		{
			if (previosRoadPart != null)
			{
				previosRoadPart.transform.parent.tag = "free";
				previosRoadPart.transform.parent.gameObject.SetActive(false);
			}
			previosRoadPart = other.transform;
			EventManager.Broadcast(GameEvent._CreateNextRoadPart);
		}
		if (other.name == "BonusChecker")
		{
			other.gameObject.SetActive(false);
			EventManager.Broadcast<Vector3>(GameEvent._Bot_BonusChecked, transform.position);
		}

		if (other.gameObject.layer == BotColliderLayer)
		{
			// The bot's grandparent name is the key that stops the same bot from being counted
			// twice.
			string botName = other.transform.parent.parent.name; // Имя колайдера
			if (Side == CarSide.Forward || Side == CarSide.Left || Side == CarSide.Right || Side == CarSide.Back)
				if (CollidedBots.Count == 0 || !CollidedBots.Contains(botName))
				{
					Car.CarTouchWithBot(Side);
					CollidedBots.Add(botName);

					Bot bot = other.transform.parent.parent.GetComponent<Bot>();
					if (bot != null)
						bot.BotCollided(Side);
					// Each bot hits this side once until the list clears. Every new hit restarts
					// the 3 second timer, so the list clears 3 s after the last hit.
					CancelInvoke("ClearCollidedBots");
					Invoke("ClearCollidedBots", 3f);

				}
		}
		if (other.name == "RoadChecker" && Side == CarSide.RoadPartChanger)
		{
			// An unknown tag gives Vector2.zero, the same as Forward.
			Car.Direct = _DirectBuilder.GetDirect(other.tag);
			// The car is parented to the road part it enters, so it moves with that part.
			Car.transform.SetParent(other.transform.parent);
		}
	}
	/// <summary>
	/// Слушает процес столкновения
	/// </summary>
	/// <param name="other"></param>
	void OnTriggerStay(Collider other)
	{
		// ControllerCar sets this flag back to false at the end of each FixedUpdate, so it only
		// holds while the overlap lasts.
		if (other.gameObject.layer == BotColliderLayer)
			InTrigger = true;

	}
	void ClearCollidedBots()
	{
		CollidedBots.Clear();
	}

}
