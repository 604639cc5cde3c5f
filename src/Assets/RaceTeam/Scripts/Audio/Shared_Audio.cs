/*
 * Base behaviour for scene audio that keeps two SoundLib players on the same GameObject: one for
 * effects and one for music. A subclass first calls Init with the ambient clip id, then fills both
 * libraries, and may then call PlayAmbient. Each frame Update compares its cached flags with
 * SoundSettings and mutes or unmutes the matching library when a setting changes.
 */
using UnityEngine;
using SoundLibs;

/// <summary>
/// базовый класс для звуков и музыки сцены
/// </summary>
public class SharedAudio : MonoBehaviour {
    /// <summary>
    /// массив случайных звуков
    /// </summary>
    public AudioClip[] RandomClips;
    public Transform AudioListen;
    protected bool SoundStatus =true;
    protected bool MusicStatus = true;
    private bool AmbientPlayed;

    protected SoundLibs.SoundLib mySound;
    protected SoundLibs.SoundLib myMusic;
    private int AmbientID;

    #region base method

    /// <summary>
    /// Must run before the first Update, because Update uses mySound and myMusic; Race_Sound calls
    /// it from Start for this reason.
    /// </summary>
    protected void Init(int AmbientId)
    {
        AmbientID = AmbientId;
        mySound = new SoundLib(gameObject, SoundSettings.Sound);
        myMusic = new SoundLib(gameObject, SoundSettings.Music);
        SoundStatus = SoundSettings.Sound;
        MusicStatus = SoundSettings.Music;
    }

    protected void PlayAmbient()
    {
        myMusic.Play(AmbientID, true, 1f);
        AmbientPlayed = true;
    }
   
    // Update is called once per frame
    void Update()
    {    
        if (SoundStatus != SoundSettings.Sound)
        {
            SoundStatus = SoundSettings.Sound;
            mySound.PauseStatus(!SoundStatus);
        }

        if (MusicStatus != SoundSettings.Music)
        {
            MusicStatus = SoundSettings.Music;
            myMusic.PauseStatus(!MusicStatus);
            // When music is switched back on, the ambient loop is started if it never played, or
            // replayed from the beginning if it did.
            if (MusicStatus)
            {
                if (!AmbientPlayed)
                    PlayAmbient();
                else
                    myMusic.RestartSound(AmbientID);
            }
        }
    }

    #endregion

    /// <summary>
    /// рандомное воспроизведение атмосферных звуков
    /// </summary>
    protected void RandomClip()
    {
        // Integer Random.Range excludes its upper bound, so id is already in 0..Length-1.
        int id = Mathf.Clamp(Random.Range(0,RandomClips.Length),0,RandomClips.Length-1);
	    float length = mySound.PlaySoundClip(RandomClips[id]);
        // Reschedules itself after the clip ends plus 3 to 9 whole seconds; if sound is paused,
        // PlaySoundClip returns 0 and only the 3 to 9 second wait applies.
        Invoke("RandomClip", length + Random.Range(3, 10));
    }
}
