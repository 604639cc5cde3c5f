// Replacement for Unity's VR sample scripts (VRStandardAssets.Utils): own code written from the game's calls.
using UnityEngine;

namespace VRStandardAssets.Utils
{
    // casts the gaze ray from m_Camera each frame; Out() on the item left, Over() on the item entered
    public class VREyeRaycaster : MonoBehaviour
    {
        public Transform m_Camera;
        public float m_RayLength = 500f;
        VRInteractiveItem current;

        void Update()
        {
            VRInteractiveItem item = null;
            RaycastHit hit;
            if (m_Camera != null && Physics.Raycast(m_Camera.position, m_Camera.forward, out hit, m_RayLength))
                item = hit.collider.GetComponent<VRInteractiveItem>();
            if (item == current) return;
            if (current != null) current.Out();
            current = item;
            if (current != null) current.Over();
        }
    }
}
