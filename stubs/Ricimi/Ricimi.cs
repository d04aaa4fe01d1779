// Stand-in for the Ricimi UI kit's animated button and popup, written from the project's calls.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Ricimi
{
    public class AnimatedButton : UIBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>
    /// Close plays the popup's "Close" animation and leaves the object in place: the canvases
    /// that own a popup hide themselves after it and are shown again with SetActive(true).
    /// </summary>
    public class Popup : MonoBehaviour
    {
        public void Close()
        {
            Animator animator = GetComponent<Animator>();
            if (animator != null) animator.SetTrigger("Close");
        }
    }
}
