/*
 * Shows the saved high score and gates the race button by the active car: at or above that car's
 * unlock score the button collider is enabled with sprite 0, otherwise it is disabled with sprite
 * 1 and a message naming the score.
 */
using UnityEngine;
using UnityEngine.UI;

public class HangarScoreSystem : MonoBehaviour
{
	public Text labelScore;
	public Image RaceButton;
	public Sprite[] RaceButtonSprites;
	public BoxCollider Collider;
	public Text Description;
	int UserScore;
	/// <summary>
	/// Indexed by car index; {0} receives that car's unlock score.
	/// </summary>
	string[] LockText = new string[]{string.Empty, "Collect {0} score to :\n-unlock car \n-unlock new map","Collect {0} score to :\n-unlock car \n-unlock new drive mode"};
	
	void Start ()
	{
		Init();
	}


	void Init()
	{
		UserScore = PlayerPrefs.GetInt("RHiScore");
		labelScore.text = "Score: "+UserScore.ToString();
	}

	public void OnCarChange()
	{
		Init();
		if(PlayerData.UnlockScore[PlayerData.ActiveCar] <= UserScore)
		{
			UnLock();
		}else
		{
			Lock();
		}
	}

	void Lock()
	{
		Collider.enabled = false;
		RaceButton.sprite = RaceButtonSprites[1];
		Description.text = string.Format(LockText[PlayerData.ActiveCar],PlayerData.UnlockScore[PlayerData.ActiveCar]);
	}

	void UnLock()
	{
		Collider.enabled = true;
		RaceButton.sprite = RaceButtonSprites[0];
		Description.text = string.Empty;
	}

}
