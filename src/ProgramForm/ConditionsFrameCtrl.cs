/*
 * Drives one If or Loop frame in the block editor: a dropdown picks its condition, and its
 * stepItemRoom holds order items and nested frames. AddOrder and AddConditionsFrame fill the room.
 * GetProgramCode walks the room recursively and flattens it into a StepData list whose first entry
 * heads the frame. The drag handlers move the whole subtree between frames, with a translucent
 * original and a hover copy, and limit nesting depth through frameLayerNo. SetDropdownItems must
 * run before GetProgramCode or OnValueChangedDropdown, because it stores the conditionsInfoList
 * they index.
 */
using System.Collections.Generic;
using TELRIRIX.ProgLink.Common;
using static TELRIRIX.ProgLink.Common.KotonohaIdManager;
using TELRIRIX.ProgLink.ProgramForm;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.ProgramForm
{
    /**
     * <summary>条件式枠制御クラス</summary>
     */
    public class ConditionsFrameCtrl : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler
    {
        //! [SerializeField]コンポーネント
        [SerializeField] private TextMeshProUGUI tmpTitle;
        [SerializeField] private TextMeshProUGUI tmpExplain;
        [SerializeField] private GameObject objExplainButton;
        [SerializeField] private TMP_Dropdown dropdown;

        //! Publicインスペクタ
        public Image image;
        public Color colorFrameIf;
        public Color colorFrameFor;
        public GameObject prefabStepItem;
        public Transform stepItemRoom;

        /// <summary>
        /// Set by whichever frame created this one; GetFrameBottom reads its RectTransform offsets,
        /// so it must be a RectTransform.
        /// </summary>
        [HideInInspector] public Transform parentFrame;
        /// <summary>
        /// Reads and writes the Image on this same GameObject, fetched on every access;
        /// SetFrameColor goes through here.
        /// </summary>
        public Color FrameColor
        {
            get { return GetComponent<Image>().color; }
            set { GetComponent<Image>().color = value; }
        }
        public KotonohaIdManager.KotonohaType _kotonohaType;

        /// <summary>
        /// Holds the GameObject instance id assigned in AddConditionsFrame; OnDrag compares it to
        /// refuse dropping a frame into itself, and GetProgramCode writes it into the header
        /// StepData.
        /// </summary>
        [HideInInspector] public int hashCode; //! <c>ConditionsFrame</c>ごとに割り当てるハッシュコード
        [HideInInspector] public KotonohaIdManager.KotonohaId _kotonohaId;
        [HideInInspector] public Color startColor;
        /// <summary>
        /// Depth of this frame: a frame created inside a depth-1 function frame gets 2, its child
        /// frame 3. OnDrag adds it to the dragged subtree's depth to enforce the limit of 4.
        /// </summary>
        [HideInInspector] public int frameLayerNo = 1; //! フレームが繰り返される階層
        /// <summary>
        /// Kept so that dropdown indexes map back to ids: the options are built from it in the same
        /// order.
        /// </summary>
        private List<ConditionsInfo> conditionsInfoList;
        public GameObject prefabBlockSE;

        #region ドロップダウン

        /**
         * <summary>
         * ドロップダウンの設定
         * </summary>
         * <param name="kotonohaId">プログラムから受け取った初期値</param>
         * <param name="conditionsInfoList">ドロップダウンのオプションに使用する<c>conditionsInfoList</c></param>
         */
        public void SetDropdownItems(KotonohaIdManager.KotonohaId kotonohaId, List<ConditionsInfo> conditionsInfoList)
        {
            // Old options are cleared first, so calling this again replaces the list rather than
            // appending to it.
            dropdown.ClearOptions();
            this.conditionsInfoList = conditionsInfoList;

            //! conditionsInfoListに含まれるkotonohaIdを適用
            var options = new List<string>();
            foreach (var item in conditionsInfoList)
            {
                options.Add(GetRubyName(item.Id));
            }

            dropdown.AddOptions(options);

            //! プログラムから受け取ったkotonohaIdがあったら適用個所まで移動、なかったら説明を画面に表示して待機
            bool isFoundKotonohaIdInList = false;
            // Fallback used when no entry matches; the list must hold at least one entry, or this
            // index fails.
            _kotonohaId = conditionsInfoList[0].Id; //! 見つからない時の初期化処理
            // The first matching entry wins, so with duplicate ids the lower dropdown index is
            // selected.
            for (int i = 0; i < conditionsInfoList.Count; i++)
            {
                if (conditionsInfoList[i].Id != kotonohaId)
                {
                    continue;
                }

                // Selecting by index works because option i was built from conditionsInfoList[i].
                dropdown.value = i;
                _kotonohaId = conditionsInfoList[i].Id;
                isFoundKotonohaIdInList = true;
                break;
            }

            //! 見つかったら<c>isShowExplain = off</c>、見つからなかったら<c>isShowExplain = on</c>
            if (isFoundKotonohaIdInList)
            {
                isShowExplain = false;
                tmpExplain.gameObject.SetActive(false);
                objExplainButton.SetActive(false);
                dropdown.interactable = true;
                tmpTitle.gameObject.SetActive(true);
            }
            else
            {
                // While isShowExplain is true, GetProgramCode returns null for this frame and for
                // every frame containing it.
                isShowExplain = true;
                tmpExplain.gameObject.SetActive(true);
                objExplainButton.SetActive(true);
                dropdown.interactable = false;
                tmpTitle.gameObject.SetActive(false);
            }
        }

        #endregion

        #region 受け渡し関連メソッド

        /**
         * <summary>
         * 制御枠の中身を作成する1つ目の命令ブロック生成<c>ItemCtrl</c>
         * </summary>
         * <param name="kotonohaId">コトノハID</param>
         * <param name="posY">配置位置、<c>float.MaxValue</c>のとき置きたいオブジェクトの最下部</param>
         * <param name="isFunctionCall">関数コールか判定する</param>
         */
        public void AddOrder(KotonohaIdManager.KotonohaId kotonohaId, float posY, bool isFunctionCall)
        {
            //! 受け取ったコトノハブロックのIDから表示するタイトルを作成
            string name = GetRubyName(kotonohaId);
            //! 生成物
            GameObject stepItem = Instantiate(prefabStepItem, stepItemRoom);
            // An id whose integer value is 7 yields "StepItem_007" followed by the enum name.
            stepItem.name = $"StepItem_{(int)kotonohaId:000}" + kotonohaId;
            var stepItemCtrl = stepItem.GetComponent<StepItemCtrl>();
            stepItemCtrl.Title = name;
            stepItemCtrl.KotonohaType = KotonohaIdManager.KotonohaType.Order;
            stepItemCtrl.KotonohaId = kotonohaId;
            // The instance id doubles as the item's identity in the generated StepData.
            stepItemCtrl.hashCode = stepItem.GetInstanceID();
            stepItemCtrl.isFunctionCall = isFunctionCall;
            if (isFunctionCall)
            {
                stepItemCtrl.SetColorFunctionCall();
            }

            //! コマンドが最後尾なら<c>posY = float.MaxValue</c>、最後尾以外なら<c>posY = コマンド位置の下端</c>
            if (posY == float.MaxValue)
            {
                stepItem.transform.SetAsLastSibling();
                return;
            }

            // Vector3.up * posY gives (0, posY, 0), so the world X and Z are reset too; the
            // position is set before PFCommon.SortStepItem is called on the room.
            stepItem.transform.position = Vector3.up * posY;
            PFCommon.SortStepItem(stepItemRoom);
        }

        /**
         * <summary>
         * 制御文の中にある子供の制御文をを作成
         * </summary>
         * <param name="kotonohaType">条件式か判定する</param>
         * <param name="kotonohaId">コトノハID</param>
         * <param name="optionList">制御枠</param>
         * <param name="prefabConditionsFrame">制御枠の<c>Prefab</c></param>
         * <param name="posY">配置位置、<c>float.MaxValue</c>のとき置きたいオブジェクトの最下部</param>
         * <returns>生成した制御枠の<c>Transform</c></returns>
         */
        public Transform AddConditionsFrame(KotonohaIdManager.KotonohaType kotonohaType, KotonohaIdManager.KotonohaId kotonohaId,
            List<ConditionsInfo> optionList, GameObject prefabConditionsFrame, float posY)
        {
            //! kotonohaTypeが[条件式][反復]ではなかったら、制御枠を生成しない
            if (kotonohaType != KotonohaIdManager.KotonohaType.If && kotonohaType != KotonohaIdManager.KotonohaType.Loop)
            {
                return null;
            }

            //! 制御枠を生成
            var conditionsFrame = Instantiate(prefabConditionsFrame, stepItemRoom);
            conditionsFrame.name = (kotonohaType == KotonohaIdManager.KotonohaType.If) ? "IF" : "FOR";
            var conditionsFrameCtrl = conditionsFrame.GetComponent<ConditionsFrameCtrl>();

            // The new frame points back at this one, which is what its GetFrameBottom reads as
            // parentFrame.
            conditionsFrameCtrl.parentFrame = gameObject.transform;
            conditionsFrameCtrl._kotonohaType = kotonohaType;
            conditionsFrameCtrl.hashCode = conditionsFrame.GetInstanceID();
            //! FrameColorを変更、startColorを変更
            conditionsFrameCtrl.SetFrameColor(kotonohaType);

            // Runs after the type and colour are set; it decides whether the child starts in
            // explain mode.
            conditionsFrameCtrl.SetDropdownItems(kotonohaId, optionList);
            // Depth grows by one per level: a frame at depth 2 creates children at depth 3.
            conditionsFrameCtrl.frameLayerNo = frameLayerNo + 1;

            //! posY = float.MaxValue のとき並べてあるコマンド位置の最下部、その他の時はフレームの位置に置く
            if (posY == float.MaxValue)
            {
                conditionsFrame.transform.SetAsLastSibling();
            }
            else
            {
                conditionsFrame.transform.position = Vector3.up * posY;
                PFCommon.SortStepItem(stepItemRoom);
            }

            return conditionsFrame.transform;
        }

        /**
         * <summary>
         * プログラムコード作成<br/>
         * ここでエラーの判定も行う<br/>
         * ConditionsFrame内の構文を再帰的に呼び出し、StepDateのリストを作成
         * </summary>
         * <returns>作成した<c>StepData</c>リスト、エラーがあったら<c>null</c></returns>
         */
        public List<StepData> GetProgramCode()
        {
            var stepData = new List<StepData>();

            // An unchosen condition aborts the whole result; the null travels up through every
            // enclosing GetProgramCode.
            if (isShowExplain)
            {
                Debug.LogWarning("条件未選択");
                return null;
            }

            // Header entry for this frame; its blockSize is filled in at the end, once the nested
            // entries are known.
            stepData.Add(new StepData(_kotonohaType, _kotonohaId, 0, hashCode, conditionsInfoList, false));
            // Children are read in sibling order, which is the order the SortStepItem calls and
            // SetAsLastSibling leave them in.
            for (int i = 0; i < stepItemRoom.childCount; i++)
            {
                var stepItemCtrl = stepItemRoom.GetChild(i).GetComponent<StepItemCtrl>();
                if (stepItemCtrl)
                {
                    stepData.Add(stepItemCtrl.GetStepData());
                }

                var conditionsFrameCtrl = stepItemRoom.GetChild(i).GetComponent<ConditionsFrameCtrl>();
                if (conditionsFrameCtrl)
                {
                    var d = conditionsFrameCtrl.GetProgramCode();
                    // A nested frame still in explain mode makes this frame give up as well,
                    // without a partial list.
                    if (d == null)
                    {
                        return null;
                    }

                    stepData.AddRange(d);
                }
            }

            //! この制御枠のブロック数を調べてstepData[0]に代入
            stepData[0].blockSize = stepData.Count;
            return stepData;
        }
        #endregion
        #region Drag&Drop関連メソッド

        /// <summary>
        /// Guards against a second OnBeginDrag and lets OnDrag and OnEndDrag ignore events when no
        /// drag started here.
        /// </summary>
        private bool isDragging;
        /// <summary>
        /// Depth of the dragged subtree, measured once at drag start and used for the nesting check
        /// in OnDrag.
        /// </summary>
        private int _generationCountDragItem;

        /**
         * <summary>
         * ドラックが始まったとき処理
         * </summary>
         * <param name="eventData">イベントの情報</param>
         */
        public void OnBeginDrag(PointerEventData eventData)
        {
            //! マウスが押されてないとき、<c>StepItem</c>を掴んでいたら以降の処理をしない
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            if (isDragging)
            {
                return;
            }

            isDragging = true;

            //! ドラッグ物の入れ子の数を調べておく
            _generationCountDragItem = GetHaveGenerationCount();

            //! レイキャスト対象から外し、掴んだ音を再生
            SetRaycastTargetFamily(false);
            PlaySE(BlockSECtrl.SeType.Grab);

            //! ドラッグ中、もとの場所に表示するオブジェクト
            objHover = Instantiate(gameObject, PFCommon.ProgramForm.transform);
            objHover.name = name + "_Hover";
            objHover.tag = "HoverObject";
            objHover.GetComponent<ConditionsFrameCtrl>().objBase = gameObject;
            // The clone's controller is disabled; objBase links it back to the real frame.
            objHover.GetComponent<ConditionsFrameCtrl>().enabled = false;
            //! 半透明に
            SetAlphaFamily(0.2f);

            // The starting parent is the fallback: OnDrag reparents to it whenever no acceptable
            // frame lies under the pointer.
            dragBeginParent = transform.parent;
            // Pointer-to-pivot offset. A pointer at (300,200) on a frame at (280,190) gives
            // (20,10), so a later pointer at (400,250) puts the frame at (380,240).
            gripOffset = eventData.position - new Vector2(transform.position.x, transform.position.y);
        }

        /// <summary>
        /// Set only on hover clones; it points at the frame being dragged.
        /// </summary>
        [HideInInspector] public GameObject objBase;
        private GameObject objHover;
        private Transform dragBeginParent;
        private Vector2 gripOffset;

        /**
         * <summary>
         * ドラック中の処理<br/>
         * ドラックしているオブジェクトをマウスについて来させ、どのオブジェクトの中に入っているかをチェック
         * </summary>
         * <param name="eventData">イベントの情報</param>
         */
        public void OnDrag(PointerEventData eventData)
        {
            //! <c>StepItem</c>を掴んでいないとき、以降の処理をしない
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

            //! 該当する場所に入っていたら、<c>"DragBeginParent"</c>を変更　
            var sr = PFCommon.AssembleScrollView_ScrollRect;
            float scrollPosition = sr.verticalNormalizedPosition;
            if (PFCommon.IsAreaWithTag(eventData, "ScrollUpArea"))
            {
                scrollPosition += 0.02f;
            }
            else if (PFCommon.IsAreaWithTag(eventData, "ScrollDownArea"))
            {
                scrollPosition -= 0.02f;
            }
            sr.verticalNormalizedPosition = Mathf.Clamp01(scrollPosition);

            // Only the first result tagged as a function or conditions frame matters; the loop
            // breaks there either way.
            var raycastResults = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, raycastResults);
            foreach (var result in raycastResults)
            {
                if (result.gameObject.CompareTag("FunctionFrame"))
                {
                    var functionFrame = result.gameObject.GetComponent<FunctionFrameCtrl>();
                    dragBeginParent = functionFrame.stepItemRoom;
                    break;
                }

                if (result.gameObject.CompareTag("ConditionsFrame"))
                {
                    var conditionsFrame = result.gameObject.GetComponent<ConditionsFrameCtrl>();
                    //! 自分の入れ子に入ろうとしたら  or  入ろうとしたフレーム数に関数、ドラック物の階層数を足して5以上になってしまう場合
                    if (conditionsFrame.hashCode == hashCode || conditionsFrame.frameLayerNo + _generationCountDragItem > 4)
                    {
                        break;
                    }

                    dragBeginParent = conditionsFrame.stepItemRoom;
                    break;
                }
            }

            // Over the delete area the frame is lifted to the ProgramForm root; otherwise it joins
            // the chosen room, and the room's siblings are re-sorted.
            transform.SetParent(PFCommon.IsAreaWithTag(eventData, "DeleteItemArea") ? PFCommon.ProgramForm.transform : dragBeginParent);
            PFCommon.SortStepItem(transform.parent);

            //! もとあったところに表示するオブジェクトをドラック
            objHover.transform.position = eventData.position - gripOffset;
        }

        /**
         * <summary>
         * ドラックをやめたとき<br/>
         * ドラッグをやめたときにあたっている物体を見て、深度設定を反映
         * </summary>
         * <param name="eventData">イベントの情報</param>
         */
        public void OnEndDrag(PointerEventData eventData)
        {
            //! マウスが押されてないとき、<c>StepItem</c>を掴んでいたら以降の処理をしない
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            if (!isDragging)
            {
                return;
            }

            // Opacity is restored before the delete check, so it runs on both paths.
            isDragging = false;
            SetAlphaFamily(1f);

            //! もとあったところに表示するオブジェクトを消す
            Destroy(objHover);

            //! 把持していたものを整理
            if (PFCommon.IsAreaWithTag(eventData, "DeleteItemArea"))
            {
                PlaySE(BlockSECtrl.SeType.Delete);
                Destroy(gameObject);
                return;
            }

            // Raycasts are re-enabled only when the frame stays in the editor.
            SetRaycastTargetFamily(true);
            // The new depth is the owning frame's depth plus one: under a depth-1 function frame
            // this becomes 2 and its children 3. With no owning frame, -1 + 1 = 0 and the depths
            // are left as they were.
            SetFrameLayerNoFamily(GetParentFrameLayerNo() + 1);
            PlaySE(BlockSECtrl.SeType.Drop);
        }

        /**
         * ドロップダウンの値が<c>ValueChange</c>したとき、値を<c>_kotonohaId</c>に代入
         */
        public void OnValueChangedDropdown()
        {
            // The dropdown index maps directly into conditionsInfoList, since the options were
            // built from it in order.
            _kotonohaId = conditionsInfoList[dropdown.value].Id;
        }

        #endregion
        /**
         * <summary>
         * どれだけBottom座標を上げられるか
         * </summary>
         * <returns>位置</returns>
         */
        private float GetFrameBottom()
        {
            // Forces a layout pass so that the offsets and sizes read below are current.
            Canvas.ForceUpdateCanvases();
            float p_offsetMax_y = -(parentFrame as RectTransform).offsetMax.y; //! 親
            float child_offsetMax_y = -(transform.parent as RectTransform).offsetMax.y; //! 一層目の移動指定
            float localPosition_y = -transform.localPosition.y; //! 自分のBottom
            float sizeDelta_y = (transform as RectTransform).sizeDelta.y; //! 自分の高さ
            // UI Y grows downward here, so each term is negated. parentFrame offsetMax.y -10,
            // parent offsetMax.y -5, localPosition.y -40 and height 60 give 10 + 5 + 40 + 60 =
            // 115.
            return p_offsetMax_y + child_offsetMax_y + localPosition_y + sizeDelta_y;
        }

        /**
         * 一回ハイライトしたくなったらハイライトするんじゃー
         */
        public void SetHighlight(bool isHighlight)
        {
            // The base colour is captured on the first call only, so unhighlighting returns the
            // image to the colour it had at that moment.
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
        /// True while no condition has been chosen; set by SetDropdownItems and cleared by
        /// OnClickExplainButton.
        /// </summary>
        private bool isShowExplain;

        /// <summary>
        /// Recurses through nested frames; step items get their own SetAlpha. Only the frame image,
        /// title and explain text change alpha here.
        /// </summary>
        public void SetAlphaFamily(float alpha)
        {
            SetAlpha(alpha);

            foreach (Transform child in stepItemRoom.transform)
            {
                var item = child.GetComponent<StepItemCtrl>();
                var frame = child.GetComponent<ConditionsFrameCtrl>();
                if (item != null)
                {
                    item.SetAlpha(alpha);
                }

                if (frame != null)
                {
                    frame.SetAlphaFamily(alpha);
                }
            }
        }

        /// <summary>
        /// Only the alpha channel changes; the RGB of each colour is kept.
        /// </summary>
        private void SetAlpha(float alpha)
        {
            var frameAlpha = image.color;
            frameAlpha.a = alpha;
            image.color = frameAlpha;
            
            var titleAlpha = tmpTitle.color;
            titleAlpha.a = alpha;
            tmpTitle.color = titleAlpha;
            
            var explainAlpha = tmpExplain.color;
            explainAlpha.a = alpha;
            tmpExplain.color = explainAlpha;
        }


        /**
         * <summary>
         * 自分がどれだけの入れ子かを調査
         * </summary>
         * <param name="generation">現時点での入れ子個数</param>
         * <returns>変更後の入れ子個数</returns>
         */
        public int GetHaveGenerationCount(int generation = 1)
        {
            // The level count rises once per level that contains child frames, and the running
            // total is passed into each child. Two empty sibling child frames under a frame still
            // give 2.
            bool isFoundChild = false;
            foreach (Transform child in stepItemRoom.transform)
            {
                var IfFrame = child.GetComponent<ConditionsFrameCtrl>();
                if (IfFrame != null)
                {
                    if (!isFoundChild)
                    {
                        generation++;
                        isFoundChild = true;
                    }

                    generation = IfFrame.GetHaveGenerationCount(generation);
                }
            }

            return generation;
        }

        /// <summary>
        /// Only frame images are toggled, recursively; step items keep their raycast setting.
        /// </summary>
        public void SetRaycastTargetFamily(bool isRaycastTarget)
        {
            image.raycastTarget = isRaycastTarget;
            foreach (Transform child in stepItemRoom.transform)
            {
                var conditionsFrame = child.GetComponent<ConditionsFrameCtrl>();
                if (conditionsFrame != null)
                {
                    conditionsFrame.SetRaycastTargetFamily(isRaycastTarget);
                }
            }
        }

        private void SetFrameLayerNoFamily(int frameLayerNo)
        {
            // A non-positive depth, as produced when no owning frame is found, leaves this
            // subtree's depths unchanged.
            if (frameLayerNo <= 0)
            {
                return;
            }

            this.frameLayerNo = frameLayerNo;
            foreach (Transform child in stepItemRoom.transform)
            {
                var childIfFrame = child.GetComponent<ConditionsFrameCtrl>();
                if (childIfFrame != null)
                {
                    childIfFrame.SetFrameLayerNoFamily(frameLayerNo + 1);
                }
            }
        }

        /**
         * <summary>
         * このフレームの親フレームの階層数を調べる、親フレームが見つからなかったら<c>-1</c>を返す
         * </summary>
         * <returns>親フレームの階層数</returns>
         */
        private int GetParentFrameLayerNo()
        {
            int frameLayerNo = -1;
            // Assumes the frame sits in a stepItemRoom whose parent is the owning frame, so the
            // owner is two levels up.
            var parentFunctionFrame = transform.parent.parent.GetComponent<FunctionFrameCtrl>();
            var parentIfFrame = transform.parent.parent.GetComponent<ConditionsFrameCtrl>();

            //! 親が<c>FunctionFrame</c>または<c>IfFrame</c>の場合はその階層数、どちらでもなければ<c>-1</c>
            if (parentFunctionFrame != null)
            {
                frameLayerNo = parentFunctionFrame.frameLayerNo;
            }
            else if (parentIfFrame != null)
            {
                frameLayerNo = parentIfFrame.frameLayerNo;
            }

            return frameLayerNo;
        }

        /**
         * <summary>条件式の生成時や設定切り替えで枠の色を変えられるように色代入は別メソッドに</summary>
         * <param name="kotonohaType">条件式か</param>
         */
        public void SetFrameColor(KotonohaIdManager.KotonohaType kotonohaType)
        {
            // If gets colorFrameIf; any other type, Loop included, gets colorFrameFor. startColor
            // records the result.
            FrameColor = (kotonohaType == KotonohaIdManager.KotonohaType.If) ? colorFrameIf : colorFrameFor;
            startColor = FrameColor;
        }

        /**
         * <summary>プログラムの効果音再生</summary>
         * <param name="seType">コマンドから来た</param>
         */
        private void PlaySE(BlockSECtrl.SeType seType)
        {
            // A fresh sound object is instantiated on every call, even for an unhandled type,
            // which returns without playing.
            var blockSE = Instantiate(prefabBlockSE).GetComponent<BlockSECtrl>();
            switch (seType)
            {
                case BlockSECtrl.SeType.Grab: blockSE.PlayAudioBlockGrab();
                    break;
                case BlockSECtrl.SeType.Drop: blockSE.PlayAudioBlockDrop();
                    break;
                case BlockSECtrl.SeType.Delete: blockSE.PlayAudioBlockDelete();
                    break;
                default: return;
            }
        }

        #region 疑問符クリック

        /**
         * <summary>疑問符のボタンをクリックしたとき処理が走る</summary>
         */
        public void OnClickExplainButton()
        {
            // Unlocks the dropdown and opens it. isShowExplain is cleared even if the user closes
            // the dropdown without choosing, in which case _kotonohaId stays at the first entry
            // set in SetDropdownItems.
            dropdown.interactable = true;
            objExplainButton.SetActive(false);
            dropdown.Show();
            tmpTitle.gameObject.SetActive(true);

            isShowExplain = false;
        }

        #endregion
        public void OnPointerDown(PointerEventData eventData)
        {
            // Only the hover copy reacts; it asks the base frame to end the drag.
            if (gameObject.CompareTag("HoverObject"))
            {
                // Ending through the base reuses its isDragging guard, and the base's OnEndDrag
                // destroys this hover copy.
                objBase.GetComponent<ConditionsFrameCtrl>().OnEndDrag(eventData);
            }
        }
    }
}
