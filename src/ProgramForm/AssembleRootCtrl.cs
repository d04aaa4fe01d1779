/*
 * Holds the assembly area, whose direct children are function frames, and converts between those
 * frames and a flat list of StepData. GetProgramCode joins each frame's steps in child order.
 * SaveKotonoha turns that list into JSON and stores it through SaveDataManager, keyed by player,
 * stage and level. LoadKotonoha clears the area and rebuilds it from the stored list through
 * SetKotonohaBlock. CheckProgramSaved compares the current list with the stored one. Blocks are
 * added by handing off to FunctionFrameCtrl or ConditionsFrameCtrl, and StepData inside
 * KotonohaStepList is the saved shape.
 */
using TELRIRIX.ProgLink.Common;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static TELRIRIX.ProgLink.Common.KotonohaIdManager;

namespace TELRIRIX.ProgLink.ProgramForm
{
    /// <summary>
    /// 組み立て用のフォームを管理する
    /// </summary>
    public class AssembleRootCtrl : MonoBehaviour
    {
        /// <summary>
        /// Instantiated as a direct child for each function frame; every direct child is later read
        /// through its FunctionFrameCtrl component.
        /// </summary>
        public GameObject prefabFunctionFrame;
        public ScrollRect scrollRect;

        //条件選択フォーム
        public GameObject prefabConditionsFrame;



		/// <summary>
		/// 関数コトノハ or 条件コトノハの、関数フレーム内に(ブロック)を追加する
		/// </summary>
		public void AddOrderItem(KotonohaId kotonohaId, FunctionFrameCtrl functionFrameCtrl, float posY, bool isFunctionCall = false)
        {
            // When a layout is rebuilt, SetKotonohaBlock passes float.MaxValue for posY.
            functionFrameCtrl.AddOrder(kotonohaId, posY, isFunctionCall);
        }

        /// <summary>
        /// Same as above, but adds the order inside an if or loop frame rather than a function
        /// frame.
        /// </summary>
        public void AddOrderItem(KotonohaId kotonohaId, ConditionsFrameCtrl conditionsFrameCtrl, float posY, bool isFunctionCall = false)
        {
            conditionsFrameCtrl.AddOrder(kotonohaId, posY, isFunctionCall);
        }

        public Transform AddConditionsFrame(KotonohaType kotonohaType, KotonohaId kotonohaId, List<ConditionsInfo> dropdownItemList, FunctionFrameCtrl functionFrameCtrl, float posY)
        {
            return functionFrameCtrl.AddConditionsFrame(kotonohaType, kotonohaId, dropdownItemList, posY);
        }

        public Transform AddConditionsFrame(KotonohaType kotonohaType, KotonohaId kotonohaId, List<ConditionsInfo> dropdownItemList, ConditionsFrameCtrl conditionsFrameCtrl, float posY)
        {
            // Only this overload hands over prefabConditionsFrame; the function-frame overload
            // passes no prefab.
            return conditionsFrameCtrl.AddConditionsFrame(kotonohaType,kotonohaId, dropdownItemList, prefabConditionsFrame,posY);
        }

        public void AddMainFunctionFrame()
        {
            GameObject obj = Instantiate(prefabFunctionFrame, this.transform);
            // The main frame is given FuncMain and 0, while AddFunctionFrame passes the new
            // object's instance ID as the second value.
            obj.GetComponent<FunctionFrameCtrl>().SetFunctionFrameInfo(KotonohaId.FuncMain, 0);
        }

        //関数フレームの追加
        public Transform AddFunctionFrame(KotonohaId kotonohaId)
        {
            string functionName = KotonohaIdManager.GetRubyName(kotonohaId);
            // The display name has its line breaks stripped before it is assigned to the frame.
            functionName = ProgLinkCommon.RemoveNewLine(functionName);

            // The id is zero-padded to three digits and followed by the enum name, so an id with
            // value 7 gives "FunctionFrame_007" plus that name.
            string hierarchyName = $"FunctionFrame_{((int)kotonohaId).ToString("000")}{kotonohaId.ToString()}";
            // If a child with this name already exists, nothing is created and null is returned;
            // callers must check for null.
            if(transform.Find(hierarchyName) != null)
            {
                return null;
            }

            GameObject obj = Instantiate(prefabFunctionFrame, this.transform);
            obj.GetComponent<FunctionFrameCtrl>().functionName = functionName;
            obj.GetComponent<FunctionFrameCtrl>().SetFunctionFrameInfo(kotonohaId,obj.GetInstanceID());

            return obj.transform;
        }

