/*
 * Keeps the hangar music and sound buttons matched to the global SoundSettings flags: Init paints
 * both buttons, and while enabled the component handles button actions by flipping the matching
 * flag and repainting that button.
 */
using UnityEngine;
using UnityEngine.UI;


public class HangarSoundControll : MonoBehaviour {

	public Sprite[] MusicSprites;
	public Sprite[] SoundSprites;
	public Image MusicButton;
	public Image SoundButton;
	
	void Start () {
		Init();
	}

	public void Init()
	{
		SetButtonStatus(MusicButton,SoundSettings.Music,MusicSprites);
		SetButtonStatus(SoundButton,SoundSettings.Sound,SoundSprites);
	}
	#region Button
	void OnEnable()
	{
		ButtonAction.OnButtonActivate += OnButtonAction;
	}

	void OnDisable()
	{
		ButtonAction.OnButtonActivate -= OnButtonAction;
	}
	void OnButtonAction(ButtonActionType BType)
	{
		switch(BType)
		{
			case ButtonActionType._SOUND_SWITCH:
				SoundSettings.Sound = !SoundSettings.Sound;
				SetButtonStatus(SoundButton,SoundSettings.Sound,SoundSprites);
				break;
			case ButtonActionType._MUSIC_SWITCH:
				SoundSettings.Music = !SoundSettings.Music;
				SetButtonStatus(MusicButton, SoundSettings.Music,MusicSprites);
				break;
			
		}
	}
	#endregion

	/// <summary>
	/// Sprite 0 marks the on state and sprite 1 the off state, so each array needs two entries.
	/// </summary>
	void SetButtonStatus (Image but,bool Status,Sprite[] sprites) //0 - active; 1-not active
	{
		if(Status)
		{but.sprite = sprites[0];}
		else
		{	but.sprite = sprites[1];    }
	}

    void Update()
    {
    }
}
