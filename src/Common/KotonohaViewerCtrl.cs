/*
 * Each frame, places this UI element at the screen point of `transformTarget` as seen by
 * `Camera.main`. `ShowOrder` adds a balloon child showing a given text.
 */
using UnityEngine;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Common
{
    public class KotonohaViewerCtrl : MonoBehaviour
    {
        public Transform transformTarget = null;
        public GameObject prefabBalloon = null;

        private RectTransform myRect = null;

        private void Start()
        {
            myRect = GetComponent<RectTransform>();
        }

        private void Update()
        {
            myRect.position = RectTransformUtility.WorldToScreenPoint(Camera.main, transformTarget.position);
        }

        public void ShowOrder(string kotonohaName, bool isShowX = false)
        {
            GameObject balloon = GameObject.Instantiate(prefabBalloon, transform);
            balloon.GetComponent<OrderDisplayCtrl>().SetText(kotonohaName, true, isShowX);
            // The balloon is shrunk to 40% of its prefab scale.
            balloon.transform.localScale *= 0.4f;
        }
    }
}
