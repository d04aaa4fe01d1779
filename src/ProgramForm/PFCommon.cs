/*
 * Shares one program-editor scene's key objects through static fields, copied in Awake from
 * inspector-set instance fields, so drag handlers such as KotonohaCtrl can reach them. This Awake
 * must run before any other component reads those statics. It also provides static helpers to
 * scroll a view to a height, reorder step items by height, and test whether the pointer is over a
 * tagged area.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

namespace TELRIRIX.ProgLink.ProgramForm
{
    public class PFCommon : MonoBehaviour
    {
        public static GameObject ProgramForm;           //ProgramFormRootPanel

        public GameObject _programForm;

        public static BagCtrl BagCtrl; //かぎあな

        public BagCtrl _bagCtrl;

        public static ScrollRect AssembleScrollView_ScrollRect;

        public ScrollRect _assembleScrollView_ScrollRect;

        public static AssembleRootCtrl AssembleRootCtrl; //プログラム実行部

        public AssembleRootCtrl _assembleRootCtrl;

        public static RectTransform AssembleContent_RectTransform;

        public RectTransform _assembleContent_RectTransform;

        private void Awake()
        {
            ProgramForm = _programForm;
            BagCtrl = _bagCtrl;
            AssembleScrollView_ScrollRect = _assembleScrollView_ScrollRect;
            AssembleRootCtrl = _assembleRootCtrl;
            AssembleContent_RectTransform = _assembleContent_RectTransform;
        }

        /// <summary>
        /// y is taken as a distance down from the content top, and the view is scrolled so that
        /// this height meets the view's bottom edge. For example, with view 400, content 1000 and y
        /// 700: calcY is 0.3, scrollable is 0.6 and the result is 0.5, which shows 300 to 700.
        /// Nothing happens when the content fits in the view.
        /// </summary>
        public static void ScrollToFrameBottom(ScrollRect scrollRect, float y)
        {
            Canvas.ForceUpdateCanvases();

            RectTransform viewTrans = scrollRect.transform as RectTransform;
            float viewHeight = viewTrans.rect.height;
            float contentHeight = scrollRect.content.sizeDelta.y;

            if (contentHeight <= viewHeight)
            {
                return;
            }

            float calcY = (y - viewHeight) / contentHeight;
            float scrollableHeight = 1 - (viewHeight / contentHeight);
            float resultY = 1 - (calcY / scrollableHeight);
            scrollRect.verticalNormalizedPosition = Mathf.Clamp(resultY, 0, 1);
        }



        /// <summary>
        /// Children from startIndex on are re-ordered top to bottom by world y, and each is moved
        /// to the end in turn, so children before startIndex keep their place ahead of them. The
        /// comparer truncates the height difference to int, so items less than one unit apart count
        /// as equal. Transforms tagged ProgramForm are left unsorted.
        /// </summary>
        public static void SortStepItem(Transform trans, int startIndex = 0)
        {
            if (trans.CompareTag("ProgramForm"))
            {
                return;
            }

            List<Transform> objs = new List<Transform>();

            for (int i = startIndex; i < trans.childCount; i++)
            {
                objs.Add(trans.GetChild(i));
            }

            objs.Sort(delegate (Transform obj1, Transform obj2) {
                return (int)(obj2.transform.position.y - obj1.transform.position.y);
            });

            foreach (Transform item in objs)
            {
                item.SetAsLastSibling();//Siblingの順番変更

                if (objs.Count == 1)
                {
                    Image image = item.GetComponent<Image>();

                    //有効状態をオフオンすることで反映処理がおこる
                    if (image != null)
                    {
                        image.enabled = false;
                        image.enabled = true;
                    }
                    else
                    {
                        item.gameObject.SetActive(false);
                        item.gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Runs a full UI raycast and returns true if any hit, not only the top one, carries the
        /// tag.
        /// </summary>
        public static bool IsAreaWithTag(PointerEventData eventData, string tagName)
        {
            List<RaycastResult> results = new List<RaycastResult>();

            EventSystem.current.RaycastAll(eventData, results);

            foreach (RaycastResult target in results)
            {
                if (target.gameObject.CompareTag(tagName))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