        //組み立て並列した関数をすべて消す
        public void DeleteBlockAll()
        {
            // Goes from the last child to the first because DestroyImmediate removes a child at
            // once and shifts the indices. The removal is immediate, not deferred, so a rebuild in
            // the same frame does not find the old frames through transform.Find.
            for (int i = transform.childCount - 1; 0 <= i; i--)
            {
                DestroyImmediate(transform.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// プログラムの足場に接続しているブロックのコードを取得
        /// </summary>
        public List<StepData> GetProgramCode()
        {
            List<StepData> kotonohaStepDataList = new List<StepData>();

            // Every direct child must carry a FunctionFrameCtrl, and frames are joined in
            // hierarchy order.
            for (int i = 0;i < this.transform.childCount;i ++)
            {
                List<StepData> functionFrameCode = this.transform.GetChild(i).GetComponent<FunctionFrameCtrl>().GetProgramCode();
                if(functionFrameCode == null)
                {
                    // If any one frame cannot produce code, the whole result is null and the steps
                    // collected so far are dropped.
                    return null;
                }
                kotonohaStepDataList.AddRange(functionFrameCode);
            }

            return kotonohaStepDataList;
        }

        /// <summary>
        /// プログラムの足場に接続しているコトノハを配置を保存する
        /// </summary>
        /// <returns></returns>
        public bool SaveKotonoha(StageIdManager.StageIdEnum stageId, StageIdManager.StageLevelEnum stageLevel)
        {
            // A null result here means at least one frame could not produce its code.
            List<StepData> assembleStepDataList = GetProgramCode();
            //プログラムが入っていない場合は保存しない
            if(assembleStepDataList == null)
            {
                Debug.LogWarning("データ保存に失敗しました");
                return false;
            }

            // The list is wrapped in an object because JsonUtility does not serialize a list at
            // the top level.
            KotonohaStepList kotonohaStepList = new KotonohaStepList(assembleStepDataList);
            string json = JsonUtility.ToJson(kotonohaStepList);                               // インスタンスを Json 形式に変換
            SaveDataManager.SaveKotonohaStepList(ConfigManager.PlayerID, stageId, stageLevel, json);

            return true;
        }

        /// <summary>
        /// 保存したコトノハの配置を読み込む
        /// </summary>
        /// <returns></returns>
        public void LoadKotonoha(StageIdManager.StageIdEnum stageId, StageIdManager.StageLevelEnum stageLevel)
        {
            string json = SaveDataManager.LoadKotonohaStepList(ConfigManager.PlayerID, stageId, stageLevel);
            // An empty string means nothing is stored, and the current layout is left as it is.
            if(json.Length == 0)
            {
                return;
            }

            // The JSON is parsed before the current blocks are deleted. The rebuild then starts
            // with a null parent and a block size of 0.
            KotonohaStepList kotonohaStepListLoad = JsonUtility.FromJson<KotonohaStepList>(json);             //   Json 形式からインスタンスに変換

            //現在の配置を消す
            DeleteBlockAll();

            //ブロックのセット
            SetKotonohaBlock(kotonohaStepListLoad.kotonohaStepList,null,0);
        }

        /// <summary>
        /// 現在のプログラム配置が保存されているかどうか調べる
        /// </summary>
        /// <returns>保存されているかどうか</returns>
        public bool CheckProgramSaved(StageIdManager.StageIdEnum stageId, StageIdManager.StageLevelEnum stageLevel)
        {
            //保存されているデータを読み込む
            string json = SaveDataManager.LoadKotonohaStepList(ConfigManager.PlayerID, stageId, stageLevel);                                                     //   Json 形式からインスタンスに変換
            // A null result is treated as meaning that no layout is stored.
            KotonohaStepList kotonohaStepListLoad = JsonUtility.FromJson<KotonohaStepList>(json);             

            //現在配置されているプログラムデータを取得
            List<StepData> assembleStepDataList = GetProgramCode();

            //終了対象外
            if (assembleStepDataList == null)
            {
                // If the current layout cannot be read, it counts as not saved.
                return false;
            }

            //配置初期化状態は、保存無しと同じ扱い
            if(assembleStepDataList.Count <= 1 && kotonohaStepListLoad == null)
            {
                // When there is at most one current step and nothing is stored, the layout counts
                // as saved.
                return true;
            }

            //保存無し
            if(kotonohaStepListLoad == null)
            {
                return false;
            }

            //保存されている配置数と現在配置数が一致するか
            if(kotonohaStepListLoad.kotonohaStepList.Count != assembleStepDataList.Count)
            {
                // A different number of steps settles the result without comparing any ids.
                return false;
            }

            
            //保存されているそれぞれのコトノハ配置と、現在のコトノハ配置が一致するか
            for(int i = 0;i < assembleStepDataList.Count;i ++)
            {
                // Only the ids are compared, position by position; type, block size, dropdown
                // conditions and call flags are not compared.
                if(kotonohaStepListLoad.kotonohaStepList[i].kotonohaId != assembleStepDataList[i].kotonohaId)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// コトノハを配置する
        /// </summary>
        /// <param name="stepDataList"></param>
        private void SetKotonohaBlock(List<StepData> stepDataList,Transform parent,int blockSize)
        {
            // The list is flat. A container's blockSize counts the container itself plus every
            // step nested inside it. For example, [Function (4), If (2), A, B] creates the
            // function frame and recurses on [If, A, B]. Inside that call, If takes [A] and skips
            // one step, so B goes into the function frame. Back at the outer level, i jumps past
            // all three nested steps.
            for (int i = 0; i < stepDataList.Count; i++)
            {
                StepData stepData = stepDataList[i];

                //命令コトノハ
                FunctionFrameCtrl functionFrameCtrl;
                //条件分岐・ループコトノハ
                ConditionsFrameCtrl conditionsFrameCtrl;
                switch (stepData.kotonohaType)
                {
                    case KotonohaType.Order:
                        // An order is placed into whichever frame type the parent has; if the
                        // parent has neither, the step is skipped.
                        functionFrameCtrl = parent.GetComponent<FunctionFrameCtrl>();
                        conditionsFrameCtrl = parent.GetComponent<ConditionsFrameCtrl>();

                        if(functionFrameCtrl != null)
                        {
                            AddOrderItem(stepData.kotonohaId, functionFrameCtrl, float.MaxValue,stepData.isFunctionCall);
                        }
                        else if(conditionsFrameCtrl != null)
                        {
                            AddOrderItem(stepData.kotonohaId, conditionsFrameCtrl, float.MaxValue, stepData.isFunctionCall);
                        }
                        break;

                    case KotonohaType.If:
                    case KotonohaType.Loop:
                        functionFrameCtrl = parent.GetComponent<FunctionFrameCtrl>();
                        conditionsFrameCtrl = parent.GetComponent<ConditionsFrameCtrl>();

                        if(functionFrameCtrl != null)
                        {
                            Transform conditionsFrameTF = AddConditionsFrame(stepData.kotonohaType,stepData.kotonohaId, stepData.conditionsInfoList, functionFrameCtrl, float.MaxValue);

                            if (conditionsFrameTF != null)
                            {
                                //条件フレーム内に配置するコトノハをとってくる
                                List<StepData> conditionsBlockStepDataList = stepDataList.GetRange(i + 1, stepData.blockSize - 1);
                                // The sub-range is placed inside the new conditions frame. Then i
                                // advances past it so those steps are not placed a second time at
                                // this level.
                                SetKotonohaBlock(conditionsBlockStepDataList, conditionsFrameTF, stepData.blockSize - 1);

                                //ステップを開始したブロック数戻す(条件ブロックの中にあるコトノハはすでに埋めたから、外枠のコトノハの配置先を探す必要が無い。)
                                i += (stepData.blockSize - 1);
                            }
                        }
                        else if (conditionsFrameCtrl != null)
                        {
                            Transform conditionsFrameTF = AddConditionsFrame(stepData.kotonohaType, stepData.kotonohaId, stepData.conditionsInfoList, conditionsFrameCtrl, float.MaxValue);

                            if (conditionsFrameTF != null)
                            {
                                //条件フレーム内に配置するコトノハをとってくる
                                List<StepData> conditionsBlockStepDataList = stepDataList.GetRange(i + 1, stepData.blockSize - 1);
                                SetKotonohaBlock(conditionsBlockStepDataList, conditionsFrameTF, stepData.blockSize - 1);

                                //ステップを開始したブロック数戻す(条件ブロックの中にあるコトノハはすでに埋めたから、外枠のコトノハの配置先を探す必要が無い。)
                                i += (stepData.blockSize - 1);
                            }
                        }
                        
                        break;

                    case KotonohaType.Function:

                        //関数一覧を見て、関数を配置する席がないか確認する
                        Transform functionFrameTF = AddFunctionFrame(stepData.kotonohaId);
                        // If AddFunctionFrame returned null because a frame with that name exists,
                        // i is not advanced, and the following steps are handled at this level.
                        if (functionFrameTF != null)
                        {
                            //条件フレーム内に配置するコトノハをとってくる
                            List<StepData> conditionsBlockStepDataList = stepDataList.GetRange(i + 1, stepData.blockSize - 1);
                            // The function's body steps go into its newly created frame.
                            SetKotonohaBlock(conditionsBlockStepDataList, functionFrameTF, stepData.blockSize - 1);

                            //ステップを開始したブロック数戻す(条件ブロックの中にあるコトノハはすでに埋めたから、外枠のコトノハの配置先を探す必要が無い。)
                            i += (stepData.blockSize - 1);
                        }
                        break;
                 }
            }
        }

        //各条件を選択できる条件を設定する
        public void SetConditionsOptions(KotonohaType type, List<ConditionsInfo> listConditionsInfo)
        {
            // Logs the requested type and each child name, for tracing.
            Debug.Log("SetConditionsOptions type:" + type);
            foreach (Transform c in transform)
            {
                Debug.Log("child:" + c.name);
                SetConditionsOptionsLoop(c, type, listConditionsInfo);
            }
        }
        /// <summary>
        /// Walks the block tree in depth order. Function frames are searched only through their
        /// stepItemRoom. Conditions frames are updated when their type matches and are then
        /// searched. Any other block ends that branch.
        /// </summary>
        private void SetConditionsOptionsLoop(Transform t, KotonohaType type, List<ConditionsInfo> listConditionsInfo)
        {
            FunctionFrameCtrl functionFrameCtrl = t.GetComponent<FunctionFrameCtrl>();
            ConditionsFrameCtrl conditionsFrameCtrl = t.GetComponent<ConditionsFrameCtrl>();

            //関数ならその中を探す
            if(functionFrameCtrl != null)
            {
                foreach (Transform c in functionFrameCtrl.stepItemRoom)
                {
                    SetConditionsOptionsLoop(c, type, listConditionsInfo);
                }
            }//条件分岐 or ループなら
            else if (conditionsFrameCtrl != null)
            {
                // Only frames of the requested kind, if or loop, get the new dropdown items, each
                // keeping its own id.
                if (conditionsFrameCtrl._kotonohaType == type)
                {
                    conditionsFrameCtrl.SetDropdownItems(conditionsFrameCtrl._kotonohaId, listConditionsInfo);
                }

                //更にその中を探す
                foreach (Transform c in conditionsFrameCtrl.stepItemRoom)
                {
                    SetConditionsOptionsLoop(c, type, listConditionsInfo);
                }
            }
        }

        /// <summary>
        /// メイン関数に接続しているプログラム配置個数を取得
        /// </summary>
        /// <returns></returns>
        public int GetMainFunctionChildCount()
        {
            // Treats the first child as the main frame, which holds when AddMainFunctionFrame ran
            // on an empty area.
            Transform mainFunction = this.transform.childCount > 0 ? this.transform.GetChild(0) : null;

            if(mainFunction == null)
            {
                return 0;
            }

            return mainFunction.GetComponent<FunctionFrameCtrl>().stepItemRoom.childCount;
        }

        /// <summary>
        /// 対象オブジェクト以下にブロックをつかめるかどうか変更する
        /// </summary>
        /// <param name="isRaycast"></param>
        public void SetRaycastCanvasGroup(bool isRaycast)
        {
            // Turning raycasts off with the CanvasGroup stops pointer input on every block below
            // this object.
            this.GetComponent<CanvasGroup>().blocksRaycasts = isRaycast;
        }

    }

    /// <summary>
    /// 保存するデータ
    /// </summary>
    [Serializable]
    public class KotonohaStepList
    {
        //コトノハの順番通りにリストに入れられるコトノハ情報
        public List<StepData> kotonohaStepList;

        /// <summary>
        /// Stores the given list itself, so later changes to that list show up in this object.
        /// </summary>
        public KotonohaStepList(List<StepData> kotonohaStepList)
        {
            this.kotonohaStepList = kotonohaStepList;
        }
    }

    [Serializable]
    public class StepData
    {
        /// <summary>
        /// Decides how SetKotonohaBlock places this step: as an order, as a condition or loop
        /// frame, or as a function frame.
        /// </summary>
        public KotonohaType kotonohaType;
        public KotonohaId kotonohaId;                        //ブロックにセットされているコトノハ
        /// <summary>
        /// Counts this block plus every step nested inside it; an order uses 1 when it has no
        /// nested steps.
        /// </summary>
        public int blockSize;                               //このブロックを配置するのに必要な枠数
        /// <summary>
        /// Carried in saved data but not compared when checking whether the layout is saved.
        /// </summary>
        public int hashCode;                                //Instantiate から取得できるhash

        //条件分岐のドロップダウンに使われている条件
        public List<ConditionsInfo> conditionsInfoList;

        //命令コトノハを使っているかどうか
        public bool isFunctionCall;

        //外枠を閉じるか開くかする分岐点
        public bool isEndBlock;

        //コトノハ名
        public string Name
        {
            // Computed on every read, and it is not a field, so JsonUtility does not serialize it.
            get { return KotonohaIdManager.GetRubyName(kotonohaId); }
        }

        /// <summary>
        /// The last three values are optional: no dropdown conditions, not a function call, not an
        /// end block.
        /// </summary>
        public StepData(KotonohaType kotonohaType, KotonohaId kotonohaId,int blockSize,int hashCode,
            List<ConditionsInfo> conditionsInfoList = null,bool isFunctionCall = false,bool isEndBlock = false)
        {
            this.kotonohaType = kotonohaType;
            this.kotonohaId = kotonohaId;
            this.blockSize = blockSize;
            this.hashCode = hashCode;
            this.conditionsInfoList = conditionsInfoList;
            this.isFunctionCall = isFunctionCall;
            this.isEndBlock = isEndBlock;
        }

        //オブジェクトが持つ情報を文字化
        public override string ToString()
        {
            // Prints "null" when there are no conditions; otherwise it lists each condition as
            // id:name, inside parentheses.
            string itemDropdown = "null";
            //ドロップダウンの選択肢を記述しているならそれを文字化
            if (conditionsInfoList != null)
            {
                itemDropdown = "(";
                foreach (ConditionsInfo c in conditionsInfoList)
                {
                    itemDropdown += $"{c.Id.ToString()}:{KotonohaIdManager.GetRubyName(c.Id)}, ";
                }
                itemDropdown += ")";
            }

            // Line breaks are removed so that each step logs as a single line.
            return ProgLinkCommon.RemoveNewLine($"[Type:{kotonohaType.ToString()}, Id:{kotonohaId.ToString()}, Name:{KotonohaIdManager.GetRubyName(kotonohaId)}" +
                $", BlockSize:{this.blockSize.ToString()}, HashCode:{this.hashCode.ToString()}, DropdownItem:{itemDropdown}, FunctionCall:{isFunctionCall.ToString()}, EndBlock:{isEndBlock.ToString()}]");
        }
    }
}
