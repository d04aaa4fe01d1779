/*
 * Toggles a play/pause button between its two icons and fires onPlay or onPause. Pausing also
 * instantiates a pause canvas. While that canvas exists, Update checks each click for a hit on an
 * object named PlayPauseButton or StopButton. On such a hit it destroys the canvas and sends a
 * pointer-down event to this object or to objStopButton.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace TELRIRIX.ProgLink.Common
{
    public class PlayPauseButtonCtrl : MonoBehaviour
    {
        public GameObject objIconPlay;
        public GameObject objIconPause;
        public GameObject prefabPauseCanvas;

        public GameObject objStopButton;

        public UnityEvent onPlay;
        public UnityEvent onPause;

        /// <summary>
        /// Non-null only from a pause until a matching click. Update uses this field as its paused
        /// flag.
        /// </summary>
        GameObject objPauseCanvas;

        void Start()
        {
            Init();
        }

        void Update()
        {
            // RaycastAll returns every UI hit under the cursor, not only the topmost one. This
            // lets the buttons be found even where the pause canvas covers them.
            if (Input.GetMouseButtonDown(0) && objPauseCanvas != null)
            {
                PointerEventData pointer = new PointerEventData(EventSystem.current);
                List<RaycastResult> result = new List<RaycastResult>();
                pointer.position = Input.mousePosition;
                EventSystem.current.RaycastAll(pointer, result);

                foreach (RaycastResult ray in result)
                {
                    if (ray.gameObject.name == "PlayPauseButton")
                    {
                        Destroy(objPauseCanvas);
                        objPauseCanvas = null;
                        ExecuteEvents.Execute(gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
                    }
                    else if (ray.gameObject.name == "StopButton")
                    {
                        Destroy(objPauseCanvas);
                        objPauseCanvas = null;
                        ExecuteEvents.Execute(objStopButton, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
                    }
                }
            }
        }

        public void Init()
        {
            // Only drops the reference. Any canvas that already exists is not destroyed here.
            objPauseCanvas = null;
            SetActiveIconPlay();
        }

        public void OnPlayPauseButton()
        {
            // A visible play icon means playback is stopped, so this press starts playback and
            // shows the pause icon.
            if (objIconPlay.activeSelf)
            {
                SetActiveIconPause();
                onPlay.Invoke();
            }
            else
            {
                SetActiveIconPlay();
                onPause.Invoke();
                // From here until a matching click destroys it, Update forwards clicks on the
                // play/pause and stop buttons.
                objPauseCanvas = Instantiate(prefabPauseCanvas);
            }
        }

        void SetActiveIconPlay()
        {
            objIconPlay.SetActive(true);
            objIconPause.SetActive(false);
        }

        void SetActiveIconPause()
        {
            objIconPlay.SetActive(false);
            objIconPause.SetActive(true);
        }
    }
}
