/*
 * Lets up to five clips play at once from one GameObject, using a fixed pool of AudioSources that
 * are created on demand. Clips are registered by integer id and played by id or directly. A Pause
 * flag set from the constructor or PauseStatus mutes existing sources and blocks new plays.
 */
using UnityEngine;
using System.Collections.Generic;
namespace SoundLibs
{
    /// <summary>
    /// класс для проигрывания нескольких звуков на одном Source
    /// </summary>
    public class SoundLib
    {
        /// <summary>
        /// словарь тип-имя
        /// </summary>
        Dictionary<int, AudioClip> ClipsList = new Dictionary<int, AudioClip>();
        /// <summary>
        /// массив доступных Source
        /// </summary>
        AudioSource[] Asources = new AudioSource[5];
        /// <summary>
        /// GameObject для которого создаётся бибилитека звуков
        /// </summary>
        GameObject Point;

        /// <summary>
        /// True means muted; the constructor stores the inverse of its enabled Status argument.
        /// </summary>
        bool Pause;

        public SoundLib(GameObject SourcePoint, bool Status)
        {
            Pause = !Status;
            Point = SourcePoint;   
        }

        public void AddClip(int id, AudioClip name)
        {
            // The indexer overwrites an earlier clip with the same id instead of throwing.
            ClipsList[id] = name;
        }

        /// <summary>
        /// Returns the clip length in seconds so callers can schedule the next clip; returns 0 when
        /// paused, when the clip is null, or when all five sources are busy, in which case nothing
        /// plays.
        /// </summary>
        public float PlaySoundClip(AudioClip Clip, bool loop = false, float volume = 1f)
        {
            if (!Pause)
            {
            float length = 0;
                // Takes the first empty slot (creating an AudioSource there) or the first source
                // that is not playing, whichever comes first in slot order.
                for (int i = 0; i < Asources.Length; i++)
                {
                    if (Asources[i]==null)
                    {
                        Asources[i] = Point.AddComponent<AudioSource>();
                        Asources[i].clip = Clip;
                        Asources[i].loop = loop;
                        Asources[i].volume = volume;

                        // A null clip still claims the slot, but nothing is played.
                        if (Asources[i].clip != null)
                            Asources[i].Play();
                        length = Clip != null ? Clip.length : 0;
                        break;
                    }
                    else
                    {
                        if(!Asources[i].isPlaying)
                        {
                    	    Asources[i].clip = Clip;
		                    Asources[i].loop = loop;
                    	    Asources[i].volume = volume;
                            if (Asources[i].clip != null)
		                        Asources[i].Play();
		                    length = Clip != null ? Clip.length : 0;
		 		            break;
                        }
                    }
                }
                return length;
            }
            return 0;
        }

        public void PauseStatus(bool Status)
        {
            // Mutes instead of stopping, so looping sources keep running silently and become
            // audible again when unmuted.
            Pause = Status;
            for (int i = 0; i < Asources.Length; i++)
            {
                if (Asources[i] != null) Asources[i].mute = Status;
            }
        }

        public void RestartSound(int Type)
        {
            // Matches sources by clip reference; an unregistered Type yields null, which matches
            // any source whose clip is null.
            if (!Pause)
            for (int i =0;i<Asources.Length;i++)
            {
                if (Asources[i] != null)
                    if (Asources[i].clip == GetClip(Type))
                    {
                        Asources[i].Stop();
                        Asources[i].Play();
                    }
            }
        }

        public float Play(int Type, bool loop = false, float volume = 1f)
        {
            if (!Pause)
                return PlaySoundClip(GetClip(Type), loop, volume);
            else return 0;
        }

        AudioClip GetClip(int Type)
        {
            if (ClipsList.ContainsKey(Type))
                return ClipsList[Type];
            else
                return null;
        }
    }
}
