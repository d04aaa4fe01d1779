/*
 * Drives one draggable command block in the program editor. A left-button drag lifts the block
 * above other UI and keeps its on-screen size, and it spawns an invisible placeholder step item as
 * a child. While dragging, the block follows the pointer and scrolls the program view near its
 * edges. The placeholder is moved into whichever frame is under the pointer. On drop, a hit on the
 * bag area moves or returns the block. A hit on a frame adds a new program item through
 * PFCommon.AssembleRootCtrl, and any other release puts the block back. isDragging, cloneBlock and
 * beginDragPosition carry state from begin to drop, and the PFCommon static fields must already be
 * set.
 */
using System.Collections.Generic;
using TELRIRIX.ProgLink.Collect;
using TELRIRIX.ProgLink.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace TELRIRIX.ProgLink.ProgramForm
{
    public class KotonohaCtrl : MonoBehaviour, IBeginDragHandler, IDragHandler, IDropHandler, IPointerDownHandler
    {
        [SerializeField] private TextMeshProUGUI tmpNameGUI = default; //名前テキスト
        public Sprite spriteOrder;
        public Sprite spriteIf;
        public Sprite spriteFor;
        public Sprite spriteFunction;

        public AudioSource audioSource;
        public AudioClip clipGrab;
        public AudioClip clipDrop;
        public AudioClip clipDelete;

        public ImageLockCtrl imageLockCtrl;
        public GameObject prefabStepItem;
        /// <summary>
        /// Filled only by SetKotonohaInfo; its Type and Id decide where a drop is accepted and what
        /// AssembleRootCtrl adds.
        /// </summary>
        [HideInInspector] public KotonohaInfo KotonohaInfo;
        public GameObject prefabBlockSE;

        private Vector3 startPosition;

        /// <summary>
        /// Stored as a Vector2, so the z of localPosition is dropped and comes back as 0 when the
        /// block is put back.
        /// </summary>
        private Vector2 beginDragPosition;

        /// <summary>
        /// Stays null outside the Tutorial_1 stage, and the drop handlers skip their tutorial focus
        /// calls when it is null.
        /// </summary>
        private TutorialUICtrl _tutorialUICtrl;

        //複製用ブロック（ドラッグ中）
        private bool isDragging;
        /// <summary>
        /// Placeholder that previews where the block would land; it is null when the assemble root
        /// was inactive at drag start.
        /// </summary>
        private GameObject cloneBlock;

        private void Start()
        {
            startPosition = transform.localPosition;
            
            if (StageIdManager.NowStageId == StageIdManager.StageIdEnum.Tutorial_1)
            {
                _tutorialUICtrl = TutorialUICtrl.instance;
            }
        }

        /// <summary>
        /// Order and Function blocks show the ruby name looked up from the id, while If and Loop
        /// show fixed labels. The object is renamed to the id number padded to three digits
        /// followed by the enum name, so an id with value 7 gets "Kotonoha_007" plus that name.
        /// With isUse false the block is locked, grayed, its label hidden and raycasts off, so it
        /// cannot be pressed or dragged.
        /// </summary>
        public void SetKotonohaInfo(KotonohaIdManager.KotonohaType kotonohaType, KotonohaIdManager.KotonohaId kotonohaId,
            List<ConditionsInfo> conditionsInfo, bool isUse)
        {
            KotonohaInfo.Type = kotonohaType;
            KotonohaInfo.Id = kotonohaId;
            KotonohaInfo.ConditionsInfo = conditionsInfo;
            KotonohaInfo.IsUse = isUse;

            string name = "";
            switch (KotonohaInfo.Type)
            {
                case KotonohaIdManager.KotonohaType.Order:
                    GetComponent<Image>().sprite = spriteOrder;
                    name = KotonohaIdManager.GetRubyName(kotonohaId);
                    break;
                case KotonohaIdManager.KotonohaType.If:
                    GetComponent<Image>().sprite = spriteIf;
                    name = "もし";
                    break;
                case KotonohaIdManager.KotonohaType.Loop:
                    GetComponent<Image>().sprite = spriteFor;
                    name = "くりかえし";
                    break;
                case KotonohaIdManager.KotonohaType.Function:
                    GetComponent<Image>().sprite = spriteFunction;
                    name = KotonohaIdManager.GetRubyName(kotonohaId);
                    break;
            }
            tmpNameGUI.text = name;
            int kotonohaIdNum = (int)kotonohaId;
            gameObject.name = "Kotonoha_" + kotonohaIdNum.ToString("000") + kotonohaId.ToString();

            if (!isUse) {
                imageLockCtrl.LockKotonoha();
                GetComponent<Image>().raycastTarget = false;
                GetComponent<Image>().color = Color.gray;
                tmpNameGUI.enabled = false;
            } else {
                imageLockCtrl.UnlockKotonoha();
                GetComponent<Image>().raycastTarget = true;
                GetComponent<Image>().color = Color.white;
                tmpNameGUI.enabled = true;
            }
        }

        /// <summary>
        /// Same visual lock and unlock as the isUse branch of SetKotonohaInfo, except that it also
        /// sets the label's text color, to the same value in both branches.
        /// </summary>
        public void SetLock(bool isLock)
        {
            if (isLock)
            {
                imageLockCtrl.LockKotonoha();
                GetComponent<Image>().raycastTarget = false;
                GetComponent<Image>().color = Color.gray;
                tmpNameGUI.enabled = false;
                tmpNameGUI.color = new Color(0.54901962f, 0.274509817f, 0.274509817f);
            }
            else
            {
                imageLockCtrl.UnlockKotonoha();
                GetComponent<Image>().raycastTarget = true;
                GetComponent<Image>().color = Color.white;
                tmpNameGUI.enabled = true;
                tmpNameGUI.color = new Color(0.54901962f, 0.274509817f, 0.274509817f);
            }

        }


        //ドラッグ開始
        public void OnBeginDrag(PointerEventData eventData)
        {
            // A null event passes this check, which lets the synthetic drop from LateUpdate
            // through.
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            if (isDragging)
            {
                return;
            }

            isDragging = true;

            GetComponent<Canvas>().overrideSorting = true;

            Vector3 localScale = transform.localScale;
            // Divides by the parent's local scale so the block keeps its size as if the parent
            // were unscaled. For example, a local scale of 1 under a parent scaled 0.5 becomes 2.
            // OnDrop resets the scale to one.
            transform.localScale = new Vector3(localScale.x / transform.parent.localScale.x, localScale.y / transform.parent.localScale.y, localScale.z / transform.parent.localScale.z);
            beginDragPosition = transform.localPosition;

            // Without an active assemble root the drag still proceeds but has no placeholder, so
            // OnDrag only moves the block.
            if (!PFCommon.AssembleRootCtrl.isActiveAndEnabled)
            {
                return;
            }

            // Created as a child of the dragged block with alpha 0, so it travels with the pointer
            // unseen until OnDrag places it in a frame.
            cloneBlock = Instantiate(prefabStepItem, transform);

            StepItemCtrl stepItemCtrl = cloneBlock.GetComponent<StepItemCtrl>();
            stepItemCtrl.Title = "←ここにおく";
            stepItemCtrl.SetAlpha(0.0f);
        }


        public void OnDrag(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            if (!isDragging)
            {
                return;
            }

            // overrideSorting is set again on every drag event, keeping the block drawn above the
            // other UI.
            GetComponent<Canvas>().overrideSorting = true;

            transform.position = eventData.position;

            if (cloneBlock == null)
            {
                return;
            }

            //ドラッグ終了判定に仮配置
            if (!PFCommon.AssembleRootCtrl.isActiveAndEnabled)
            {
                return;
            }

            // Each event first pulls the placeholder back under the block and hides it, so leaving
            // a frame undoes the last event's placement before the raycast below places it again.
            cloneBlock.transform.SetParent(transform);
            cloneBlock.transform.localPosition = Vector3.zero;
            cloneBlock.GetComponent<StepItemCtrl>().SetAlpha(0.0f);

            //スクロール
            float verticalNormalizedPosition = PFCommon.AssembleScrollView_ScrollRect.verticalNormalizedPosition;
            if (PFCommon.IsAreaWithTag(eventData, "ScrollUpArea"))
            {
                // Moves 0.02 of the normalized range per drag event while the pointer is over the
                // area, clamped to 1, which is the top. For example, 0.99 becomes 1.01 and is
                // clamped to 1.0.
                verticalNormalizedPosition += 0.02f;
                if (1.0f < verticalNormalizedPosition)
                {
                    verticalNormalizedPosition = 1.0f;
                }
                PFCommon.AssembleScrollView_ScrollRect.verticalNormalizedPosition = verticalNormalizedPosition;
            }
            else if (PFCommon.IsAreaWithTag(eventData, "ScrollDownArea"))
            {
                verticalNormalizedPosition -= 0.02f;
                if (verticalNormalizedPosition < 0.0f)
                {
                    verticalNormalizedPosition = 0.0f;
                }
                PFCommon.AssembleScrollView_ScrollRect.verticalNormalizedPosition = verticalNormalizedPosition;
            }

            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);

            // Results are taken in raycast order and the loop stops at the first tagged frame it
            // handles, so only that frame receives the placeholder.
            foreach (RaycastResult target in results)
            {
                if (target.gameObject.CompareTag("FunctionFrame"))
                {
                    FunctionFrameCtrl functionFrameCtrl = target.gameObject.GetComponent<FunctionFrameCtrl>();
                    cloneBlock.transform.SetParent(functionFrameCtrl.stepItemRoom);
                    cloneBlock.GetComponent<StepItemCtrl>().SetAlphaTitle(1.0f);
                    // Sorts the room's children by height so the placeholder sits among the steps
                    // at the pointer's height.
                    PFCommon.SortStepItem(functionFrameCtrl.stepItemRoom, 0);
                    break;
                }

                if (target.gameObject.CompareTag("ConditionsFrame"))
                {
                    ConditionsFrameCtrl conditionsFrameCtrl = target.gameObject.GetComponent<ConditionsFrameCtrl>();

                    // Frames at layer 4 or deeper take only Order and Function blocks. For an If
                    // or Loop, for example over layer 4, the loop stops and the placeholder stays
                    // hidden.
                    if (4 <= conditionsFrameCtrl.frameLayerNo && KotonohaInfo.Type != KotonohaIdManager.KotonohaType.Order && KotonohaInfo.Type != KotonohaIdManager.KotonohaType.Function)
                    {
                        break;
                    }

                    cloneBlock.transform.SetParent(conditionsFrameCtrl.stepItemRoom);
                    cloneBlock.GetComponent<StepItemCtrl>().SetAlphaTitle(1.0f);
                    PFCommon.SortStepItem(conditionsFrameCtrl.stepItemRoom, 0);
                    break;
                }

                if (target.gameObject.CompareTag("KotonohaAddArea"))
                {
                    FunctionFrameCtrl functionFrameCtrl = target.gameObject.transform.parent.GetComponent<FunctionFrameCtrl>();

                    if (functionFrameCtrl == null)
                    {
                        break;
                    }

                    // No sort here, and reparenting makes the placeholder the last child of the
                    // room.
                    cloneBlock.transform.SetParent(functionFrameCtrl.stepItemRoom);
                    cloneBlock.GetComponent<StepItemCtrl>().SetAlphaTitle(1.0f);
                    break;
                }
            }
        }


        public void OnDrop(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            if (!isDragging)
            {
                return;
            }

            // Cleared first so that a second call in the same release, from LateUpdate or the
            // EventSystem, returns early.
            isDragging = false;
            // isDelete marks a drop handled by the bag, and isAdd marks a drop that reached an add
            // path; both decide the cleanup after the loop.
            bool isDelete = false;
            bool isAdd = false;

            GetComponent<Canvas>().overrideSorting = false;

            transform.localScale = Vector3.one;

            //AddListener代用で実行した場合、eventDataはnull
            if (eventData != null)
            {
                List<RaycastResult> results = new List<RaycastResult>();
                EventSystem.current.RaycastAll(eventData, results);

                foreach (RaycastResult target in results)
                {
                    if (target.gameObject.CompareTag("BagArea"))
                    {
                        Transform bagCtrlTrans = PFCommon.BagCtrl.transform;

                        // A block dragged from elsewhere is moved into the bag with its world
                        // position kept. A block already in the bag is returned to where it
                        // started and the bag is re-sorted.
                        if (bagCtrlTrans != transform.parent)
                        {
                            audioSource.PlayOneShot(clipDrop);

                            transform.SetParent(bagCtrlTrans, true);

                            // Forces a layout pass so the bag's content size is current before it
                            // is scrolled to the bottom.
                            Canvas.ForceUpdateCanvases();
                            GameObject.FindWithTag("BagArea").GetComponent<ScrollRect>().verticalNormalizedPosition = 0.0f;
                        }
                        else
                        {
                            audioSource.PlayOneShot(clipDelete);
                            transform.localPosition = beginDragPosition;
                            PFCommon.SortStepItem(bagCtrlTrans, 0);
                        }

                        if (cloneBlock != null)
                        {
                            Destroy(cloneBlock);
                        }

                        // Marks the drop as handled, so the put-back step after the loop is
                        // skipped.
                        isDelete = true;
                        break;
                    }

                    if (target.gameObject.CompareTag("FunctionFrame"))
                    {
                        // Each drop sound plays from a freshly instantiated prefab rather than
                        // from this block's AudioSource.
                        GameObject blockSE = Instantiate(prefabBlockSE);
                        blockSE.GetComponent<BlockSECtrl>().PlayAudioBlockDrop();

                        FunctionFrameCtrl functionFrameCtrl = target.gameObject.GetComponent<FunctionFrameCtrl>();
                        // The pointer's y is passed as the insert height. The block itself stays
                        // in the palette and a new program item is created.
                        AddKotonohaToProgramList(functionFrameCtrl, eventData.position.y);
                        isAdd = true;

                        if (cloneBlock != null)
                        {
                            DestroyImmediate(cloneBlock);
                        }

                        if (_tutorialUICtrl != null)
                        {
                            _tutorialUICtrl.FocusOnUI(TutorialUICtrl.TutorialPageId.PanelEx04);
                        }
                        break;
                    }

                    if (target.gameObject.CompareTag("ConditionsFrame"))
                    {
                        ConditionsFrameCtrl conditionsFrameCtrl = target.gameObject.GetComponent<ConditionsFrameCtrl>();

                        // Refused for If and Loop at layer 4 or deeper. isAdd stays false, so the
                        // put-back step below plays the delete sound and removes the placeholder.
                        if (4 <= conditionsFrameCtrl.frameLayerNo && KotonohaInfo.Type != KotonohaIdManager.KotonohaType.Order && KotonohaInfo.Type != KotonohaIdManager.KotonohaType.Function)
                        {
                            break;
                        }

                        GameObject blockSE = Instantiate(prefabBlockSE);
                        blockSE.GetComponent<BlockSECtrl>().PlayAudioBlockDrop();

                        AddKotonohaToProgramList(conditionsFrameCtrl, eventData.position.y);
                        isAdd = true;

                        if (cloneBlock != null)
                        {
                            DestroyImmediate(cloneBlock);
                        }
                        break;
                    }

                    if (target.gameObject.CompareTag("KotonohaAddArea"))
                    {
                        GameObject blockSE = Instantiate(prefabBlockSE);
                        blockSE.GetComponent<BlockSECtrl>().PlayAudioBlockDrop();

                        FunctionFrameCtrl functionFrameCtrl = target.gameObject.transform.parent.GetComponent<FunctionFrameCtrl>();

                        if (functionFrameCtrl != null)
                        {
                            // Passes float.MaxValue rather than the pointer's y.
                            AddKotonohaToProgramList(functionFrameCtrl, float.MaxValue);
                        }

                        isAdd = true;

                        if (cloneBlock != null)
                        {
                            DestroyImmediate(cloneBlock);
                        }

                        if (_tutorialUICtrl != null)
                        {
                            _tutorialUICtrl.FocusOnUI(TutorialUICtrl.TutorialPageId.PanelEx04);
                        }
                        break;
                    }
                }
            }

            // Any drop not taken by the bag returns the block to its start position and re-sorts
            // its parent. The delete sound plays only when nothing was added.
            if (!isDelete)
            {
                if (!isAdd)
                {
                    audioSource.PlayOneShot(clipDelete);
                }

                transform.localPosition = beginDragPosition;
                PFCommon.SortStepItem(transform.parent, 0);

                if (cloneBlock != null)
                {
                    DestroyImmediate(cloneBlock);
                }
            }
        }

        /// <summary>
        /// Maps the block type to AssembleRootCtrl calls. An Order adds a plain item. If and Loop
        /// add a conditions frame only below layer 4, and otherwise nothing is added. A Function
        /// adds an item flagged true plus a function frame for the same id. For a FunctionFrame
        /// drop, this layer check is the only one applied.
        /// </summary>
        private void AddKotonohaToProgramList(FunctionFrameCtrl functionFrameCtrl, float posY)
        {
            switch (KotonohaInfo.Type)
            {
                case KotonohaIdManager.KotonohaType.Order:
                    PFCommon.AssembleRootCtrl.AddOrderItem(KotonohaInfo.Id, functionFrameCtrl, posY, false);
                    break;
                case KotonohaIdManager.KotonohaType.If:
                case KotonohaIdManager.KotonohaType.Loop:
                    if (functionFrameCtrl.frameLayerNo < 4)
                    {
                        PFCommon.AssembleRootCtrl.AddConditionsFrame(KotonohaInfo.Type, KotonohaInfo.Id, KotonohaInfo.ConditionsInfo, functionFrameCtrl, posY);
                    }
                    break;
                case KotonohaIdManager.KotonohaType.Function:
                    PFCommon.AssembleRootCtrl.AddOrderItem(KotonohaInfo.Id, functionFrameCtrl, posY, true);
                    PFCommon.AssembleRootCtrl.AddFunctionFrame(KotonohaInfo.Id);
                    break;
            }
        }

        /// <summary>
        /// Mirror of the FunctionFrameCtrl overload for drops onto conditions frames, with the same
        /// type mapping and layer limit.
        /// </summary>
        private void AddKotonohaToProgramList(ConditionsFrameCtrl conditionsFrameCtrl, float posY)
        {
            switch (KotonohaInfo.Type)
            {
                case KotonohaIdManager.KotonohaType.Order:
                    PFCommon.AssembleRootCtrl.AddOrderItem(KotonohaInfo.Id, conditionsFrameCtrl, posY, false);
                    break;
                case KotonohaIdManager.KotonohaType.If:
                case KotonohaIdManager.KotonohaType.Loop:
                    if (conditionsFrameCtrl.frameLayerNo < 4)
                    {
                        PFCommon.AssembleRootCtrl.AddConditionsFrame(KotonohaInfo.Type, KotonohaInfo.Id, KotonohaInfo.ConditionsInfo, conditionsFrameCtrl, posY);
                    }
                    break;
                case KotonohaIdManager.KotonohaType.Function:
                    PFCommon.AssembleRootCtrl.AddOrderItem(KotonohaInfo.Id, conditionsFrameCtrl, posY, true);
                    PFCommon.AssembleRootCtrl.AddFunctionFrame(KotonohaInfo.Id);
                    break;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            // Plays on press, before any drag starts, so it also sounds on a press that never
            // becomes a drag.
            audioSource.PlayOneShot(clipGrab);
        }


        /// <summary>
        /// Polled every frame because a release outside any drop target can leave OnDrop uncalled.
        /// Button 0 or any touch keeps the drag alive. LateUpdate runs after the EventSystem has
        /// delivered this frame's drop, so a real drop is never ended here first.
        /// </summary>
        private void LateUpdate()
        {
            bool mouseDown = Input.GetMouseButton(0);
            bool touchActive = Input.touchCount > 0;

            // The null event skips the raycast in OnDrop, so a release here always puts the block
            // back with the delete sound.
            if (isDragging && !(mouseDown || touchActive))
            {
                OnDrop(null);
            }
        }
    }
}
