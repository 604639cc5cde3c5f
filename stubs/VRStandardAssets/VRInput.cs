// Replacement for Unity's VR sample scripts (VRStandardAssets.Utils): own code written from the game's calls.
using System;
using UnityEngine;

namespace VRStandardAssets.Utils
{
    public class VRInput : MonoBehaviour
    {
        public event Action OnClick;
        public event Action OnCancel;

        void Update()
        {
            if (Input.GetButtonDown("Fire1") && OnClick != null) OnClick();
            if (Input.GetButtonDown("Cancel") && OnCancel != null) OnCancel();
        }
    }
}
