// Replacement for Unity's VR sample scripts (VRStandardAssets.Utils): own code written from the game's calls.
using System;
using UnityEngine;

namespace VRStandardAssets.Utils
{
    // fills over m_SelectionDuration after HandleDown while shown; OnSelectionComplete fires once when full
    public class SelectionRadial : MonoBehaviour
    {
        public event Action OnSelectionComplete;
        public float m_SelectionDuration = 2f;
        bool shown, filling;
        float timer;

        public void Show() { shown = true; }
        public void Hide() { shown = filling = false; timer = 0; }
        public void HandleDown() { if (shown) { filling = true; timer = 0; } }
        public void HandleUp() { filling = false; timer = 0; }

        void Update()
        {
            if (!filling) return;
            timer += Time.deltaTime;
            if (timer < m_SelectionDuration) return;
            filling = false;
            if (OnSelectionComplete != null) OnSelectionComplete();
        }
    }
}
