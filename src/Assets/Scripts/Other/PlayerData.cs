using UnityEngine;

/// <summary>
/// Данные игрока: выбранная машина и очки, открывающие машины
/// </summary>
public static class PlayerData
{
	public static int[] UnlockScore = new int[] { 0, 1000, 3000 }; // Рекорд, открывающий каждую машину
	public static Transform PlayerCar; // Машина игрока в гонке

	static int CarsCount = UnlockScore.Length;
	static int activeCar;

	/// <summary>
	/// Выбранная машина, по кругу в пределах числа машин
	/// </summary>
	public static int ActiveCar
	{
		get { return activeCar; }
		set { activeCar = (value % CarsCount + CarsCount) % CarsCount; }
	}

	public static void Init(int carsCount)
	{
		CarsCount = carsCount;
		ActiveCar = activeCar;
	}
}
