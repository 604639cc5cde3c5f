/*
 * Fades a full-screen overlay in or out when the _HUD_Fade event is raised, then runs an optional
 * callback once the tween ends; the listener exists only while this component is enabled.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class SceneFader : MonoBehaviour
{
    public GameObject objScreenSaver;
    public CanvasGroup ScreenSaver;

    private void OnEnable()
    {
        EventManager.AddListener<int, float, UnityAction>(GameEvent._HUD_Fade, Fade);
    }

    private void OnDisable()
    {
        EventManager.RemoveListener<int, float, UnityAction>(GameEvent._HUD_Fade, Fade);
    }

    private void Fade(int direct, float duration, UnityAction _OnComplete)
    {
        // Only 0 fades out; any other value, such as 1 or -1, fades in.
        if (direct == 0)
        {
            FadeOut(duration, _OnComplete);
        }
        else
        {
            FadeIn(duration, _OnComplete);
        }
    }

    void FadeIn(float duration, UnityAction _OnComplete)
    {
        // Starting from zero alpha makes the fade always run from fully transparent, whatever
        // opacity was left before.
        ScreenSaver.alpha = 0;
        objScreenSaver.SetActive(true);
        ScreenSaver.DOFade(1, duration).
            OnComplete(() =>
            {
                if (_OnComplete != null)
                {
                    _OnComplete();
                }
            });
    }
    void FadeOut(float duration, UnityAction _OnComplete)
    {
        objScreenSaver.SetActive(true);
        ScreenSaver.alpha = 1;       
        ScreenSaver.DOFade(0, duration).
            OnComplete(() =>
            {
                if (_OnComplete != null)
                {
                    _OnComplete();
                }
                // Hidden after the callback, so the transparent overlay stops covering the screen.
                objScreenSaver.SetActive(false);
            });
    }
}
