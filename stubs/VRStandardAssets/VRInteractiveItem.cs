// Replacement for Unity's VR sample scripts (VRStandardAssets.Utils): own code written from the game's calls.
using System;
using UnityEngine;

namespace VRStandardAssets.Utils
{
    public class VRInteractiveItem : MonoBehaviour
    {
        public event Action OnOver;
        public event Action OnOut;

        public void Over() { if (OnOver != null) OnOver(); }
        public void Out() { if (OnOut != null) OnOut(); }
    }
}
