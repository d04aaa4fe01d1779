/*
 * Holds the blocks of one function in its stepItemRoom and creates the order items and If/Loop
 * frames placed there. GetProgramCode flattens those children into a StepData list headed by a
 * Function entry, recursing into condition frames. SetFunctionFrameInfo gives the frame its id and
 * hash; the main function is coloured apart and has its FrameDelete disabled. Child frames are
 * given a depth one above this frame's frameLayerNo.
 */
using System.Collections.Generic;
using TELRIRIX.ProgLink.Common;
using static TELRIRIX.ProgLink.Common.KotonohaIdManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.ProgramForm
{
    /**
     * <summary>関数編集での枠制御クラス</summary>
     */
    public class FunctionFrameCtrl : MonoBehaviour
    {
        //! [SerializeField]コンポーネント
        [SerializeField] private TextMeshProUGUI tmpLabel;
        //! Publicインスペクタ
        [SerializeField] Color colorMainFrame = Color.white;
        [SerializeField] Color colorNormalFrame = Color.white;

        public GameObject prefabIfFrame;
        public GameObject prefabStepItem;
        public Transform stepItemRoom;
        /// <summary>
        /// Default label text, written to the label in Start unless the FunctionName property
        /// changes it.
        /// </summary>
        [HideInInspector] public string functionName = "メイン";

        /// <summary>
        /// Defaults to the main function's id; SetFunctionFrameInfo overwrites it.
        /// </summary>
        [HideInInspector] public KotonohaIdManager.KotonohaId kotonohaId = KotonohaIdManager.KotonohaId.FuncMain;

        /// <summary>
        /// The setter also updates the label, so assigning through the property takes effect
        /// immediately.
        /// </summary>
        public string FunctionName
        {
            get { return functionName; }
            set
            {
                functionName = value;
                tmpLabel.text = functionName;
            }
        }

        /// <summary>
        /// Set by SetFunctionFrameInfo and written into the header StepData.
        /// </summary>
        [HideInInspector] public int hashCode;
        /// <summary>
        /// Function frames sit at depth 1, so their condition frames start at 2.
        /// </summary>
        [HideInInspector] public int frameLayerNo = 1; //! フレームが繰り返される階層
        private Color colorFrame;

        /**
         * <summary>オブジェクトが始まったとき、関数名を表示領域に書き込む</summary>
         */
        private void Start()
        {
            tmpLabel.text = functionName;
        }


        #region 横断的に使われるメソッド

        /**
         * <summary>
         * 受け渡し関連メソッド<br/>
         * 関数の中の1つ目の命令ブロック生成<c>ItemCtrl</c>
         * </summary>
         * <param name="kotonohaId">コトノハID</param>
         * <param name="posY">配置位置、<c>float.MaxValue</c>のとき置きたいオブジェクトの最下部</param>
         * <param name="isFunctionCall">関数コールか判定する</param>
         */
        public void AddOrder(KotonohaIdManager.KotonohaId kotonohaId, float posY, bool isFunctionCall)
        {
            //! 生成物
            GameObject stepItem = Instantiate(prefabStepItem, stepItemRoom);
            string name = GetRubyName(kotonohaId);
            stepItem.name = $"StepItem_{(int)kotonohaId:000}" + kotonohaId;
            stepItem.GetComponent<StepItemCtrl>().Title = name;
            stepItem.GetComponent<StepItemCtrl>().KotonohaType = KotonohaIdManager.KotonohaType.Order;
            stepItem.GetComponent<StepItemCtrl>().KotonohaId = kotonohaId;
            stepItem.GetComponent<StepItemCtrl>().hashCode = stepItem.GetInstanceID();
            stepItem.GetComponent<StepItemCtrl>().isFunctionCall = isFunctionCall;

            if (isFunctionCall)
            {
                stepItem.GetComponent<StepItemCtrl>().SetColorFunctionCall();
            }

            //! コマンドが最後尾なら<c>posY = float.MaxValue</c>、最後尾以外なら<c>posY = コマンド位置の下端</c>
            if (posY == float.MaxValue)
            {
                stepItem.transform.SetAsLastSibling();
                return;
            }

            stepItem.transform.position = Vector3.up * posY;
            PFCommon.SortStepItem(stepItemRoom);
        }

        /**
         * <summary>
         * 受け渡し関連メソッド<br/>
         * 関数の中の条件フレーム生成<c>ConditionsFrameCtrl</c>
         * </summary>
         * <param name="kotonohaType">コトノハの種類</param>
         * <param name="kotonohaId">コトノハID</param>
         * <param name="optionList">制御文用の<c>List</c></param>
         * <param name="posY">配置位置、<c>float.MaxValue</c>のとき置きたいオブジェクトの最下部</param>
         * <returns>生成した制御枠の<c>Transform</c></returns>
         */
        public Transform AddConditionsFrame(KotonohaIdManager.KotonohaType kotonohaType, KotonohaIdManager.KotonohaId kotonohaId, List<ConditionsInfo> optionList, float posY)
        {
            //! 引数kotonohaTypeがif文でもforでもなかったら制御枠を生成しない
            if (kotonohaType != KotonohaIdManager.KotonohaType.If && kotonohaType != KotonohaIdManager.KotonohaType.Loop)
            {
                return null;
            }

            // Both If and Loop use prefabIfFrame; only the name and the colour differ.
            var conditionsFrame = Instantiate(prefabIfFrame, stepItemRoom);
            conditionsFrame.name = kotonohaType == KotonohaIdManager.KotonohaType.If ? "IF" : "FOR";
            var conditionsFrameCtrl = conditionsFrame.GetComponent<ConditionsFrameCtrl>();

            // The child frame records this frame as parentFrame for its GetFrameBottom.
            conditionsFrameCtrl.parentFrame = gameObject.transform;
            conditionsFrameCtrl._kotonohaType = kotonohaType;
            conditionsFrameCtrl.hashCode = conditionsFrame.GetInstanceID();
            //! FrameColorを変更、startColorを変更
            conditionsFrameCtrl.SetFrameColor(kotonohaType);
            conditionsFrameCtrl.SetDropdownItems(kotonohaId, optionList);
            // Depth 1 here gives the new frame depth 2.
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
            // Function header; its blockSize is filled in after the children are collected.
            stepData.Add(new StepData(KotonohaIdManager.KotonohaType.Function, kotonohaId, 0, hashCode));

            for (int i = 0; i < stepItemRoom.childCount; i++)
            {
                if (stepItemRoom.GetChild(i).GetComponent<ConditionsFrameCtrl>() != null)
                {
                    var d = stepItemRoom.GetChild(i).GetComponent<ConditionsFrameCtrl>().GetProgramCode();
                    // A condition frame still waiting for a condition makes the whole function
                    // produce null.
                    if (d == null)
                    {
                        return null;
                    }

                    stepData.AddRange(d);
                    // A child that is a condition frame is never also read as a step item.
                    continue;
                }

                // Every child that is not a condition frame must carry a StepItemCtrl, or the next
                // line fails on null.
                var stepItemCtrl = stepItemRoom.GetChild(i).GetComponent<StepItemCtrl>();
                stepData.Add(new StepData(stepItemCtrl.KotonohaType, stepItemCtrl.KotonohaId, 1, stepItemCtrl.hashCode, null, stepItemCtrl.isFunctionCall));
            }

            //! この制御枠のブロック数を調べてstepData[0]に代入
            stepData[0].blockSize = stepData.Count;
            return stepData;
        }

        /**
         * <summary>
         * 受け渡し関連メソッド<br/>
         * <c>Frame</c>の1番下のY座標を返す
         * </summary>
         * <returns>float型</returns>
         */
        public float GetFrameBottom()
        {
            // Forces layout so the height is current; localPosition.y -30 and height 200 give 230.
            Canvas.ForceUpdateCanvases();
            float localPosition_y = -transform.localPosition.y;
            float sizeDelta_y = (transform as RectTransform).sizeDelta.y;
            return localPosition_y + sizeDelta_y;
        }

        //! ハイライト制御
        private bool isFirstCallSetHighlight = true;
        private Color baseColor;
        /**
         * <summary>
         * <c>FunctionCallオブジェクト</c>の情報を受け取る
         * 引数で受け取った情報を書き込むだけ
         * </summary>
         * <param name="kotonohaId">コトノハID</param>
         * <param name="hashCode">Hashコード</param>
         */
        public void SetFunctionFrameInfo(KotonohaIdManager.KotonohaId kotonohaId, int hashCode)
        {
            //! 受け取った情報を書き込む
            name = "FunctionFrame_" + $"{(int)kotonohaId:000}" + kotonohaId;
            this.kotonohaId = kotonohaId;
            this.hashCode = hashCode;

            // The main function gets its own colour and has FrameDelete disabled, so it cannot be
            // dragged or deleted. The return skips the normal colour.
            if (kotonohaId == KotonohaIdManager.KotonohaId.FuncMain)
            {
                colorFrame = colorMainFrame;
                GetComponent<Image>().color = colorFrame;
                GetComponent<FrameDelete>().enabled = false;
                return;
            }

            SetColorNormalFrame();
        }

        /**
        * 一回ハイライトしたくなったら持っているColorをハイライト用の色に変更するぞ
        */
        public void SetHighlight(bool isHighlight)
        {
            // Captures the image colour once, on the first call; later unhighlights return to that
            // colour.
            if (isFirstCallSetHighlight)
            {
                isFirstCallSetHighlight = false;
                baseColor = GetComponent<Image>().color;
            }
            GetComponent<Image>().color = isHighlight ? ConfigManager.ColorHighlight : baseColor;
        }

        /**
         * <summary>外部スクリプトから通常フレームの色を変えたいときに呼び出す関数</summary>
         */
        public void SetColorNormalFrame()
        {
            // Also used on the FrameDelete hover clone, so it recolours that copy.
            colorFrame = colorNormalFrame;
            GetComponent<Image>().color = colorFrame;
        }

        #endregion
    }
}
