/*
 * Static store for the sound and music on/off flags, saved in PlayerPrefs as 1 or 0 under RSound
 * and RMusic. The static constructor loads them on first access; a missing key is set to true
 * through the property, which also writes the key. Each setter saves at once.
 */
using UnityEngine;

public static class SoundSettings {

    static  SoundSettings()
    {
        if (PlayerPrefs.HasKey("RSound"))
            _sound = PlayerPrefs.GetInt("RSound") == 1 ? true : false;
        else Sound = true;

        if (PlayerPrefs.HasKey("RMusic"))
            _music = PlayerPrefs.GetInt("RMusic") == 1 ? true : false;
        else Music = true;
    }

    static bool _sound;
    static bool _music;
    public static bool Sound { get { return _sound; } set { _sound = value; PlayerPrefs.SetInt("RSound", _sound ? 1 : 0); } }
    public static bool Music { get { return _music; } set { _music = value; PlayerPrefs.SetInt("RMusic", _music ? 1 : 0); } }

}
