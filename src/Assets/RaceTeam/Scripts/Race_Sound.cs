/*
 * Scene audio singleton. Awake publishes the instance. Start calls Init and registers the
 * inspector lists of type and clip pairs into the sound and music libraries, keyed by enum value.
 * It then starts the ambient music if music is enabled.
 */
using UnityEngine;
using SoundLibs;

public class Race_Sound : SharedAudio {

    [SerializeField]
    public SoundClip[] SoundClips;

    [SerializeField]
    public SoundClip[] MusicClips;

    public static Race_Sound Inst { get; private set; }

    void Awake()
    {
        Inst = this;
    }

    [System.Serializable]
    public class SoundClip
    {
        public SoundClipType ClipType;

        public AudioClip ClipName;
    }

    public enum SoundClipType
    {
        _Click,
        _Ambient,
        _TouchCar,
        _CrashCar
    }

    void Start()
    {
        Init((int)SoundClipType._Ambient);

        for (int i = 0; i < SoundClips.Length; i++)
        { mySound.AddClip((int)SoundClips[i].ClipType, SoundClips[i].ClipName); }

        for (int i = 0; i < MusicClips.Length; i++)
        { myMusic.AddClip((int)MusicClips[i].ClipType, MusicClips[i].ClipName); }

        if (SoundSettings.Music)
            PlayAmbient();
    }

    public void PlaySound(SoundClipType Type, float volume = 1)
    {
        // mySound stays null until Start runs, so calls made before that are ignored.
        if (mySound!=null)
            mySound.Play((int)Type, false, volume);
    }
}
