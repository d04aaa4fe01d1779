/*
 * Lets the user drag a function frame, whose FunctionFrameCtrl sits on the same GameObject, and
 * delete it by dropping it on the delete area. During a drag a hover copy follows the pointer and
 * the original turns translucent. Unlike condition frames, it never moves into another container:
 * off the delete area it returns to the parent it started in.
 */
using TELRIRIX.ProgLink.ProgramForm;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.ProgramForm
{
    /**
     * <summary>関数コールに乗せる関数削除枠制御</summary>
     */
    public class FrameDelete : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler
    {
        public Image image;
        [SerializeField] private TextMeshProUGUI tmpLabel;

        public Transform stepItemRoom;
        /// <summary>
        /// Hover clone, created in OnBeginDrag and destroyed in OnEndDrag.
        /// </summary>
        private GameObject objHover;

        /// <summary>
        /// Set only on the hover clone, pointing back at the frame being dragged.
        /// </summary>
        [HideInInspector] public GameObject objBase;
        public GameObject prefabBlockSE;

        /// <summary>
        /// The parent at drag start; the frame returns here whenever the pointer leaves the delete
        /// area.
        /// </summary>
        private Transform dragBeginParent;
        private bool isDragging;
        private Vector2 gripOffset;

        /**
         * <summary>ドラック開始時に処理が走る</summary>
         * <param name="eventData">データー</param>
         */
        public void OnBeginDrag(PointerEventData eventData)
        {
            // Non-left buttons and repeated begin events are ignored, so only one drag is active
            // at a time.
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            if (isDragging)
            {
                return;
            }

            isDragging = true;
            PlaySE(BlockSECtrl.SeType.Grab);

            //! ドラッグ中、もとの場所に表示するオブジェクト
            objHover = Instantiate(gameObject, PFCommon.ProgramForm.transform);
            objHover.name = name + "_Hover";
            objHover.tag = "HoverObject";
            // Assigning through the property writes both the name field and the clone's label
            // text.
            objHover.GetComponent<FunctionFrameCtrl>().FunctionName = GetComponent<FunctionFrameCtrl>().FunctionName;
            objHover.GetComponent<FrameDelete>().objBase = gameObject;
            // The clone gets the normal frame colour. The main frame never reaches this code,
            // because SetFunctionFrameInfo disables this component on it.
            objHover.GetComponent<FunctionFrameCtrl>().SetColorNormalFrame();

            dragBeginParent = transform.parent;
            //! 半透明に
            SetAlphaFamily(0.2f);

            // Offset between the pointer and the frame pivot, kept so the frame does not jump to
            // the cursor.
            gripOffset = eventData.position - new Vector2(transform.position.x, transform.position.y);
        }

        /**
         * <summary>ドラックしている間ずっと呼ばれ続ける</summary>
         * <param name="eventData">ドラッグ中のデーター</param>
         */
        public void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            //! 掴んだ物を動かす
            if (!isDragging)
            {
                return;
            }

            transform.position = eventData.position - gripOffset;
            // Over the delete area the frame is lifted to the ProgramForm root; elsewhere it
            // returns to its starting parent before that parent's children are sorted.
            transform.SetParent(PFCommon.IsAreaWithTag(eventData, "DeleteItemArea") ? PFCommon.ProgramForm.transform : dragBeginParent);
            PFCommon.SortStepItem(transform.parent, 1);

            //! もとあったところに表示するオブジェクトをドラック
            objHover.transform.position = eventData.position - gripOffset;
        }

        /**
         * <summary>ドラッグをやめたときの処理</summary>
         * <param name="eventData">ドラッグ中のデーター</param>
         */
        public void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            if (!isDragging)
            {
                return;
            }

            isDragging = false;
            // Opacity is restored before the delete check, so it also runs when the frame is about
            // to be destroyed.
            SetAlphaFamily(1f);

            //! もとあったところに表示するオブジェクトを消す
            Destroy(objHover);

            //! 把持していたものが削除エリアの上にあったら削除
            if (PFCommon.IsAreaWithTag(eventData, "DeleteItemArea"))
            {
                PlaySE(BlockSECtrl.SeType.Delete);
                Destroy(gameObject);
                return;
            }

            PlaySE(BlockSECtrl.SeType.Drop);
        }

        /**
         * <summary>関数の全区画の透明度をいっぺんに決める</summary>
         * <param name="alpha">透明度（0.2とか）</param>
         */
        private void SetAlphaFamily(float alpha)
        {
            SetAlpha(alpha);

            foreach (Transform child in stepItemRoom.transform)
            {
                var stepItemCtrl = child.GetComponent<StepItemCtrl>();
                var conditionsFrameCtrl = child.GetComponent<ConditionsFrameCtrl>();
                if (stepItemCtrl != null)
                {
                    stepItemCtrl.SetAlpha(alpha);
                }

                if (conditionsFrameCtrl != null)
                {
                    conditionsFrameCtrl.SetAlphaFamily(alpha);
                }
            }
        }

        /**
         * <summary>関数の中に入っているものひとつひとつの透明度を決める</summary>
         * <param name="alpha">透明度（0.2とか）</param>
         */
        private void SetAlpha(float alpha)
        {
            var objAlpha = image.color;
            objAlpha.a = alpha;
            image.color = objAlpha;

            var textAlpha = tmpLabel.color;
            textAlpha.a = alpha;
            tmpLabel.color = textAlpha;
        }

        /**
         * <summary>プログラムの効果音再生</summary>
         * <param name="seType">コマンドから来た</param>
         */
        private void PlaySE(BlockSECtrl.SeType seType)
        {
            // A new sound object is instantiated on every call; an unhandled type returns after
            // instantiating it, without playing.
            var blockSE = Instantiate(prefabBlockSE).GetComponent<BlockSECtrl>();
            switch (seType)
            {
                case BlockSECtrl.SeType.Grab:
                    blockSE.PlayAudioBlockGrab();
                    break;
                case BlockSECtrl.SeType.Drop:
                    blockSE.PlayAudioBlockDrop();
                    break;
                case BlockSECtrl.SeType.Delete:
                    blockSE.PlayAudioBlockDelete();
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Only the hover copy reacts; it forwards to the base frame's FrameDelete.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            // Ending through objBase runs the real frame's OnEndDrag, which also destroys this
            // hover copy.
            if (gameObject.CompareTag("HoverObject"))
            {
                objBase.GetComponent<FrameDelete>().OnEndDrag(eventData);
            }
        }
    }
}
