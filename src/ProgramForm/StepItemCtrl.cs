/*
 * Drag-and-drop behaviour for one step block in the program form. When a drag begins, a
 * full-opacity clone, the hover object, is created under the program form to follow the pointer.
 * The original turns translucent and is itself moved, reparented into whichever function or
 * conditions frame lies under the pointer, and re-sorted on every drag event. Pointing at the
 * scroll areas moves the assembly view. When the drag ends, a block over the delete area is
 * destroyed. Otherwise it stays in the parent it was given last. isDragging keeps the begin, drag
 * and end steps in order, and only the left button counts. A click on the hover clone ends the
 * drag through objBase.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.ProgramForm
{
    public class StepItemCtrl
        : MonoBehaviour,
            IBeginDragHandler,
            IDragHandler,
            IEndDragHandler,
            IPointerDownHandler
        {
            public Image image;    // 背景
            [SerializeField] private TextMeshProUGUI tmpTitle;    // タイトル

            /// <summary>
            /// Write-only. Newlines are removed before the text is shown.
            /// </summary>
            public string Title {
                set { tmpTitle.text = ProgLinkCommon.RemoveNewLine(value); }
            }

            [HideInInspector]
            public KotonohaIdManager.KotonohaId KotonohaId;
            [HideInInspector]
            public int hashCode;
            [HideInInspector]
            public bool isFunctionCall;

            public GameObject prefabBlockSE;

            private GameObject objHover;
            [HideInInspector]
            public GameObject objBase;
            /// <summary>
            /// Starts as the block's parent at drag begin. It is replaced by the step room of the
            /// last frame the pointer passed over, so the block stays in that frame even after the
            /// pointer leaves it.
            /// </summary>
            private Transform dragBeginParent;

            public KotonohaIdManager.KotonohaType KotonohaType;

            // ドラッグ中かどうか
            private bool isDragging;

            // ドラッグの掴み位置
            private Vector2 gripOffset;

            public void OnBeginDrag(PointerEventData eventData)
            {
                if (eventData.button != PointerEventData.InputButton.Left)
                {
                    return;
                }

                // Ignores a second begin while a drag is already running.
                if (isDragging)
                {
                    return;
                }
                isDragging = true;

                // ブロック掴み時SE再生
                Instantiate(prefabBlockSE).GetComponent<BlockSECtrl>().PlayAudioBlockGrab();

                // HoverObject 生成
                objHover = Instantiate(gameObject, PFCommon.ProgramForm.transform);
                objHover.name = name + "_Hover";
                objHover.tag = "HoverObject";
                StepItemCtrl ctrlHover = objHover.GetComponent<StepItemCtrl>();
                ctrlHover.objBase = gameObject;

                dragBeginParent = transform.parent;

                // ドラッグしているアイテムの透明度を変更
                image.color = new Color(image.color.r, image.color.g, image.color.b, 0.2f);
                tmpTitle.color = new Color(tmpTitle.color.r, tmpTitle.color.g, tmpTitle.color.b, 0.2f);

                // 掴んだ位置
                gripOffset = eventData.position - new Vector2(transform.position.x, transform.position.y);
            }

            public void OnDrag(PointerEventData eventData)
            {
                if (eventData.button != PointerEventData.InputButton.Left)
                {
                    return;
                }

                if (!isDragging)
                {
                    return;
                }

                // ドラッグに追従する移動
                transform.position = eventData.position - gripOffset;

                // ScrollView のスクロール
                float normalizedPosition = PFCommon.AssembleScrollView_ScrollRect.verticalNormalizedPosition;

                // スクロールエリアを踏んでいたら normalizedPosition 加算
                if (PFCommon.IsAreaWithTag(eventData, "ScrollUpArea"))
                {
                    // normalizedPosition 加算
                    normalizedPosition += 0.02f;

                    // 1 以下か
                    if (1f < normalizedPosition)
                    {
                        normalizedPosition = 1f;
                    }

                    // normalizedPosition 反映
                    PFCommon.AssembleScrollView_ScrollRect.verticalNormalizedPosition = normalizedPosition;
                }
                // スクロールエリアを踏んでいたら normalizedPosition 減算
                else if (PFCommon.IsAreaWithTag(eventData, "ScrollDownArea"))
                {
                    // normalizedPosition 減算
                    normalizedPosition -= 0.02f;

                    // 0 以上か
                    if (normalizedPosition < 0)
                    {
                        normalizedPosition = 0f;
                    }

                    // normalizedPosition 反映
                    PFCommon.AssembleScrollView_ScrollRect.verticalNormalizedPosition = normalizedPosition;
                }

                // 階層を変更
                System.Collections.Generic.List<RaycastResult> raycastResultList = new System.Collections.Generic.List<RaycastResult>();
                // Results are checked in order, and the first function or conditions frame found
                // decides the new parent. Hits that are not frames leave the previous choice in
                // place.
                EventSystem.current.RaycastAll(eventData, raycastResultList);
                foreach (RaycastResult raycastResult in raycastResultList)
                {
                    if (raycastResult.gameObject.CompareTag("FunctionFrame"))
                    {
                        FunctionFrameCtrl ctrlFunctionFrame = raycastResult.gameObject.GetComponent<FunctionFrameCtrl>();
                        dragBeginParent = ctrlFunctionFrame.stepItemRoom;
                        break;
                    }
                    else if (raycastResult.gameObject.CompareTag("ConditionsFrame"))
                    {
                        ConditionsFrameCtrl ctrlConditionsFrame = raycastResult.gameObject.GetComponent<ConditionsFrameCtrl>();
                        dragBeginParent = ctrlConditionsFrame.stepItemRoom;
                        break;
                    }
                }
                // Over the delete area, the block is moved to the program form root, out of any
                // frame. Otherwise it goes back into the chosen frame.
                if ((PFCommon.IsAreaWithTag(eventData, "DeleteItemArea")))
                {
                    transform.SetParent(PFCommon.ProgramForm.transform);
                }
                else
                {
                    transform.SetParent(dragBeginParent);
                }
                // The new parent's items are re-sorted on every drag event, so the list follows
                // the block's position as it moves.
                PFCommon.SortStepItem(transform.parent, 0);

                objHover.transform.position = eventData.position - gripOffset;
            }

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
                // Clears the flag before the cleanup, so a second end call does nothing.
                isDragging = false;

                // ドラッグしているアイテムの透明度を変更
                image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);
                tmpTitle.color = new Color(tmpTitle.color.r, tmpTitle.color.g, tmpTitle.color.b, 1f);

                // HoverObject 削除
                Destroy(objHover);

                // 消去処理
                if (PFCommon.IsAreaWithTag(eventData, "DeleteItemArea"))
                {
                    Instantiate(prefabBlockSE).GetComponent<BlockSECtrl>().PlayAudioBlockDelete();
                    Destroy(gameObject);
                }
                else
                {
                    Instantiate(prefabBlockSE).GetComponent<BlockSECtrl>().PlayAudioBlockDrop();
                }

            }

            public StepData GetStepData()
            {
                // Builds step data from the block's type, id, hashCode and function-call flag. The
                // other arguments are the same fixed values for every step item.
                return new StepData(KotonohaType, KotonohaId, 1, hashCode, null, isFunctionCall, false);
            }

            public void SetHighlight(bool isHighlight)
            {
                // The base colour is captured from the image on the first call, so turning the
                // highlight off restores the colour the block had then.
                if (isFirstCallSetHighlight)
                {
                    isFirstCallSetHighlight = false;
                    baseColor = image.color;
                }

                image.color = isHighlight ? ConfigManager.ColorHighlight : baseColor;
            }

            private bool isFirstCallSetHighlight = true;
            private Color baseColor;

            /// <summary>
            /// Sets the same alpha on the background and the title, keeping their RGB values.
            /// </summary>
            public void SetAlpha(float alpha)
            {
                SetAlphaBackground(alpha);
                SetAlphaTitle(alpha);
            }

            public void SetAlphaBackground(float alpha)
            {
                var backgroundColor = image.color;
                backgroundColor.a = alpha;
                image.color = backgroundColor;
            }

            public void SetAlphaTitle(float alpha)
            {
                var titleColor = tmpTitle.color;
                titleColor.a = alpha;
                tmpTitle.color = titleColor;
            }

            public void SetColorFunctionCall()
            {
                // A fixed green for function-call blocks, with alpha 1. It also becomes the base
                // colour, so removing the highlight returns to it.
                baseColor = new Color(159 / 255f, 201 / 255f, 56 / 255f);
                image.color = baseColor;
            }

            private void PlaySE(BlockSECtrl.SeType seType)
            {
                // Each call creates a new sound object, and the switch picks which sound it plays.
                // Other enum values create the object without playing anything.
                BlockSECtrl ctrl = Instantiate(prefabBlockSE).GetComponent<BlockSECtrl>();

                switch(seType)
                {
                    case BlockSECtrl.SeType.Grab:
                        ctrl.PlayAudioBlockGrab();
                        break;
                    case BlockSECtrl.SeType.Drop:
                        ctrl.PlayAudioBlockDrop();
                        break;
                    case BlockSECtrl.SeType.Delete:
                        ctrl.PlayAudioBlockDelete();
                        break;
                }
            }

            /// <summary>
            /// ホバー中のコトノハをクリックしたらドラッグを終了
            /// </summary>
            public void OnPointerDown(PointerEventData eventData)
            {
                // Only the hover clone carries this tag. A click on it therefore makes the
                // original block run its end-of-drag logic, including the delete or drop check.
                if (gameObject.CompareTag("HoverObject"))
                {
                    objBase.GetComponent<StepItemCtrl>().OnEndDrag(eventData);
                }
            }
        }
}
