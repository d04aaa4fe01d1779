/*
 * Extends ScrollRect so that two or more touches zoom the content instead of scrolling it. The
 * mouse wheel also zooms it when the topmost UI hit is tagged ViewportProgramArea. Both paths
 * change content.localScale uniformly and clamp it between 0.4 and 1. Single-pointer drags fall
 * through to normal scrolling.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

namespace TELRIRIX.ProgLink.Common
{
    public class ScrollRectPinch : ScrollRect
    {
        /// <summary>
        /// Distance between the first two touches at the last drag step. OnBeginDrag seeds it and
        /// OnDrag updates it, so each step applies only the change since the previous step.
        /// </summary>
        float pre_point2Dist = 0f;

        public override void OnBeginDrag(PointerEventData eventData)
        {
            if (2 <= Input.touchCount)
            {
                Touch touch0 = Input.GetTouch(0);
                Touch touch1 = Input.GetTouch(1);

                pre_point2Dist = Vector2.Distance(touch0.position, touch1.position);
            }
            else
            {
                base.OnBeginDrag(eventData);
            }
        }

        /// <summary>
        /// スクロールとピンチズーム
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnDrag(PointerEventData eventData)
        {
            if (2 <= Input.touchCount)
            {
                Touch touch0 = Input.GetTouch(0);
                Touch touch1 = Input.GetTouch(1);

                if (touch0.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Moved)
                {
                    float point2Dist = Vector2.Distance(touch0.position, touch1.position);
                    // Example: fingers moving from 300 to 400 pixels apart add 0.1 to every axis
                    // of the scale, and the clamp below still applies.
                    float v = (point2Dist - pre_point2Dist) / 1000f;
                    content.localScale += Vector3.one * v;
                    // The clamp tests only x, then sets all three axes to the limit.
                    if (content.localScale.x < 0.4f)
                    {
                        content.localScale = Vector3.one * 0.4f;
                    }
                    if (1f < content.localScale.x)
                    {
                        content.localScale = Vector3.one * 1f;
                    }
                    pre_point2Dist = point2Dist;
                }
            }
            else
            {
                base.OnDrag(eventData);
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
        }

        void Update()
        {
            ZoomOnMouseWheel();
        }

        void ZoomOnMouseWheel()
        {
            float delta = Input.mouseScrollDelta.y;
            if (delta != 0)
            {
                List<RaycastResult> result = new List<RaycastResult>();
                PointerEventData pointer = new PointerEventData(EventSystem.current);
                pointer.position = Input.mousePosition;
                EventSystem.current.RaycastAll(pointer, result);
                // RaycastAll sorts hits by depth, so result[0] is the topmost. Zoom is skipped
                // when another UI element lies above the viewport.
                if (result.Count != 0)
                {
                    if (result[0].gameObject.CompareTag("ViewportProgramArea"))
                    {
                        // A wheel delta of 1 changes the scale by 0.1, so going from 0.4 to 1
                        // takes six such steps.
                        content.localScale += Vector3.one * (delta / 10f);
                        if (content.localScale.x < 0.4f)
                        {
                            content.localScale = Vector3.one * 0.4f;
                        }
                        if (1f < content.localScale.x)
                        {
                            content.localScale = Vector3.one * 1f;
                        }
                    }
                }
            }
        }
    }
}
