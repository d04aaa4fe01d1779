/*
 * Scrolls the RawImage texture left by 0.01 UV each frame and widens its tiling with the
 * RectTransform width, so a 400-wide line shows the texture 6 times.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.StageSelect {
    public class StageLineCtrl : MonoBehaviour
    {
        void Update()
        {
            Vector2 sizeDelta = ((RectTransform)transform).sizeDelta;
            float width = 6 * sizeDelta.x / 400;

            Rect rect = GetComponent<RawImage>().uvRect;
            rect.x -= 0.01f;
            rect.width = width;

            // Shifting back by one whole UV width keeps x bounded instead of drifting negative
            // forever.
            if (rect.x <= -1)
            {
                rect.x += 1;
            }

            GetComponent<RawImage>().uvRect = rect;
        }
    }
}
