/*
 * Keeps each player's progress as a static list with one status entry per stage and mission level,
 * and saves it as JSON in PlayerPrefs under a key built from the player ID. InitStageStatus builds
 * the list from the IsExistStage matrix with every entry Locked except the first stage, and
 * LoadStageStatus either restores the saved list or falls back to that fresh one. Game code sets
 * NowStageId and NowStageLevel, then SetMissionSucceeded marks that pair Cleared, opens the
 * follow-on entries and saves. SetStartStage instead jumps progress to a preset point picked by a
 * dropdown index. All reads and writes go through GetStatus and SetStatus, and the remaining
 * static helpers map a stage id to its display name, scene name and next stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELRIRIX.ProgLink.Common
{
    /// <summary>
    /// ステージの管理用クラス
    /// プレイヤーが解放したステージを管理する
    /// </summary>
    public class StageIdManager
    {
        /// <summary>
        /// Saved data holds these values as integers, since JsonUtility writes enums by number, so
        /// renumbering them changes what existing saves mean. The numbers also fix the order of the
        /// list built in InitStageStatus, and LastUnlockStageId depends on that order. None and
        /// Tutorial_1 are never put into the list.
        /// </summary>
        public enum StageIdEnum
        {
            None = -1,
            Tutorial_1 = 0,
            Stage_1_1 = 1, //カラカラ街道 ノーマルミッション
            Stage_1_2 = 2, //すなのほこら ノーマルミッション
            Stage_1_3 = 3, //クモノスとりで
            Stage_1_4 = 4, //オアシス
            Stage_2_1 = 5, //ヒヤヒヤ街道 ノーマルミッション 
            Stage_2_2 = 6, //こおりのほこら ノーマルミッション 
            Stage_2_3 = 7, //トリカゴとりで
            Stage_2_4 = 8, //コールド池
            Stage_3_1 = 9, //ポカポカ街道 ノーマルミッション
            Stage_3_2 = 10, //はなのほこら
            Stage_3_3 = 11, //イヌゴヤとりで
            Stage_3_4 = 12, //フラワ湖
            Stage_Demo_1 = 13, //イットのさんぽ
        }

        /// <summary>
        /// Normal progression is Locked, then UnLockedFirst when a stage is opened by play, then
        /// UnLocked once SetStageStatusUnLockFirstToUnLock runs, then Cleared. Some entries skip
        /// UnLockedFirst and go straight to UnLocked. None is what GetStatus returns for a pair
        /// that has no entry.
        /// </summary>
        public enum StageStatusType
        {
            None = 0,
            Locked = 1,
            UnLockedFirst = 2,
            UnLocked = 3,
            Cleared = 4,
        }

        /// <summary>
        /// Which of these levels a stage actually has is decided by IsExistStage. None is the "no
        /// level" value that SetMissionSucceeded refuses to act on.
        /// </summary>
        public enum StageLevelEnum
        {
            None = 0,
            Normal = 1, //ノーマル
            Addition = 2,//追加
            Special = 3,//ミッション
        }

        /// <summary>
        /// Only held in NowPreviousStatus. Nothing in this class reads it.
        /// </summary>
        public enum PreviousStatusEnum
        {
            None = 0,
            Title = 1,
            StageSelect = 2,
        }

        /// <summary>
        /// Wrapper object that lets JsonUtility write and read the list, because JsonUtility needs
        /// an object at the top level rather than a bare List. The field name listStageStatus
        /// becomes the JSON key, so renaming it breaks loading of existing saves.
        /// </summary>
        [Serializable]
        public class StageStatusList
        {
            public List<StageStatus> listStageStatus;

            public StageStatusList(List<StageStatus> listStageStatus)
            {
                // Keeps the caller's list reference rather than a copy. The JSON reflects the
                // list's contents at the moment ToJson runs.
                this.listStageStatus = listStageStatus;

            }
        }

        /// <summary>
        /// One progress entry for a single (stage, level) pair. The public fields are what
        /// JsonUtility writes and reads back.
        /// </summary>
        [Serializable]
        public class StageStatus
        {
            public StageIdEnum id;
            public StageLevelEnum level;
            public StageStatusType status;

            //IDから各情報をセットするコンストラクタ
            public StageStatus(StageIdEnum id, StageLevelEnum level, StageStatusType status)
            {
                this.id = id;
                this.level = level;
                this.status = status;
            }
        }

        /// <summary>
        /// Must name the stage just played before SetMissionSucceeded is called. While it is None
        /// that method does nothing.
        /// </summary>
        public static StageIdEnum NowStageId = StageIdEnum.None;
        public static StageLevelEnum NowStageLevel = StageLevelEnum.None;

        /// <summary>
        /// Shared by every method here. SetStatus and GetStatus act on the first entry whose id and
        /// level match, so each pair is expected to appear once. LoadStageStatus replaces the whole
        /// list with the deserialized one.
        /// </summary>
        private static List<StageStatus> listStageStatus = new List<StageStatus>();

        /// <summary>
        /// Set and read by other code. This class never reads it.
        /// </summary>
        public static PreviousStatusEnum NowPreviousStatus = PreviousStatusEnum.None;

        //現在触ることができる最後のステージを返す
        public static StageIdEnum LastUnlockStageId
        {
            get
            {
                StageIdEnum lastStageId = StageIdEnum.None;
                // Walks entries in list order and stops at the first locked Normal mission. Traced
                // on a fresh save after clearing 1_1 and 1_2 Normal: 1_1 Normal Cleared gives 1_1,
                // 1_1 Special Locked still gives 1_1, 1_2 entries give 1_2, 1_3 Normal
                // UnLockedFirst gives 1_3, 1_4 is skipped, and 2_1 Normal Locked breaks. The
                // result is Stage_1_3.
                foreach (var item in listStageStatus)
                {
                    // The x_4 stages are passed over, so a locked one neither stops the scan nor
                    // becomes the result.
                    if (item.id != StageIdEnum.None
                        && item.id != StageIdEnum.Tutorial_1
                        && item.id != StageIdEnum.Stage_1_4
                        && item.id != StageIdEnum.Stage_2_4
                        && item.id != StageIdEnum.Stage_3_4)
                    {
                        // Only a Locked Normal entry ends the scan. A Locked Addition or Special
                        // entry still sets lastStageId to its stage id, which is always the same
                        // stage as the Normal entry before it in the initial ordering.
                        if (item.level == StageLevelEnum.Normal && item.status == StageStatusType.Locked) break;
                        lastStageId = item.id;
                    }
                }
                // None comes back when the list is empty or its first counted entry is a locked
                // Normal mission.
                return lastStageId;
            }
        }

        /// <summary>
        /// Discards all in-memory progress and immediately saves the fresh list under the current
        /// ConfigManager.PlayerID, overwriting that player's stored progress.
        /// </summary>
        public static void Init()
        {
            //ステージステータスの初期化

            //UnLockedFirstまでしかないのはプレイヤー操作によって次のステージを開放するため

            InitStageStatus();
        }

        /// <summary>
        /// Only marks the pair Cleared in memory. It neither opens follow-on stages nor saves; the
        /// change reaches PlayerPrefs only when a later method calls SaveStageStatus.
        /// </summary>
        public static void SetClearedAtStage(StageIdEnum stageId, StageLevelEnum stageLevel)
        {
            SetStatus(stageId, stageLevel, StageStatusType.Cleared);
        }

        //スタート地点用の関数
        public static void SetStartStage(int dropdownValue)
        {
            // Each index from 0 to 11 sets progress as if the player had played up to a given
            // point, and each case repeats the steps of the cases before it. Entries a case does
            // not name keep their current status. Any other value changes nothing but still
            // triggers the save below.
            switch (dropdownValue)
            {
                case 0: // ステージ未開放
                    SetStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    break;
                case 1: //カラカラ街道１解放済む
                    SetStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    break;
                case 2: //カラカラ街道２解放済み
                    SetStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_3, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    break;
                case 3: //カラカラ街道３解放済み
                    SetStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_3, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    break;
                case 4:
                    SetStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_3, StageLevelEnum.Normal, StageStatusType.Cleared);
                    // The guard keeps a Cleared oasis stage Cleared. Otherwise it becomes
                    // UnLocked, which, unlike case 3's UnLockedFirst, skips the first-open state.
                    if (GetStageStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    // Written without a guard here, so Stage_2_1's Addition mission becomes
                    // UnLockedFirst even if it was Cleared. Case 5 onward guard it and use
                    // UnLocked instead.
                    SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition, StageStatusType.UnLockedFirst);
                    SetStatus(StageIdEnum.Stage_2_2, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    break;
                case 5:
                    SetStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_3, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_2_2, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    break;
                case 6:
                    SetStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_3, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_2_2, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_2_3, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    break;
                case 7:
                    SetStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_3, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_2_2, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_2_3, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_2_4, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    SetStatus(StageIdEnum.Stage_3_1, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    break;
                case 8:
                    SetStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_3, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_2_2, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_2_3, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_2_4, StageLevelEnum.Normal) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_2_4, StageLevelEnum.Normal, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_3_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    // Same pattern as case 4: Stage_3_1's Addition mission is opened as
                    // UnLockedFirst without checking its current state.
                    SetStatus(StageIdEnum.Stage_3_1, StageLevelEnum.Addition, StageStatusType.UnLockedFirst);
                    SetStatus(StageIdEnum.Stage_3_2, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    break;
                case 9:
                    SetStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_3, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_2_2, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_2_3, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_2_4, StageLevelEnum.Normal) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_2_4, StageLevelEnum.Normal, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_3_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_3_1, StageLevelEnum.Addition) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_3_1, StageLevelEnum.Addition, StageStatusType.UnLocked);
                    // Identical to case 8 except that the Stage_3_1 Addition entry is guarded and
                    // set to UnLocked.
                    SetStatus(StageIdEnum.Stage_3_2, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    break;
                case 10:
                    SetStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_3, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_2_2, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_2_3, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_2_4, StageLevelEnum.Normal) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_2_4, StageLevelEnum.Normal, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_3_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_3_1, StageLevelEnum.Addition) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_3_1, StageLevelEnum.Addition, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_3_2, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_3_3, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    break;
                case 11:
                    SetStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_1_3, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_2_2, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_2_3, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_2_4, StageLevelEnum.Normal) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_2_4, StageLevelEnum.Normal, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_3_1, StageLevelEnum.Normal, StageStatusType.Cleared);
                    if (GetStageStatus(StageIdEnum.Stage_3_1, StageLevelEnum.Addition) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_3_1, StageLevelEnum.Addition, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_3_2, StageLevelEnum.Normal, StageStatusType.Cleared);
                    SetStatus(StageIdEnum.Stage_3_3, StageLevelEnum.Normal, StageStatusType.Cleared);
                    // Stage_3_4 follows the same guard rule as the other x_4 stages.
                    if (GetStageStatus(StageIdEnum.Stage_3_4, StageLevelEnum.Normal) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_3_4, StageLevelEnum.Normal, StageStatusType.UnLocked);
                    //スペシャルミッションだけ解放
                    SetStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Special, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Special, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_1_3, StageLevelEnum.Special, StageStatusType.UnLocked);

                    // These six Special entries are the same ones SetMissionSucceeded opens after
                    // Stage_3_3. Here they are set to UnLocked regardless of their current status.
                    SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Special, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_2_2, StageLevelEnum.Special, StageStatusType.UnLocked);
                    SetStatus(StageIdEnum.Stage_2_3, StageLevelEnum.Special, StageStatusType.UnLocked);
                    break;
            }

            // Runs for every dropdown value, including ones with no matching case, so the current
            // list is always written out.
            SaveStageStatus();
        }

        //ミッション達成時にストーリーのナンバーを取得してステージ解放する
        public static void SetMissionSucceeded()
        {
            // チュートリアル、デモステージは対象外
            if (NowStageId == StageIdEnum.None
                || NowStageLevel == StageLevelEnum.None
                || NowStageId == StageIdEnum.Tutorial_1
                || NowStageId == StageIdEnum.Stage_Demo_1)
                return;

            // Has no effect when the pair has no entry, but the switch below still runs on the
            // stage id.
            SetStatus(NowStageId, NowStageLevel, StageStatusType.Cleared);

            // Branches on the stage id only, so clearing any level of a stage, for example
            // Stage_2_1's Addition mission, runs the same unlock steps. Stages without a case,
            // such as the x_4 ones, are only marked and saved.
            switch (NowStageId)
            {
                case StageIdEnum.Stage_1_1:
                    // Opening only from Locked keeps replays from pushing a stage back. If 1_2 is
                    // already Cleared, clearing 1_1 again leaves it Cleared.
                    if (GetStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Normal) == StageStatusType.Locked)
                        SetStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    break;
                case StageIdEnum.Stage_1_2:
                    if (GetStatus(StageIdEnum.Stage_1_3, StageLevelEnum.Normal) == StageStatusType.Locked)
                        SetStatus(StageIdEnum.Stage_1_3, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    break;

                case StageIdEnum.Stage_2_1:
                    // Clearing the highway stage also opens its Addition mission as UnLocked,
                    // unless that mission is already Cleared.
                    if (GetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition, StageStatusType.UnLocked);

                    if (GetStatus(StageIdEnum.Stage_2_2, StageLevelEnum.Normal) == StageStatusType.Locked)
                        SetStatus(StageIdEnum.Stage_2_2, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    break;
                case StageIdEnum.Stage_2_2:
                    if (GetStatus(StageIdEnum.Stage_2_3, StageLevelEnum.Normal) == StageStatusType.Locked)
                        SetStatus(StageIdEnum.Stage_2_3, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    break;

                case StageIdEnum.Stage_3_1:
                    if (GetStatus(StageIdEnum.Stage_3_1, StageLevelEnum.Addition) != StageStatusType.Cleared)
                        SetStatus(StageIdEnum.Stage_3_1, StageLevelEnum.Addition, StageStatusType.UnLocked);

                    if (GetStatus(StageIdEnum.Stage_3_2, StageLevelEnum.Normal) == StageStatusType.Locked)
                        SetStatus(StageIdEnum.Stage_3_2, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    break;
                case StageIdEnum.Stage_3_2:
                    if (GetStatus(StageIdEnum.Stage_3_3, StageLevelEnum.Normal) == StageStatusType.Locked)
                        SetStatus(StageIdEnum.Stage_3_3, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    break;

                // The fort stage opens two things at once: its oasis stage and the first stage of
                // the next area. GetNextStageId reports only the oasis.
                case StageIdEnum.Stage_1_3:
                    if (GetStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal) == StageStatusType.Locked)
                        SetStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    if (GetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Normal) == StageStatusType.Locked)
                        SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    break;

                // Same pattern as the Stage_1_3 case: the fort opens its pond stage and the first
                // stage of area 3.
                case StageIdEnum.Stage_2_3:
                    if (GetStatus(StageIdEnum.Stage_2_4, StageLevelEnum.Normal) == StageStatusType.Locked)
                        SetStatus(StageIdEnum.Stage_2_4, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    if (GetStatus(StageIdEnum.Stage_3_1, StageLevelEnum.Normal) == StageStatusType.Locked)
                        SetStatus(StageIdEnum.Stage_3_1, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    break;

                // The last fort opens its lake stage plus the six Special missions that
                // IsExistStage allows. The Specials go straight from Locked to UnLocked.
                case StageIdEnum.Stage_3_3:
                    if (GetStatus(StageIdEnum.Stage_3_4, StageLevelEnum.Normal) == StageStatusType.Locked)
                        SetStatus(StageIdEnum.Stage_3_4, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
                    if (GetStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Special) == StageStatusType.Locked)
                        SetStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Special, StageStatusType.UnLocked);
                    if (GetStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Special) == StageStatusType.Locked)
                        SetStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Special, StageStatusType.UnLocked);
                    if (GetStatus(StageIdEnum.Stage_1_3, StageLevelEnum.Special) == StageStatusType.Locked)
                        SetStatus(StageIdEnum.Stage_1_3, StageLevelEnum.Special, StageStatusType.UnLocked);
                    if (GetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Special) == StageStatusType.Locked)
                        SetStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Special, StageStatusType.UnLocked);
                    if (GetStatus(StageIdEnum.Stage_2_2, StageLevelEnum.Special) == StageStatusType.Locked)
                        SetStatus(StageIdEnum.Stage_2_2, StageLevelEnum.Special, StageStatusType.UnLocked);
                    if (GetStatus(StageIdEnum.Stage_2_3, StageLevelEnum.Special) == StageStatusType.Locked)
                        SetStatus(StageIdEnum.Stage_2_3, StageLevelEnum.Special, StageStatusType.UnLocked);
                    break;
            }
            // Saves after every counted clear, including stages the switch does not handle.
            SaveStageStatus();
        }

        public static bool IsGameCompleted()
        {
            // Only Stage_3_3's Normal mission counts. Stage_3_4 and the Addition and Special
            // missions are not needed for this to return true.
            return GetStatus(StageIdEnum.Stage_3_3, StageLevelEnum.Normal) == StageStatusType.Cleared;
        }

        public static StageStatusType GetStageStatus(StageIdEnum stageId, StageLevelEnum stageLevel)
        {
            // Public read access. It returns None both for pairs outside the IsExistStage matrix
            // and for pairs missing from the list, such as Tutorial_1.
            return GetStatus(stageId, stageLevel);
        }

        public static void SetStageStatusUnLockFirstToUnLock(StageIdEnum stageId)
        {
            // Acts only on the Normal level and only from UnLockedFirst. It saves only when it
            // actually changes something, so calling it on other states does nothing.
            if (GetStatus(stageId, StageLevelEnum.Normal) == StageStatusType.UnLockedFirst)
            {
                SetStatus(stageId, StageLevelEnum.Normal, StageStatusType.UnLocked);
                SaveStageStatus();
            }
        }

        //ローカルセーブデータ取得用の関数
        public static string GetStageStatus(int playerId)
        {
            // Reads the raw saved JSON for any player id, not just the current one, and leaves the
            // in-memory list alone. It returns an empty string when that player has no key.
            string json = PlayerPrefs.GetString("ID" + playerId.ToString() + "_StageStatus", "");
            return json;
        }

        //セーブデータを復元
        public static void LoadStageStatus()
        {
            //戦線開放状態の読み込み
            string json = PlayerPrefs.GetString("ID" + ConfigManager.PlayerID.ToString() + "_StageStatus", "");
            // Fewer than 10 characters counts as having no save, which covers the empty-string
            // default. InitStageStatus then also writes a fresh save for this player.
            if (json.Length < 10)
            {
                //解放状態のデータがない場合は初期化処理
                InitStageStatus();
            }
            else
            {
                //解放状態のデータがある場合は各ステージの解放状態をセーブデータから復元
                // A list loaded from JSON holds only the entries that were saved. Pairs added to
                // IsExistStage later will be missing, GetStatus will return None for them, and
                // SetStatus will ignore them.
                listStageStatus = JsonUtility.FromJson<StageStatusList>(json).listStageStatus;
            }
        }

        //ステージの解放状態の初期化処理
        private static void InitStageStatus()
        {
            // Clears the list object in place, so any StageStatusList made earlier that shares
            // this reference also sees it emptied.
            listStageStatus.Clear();
            // Loops stages by id, then levels Normal, Addition, Special, adding only pairs allowed
            // by IsExistStage. This gives 21 entries in ascending stage order, which is the order
            // LastUnlockStageId scans.
            foreach (StageIdEnum id in Enum.GetValues(typeof(StageIdEnum)))
            {
                if (id == StageIdEnum.None || id == StageIdEnum.Tutorial_1) continue;
                foreach (StageLevelEnum level in Enum.GetValues(typeof(StageLevelEnum)))
                {
                    if (level == StageLevelEnum.None) continue;
                    if (IsExistStage(id, level))
                        listStageStatus.Add(new StageStatus(id, level, StageStatusType.Locked));
                }
            }
            // Only the first highway stage starts open. Everything else stays Locked until
            // SetMissionSucceeded or SetStartStage opens it.
            SetStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Normal, StageStatusType.UnLockedFirst);
            SaveStageStatus();
        }

        /*
            設定したかったら　listStageStatus[].status に値を入れればいいだけですわ
        */
        private static void SetStatus(StageIdEnum stageId, StageLevelEnum stageLevel, StageStatusType stageStatus)
        {
            // A linear search that updates the first matching entry. If no entry matches, as with
            // Tutorial_1 or a pair missing from an older save, it returns without any change or
            // warning.
            foreach (var item in listStageStatus)
            {
                if (item.id == stageId && item.level == stageLevel)
                {
                    item.status = stageStatus;
                    return;
                }
            }
        }

        private static StageStatusType GetStatus(StageIdEnum stageId, StageLevelEnum stageLevel)
        {
            // 存在しない組み合わせならNoneを返す
            if (!IsExistStage(stageId, stageLevel)) return StageStatusType.None;
            // Two checks decide the result. A pair outside the matrix returns None at once. A pair
            // the matrix allows but that has no entry, such as Tutorial_1 Normal, also ends as
            // None because the loop finds nothing.
            StageStatusType status = StageStatusType.None;

            foreach (var item in listStageStatus)
            {
                if (item.id == stageId && item.level == stageLevel)
                {
                    status = item.status;
                    break;
                }
            }
            return status;
        }

        private static void SaveStageStatus()
        {
            // 配列をJSON形式に変換
            var jsonText = JsonUtility.ToJson(new StageStatusList(listStageStatus));
            // Uses the same 10-character threshold as LoadStageStatus. A result below it is logged
            // and not written, so the previous save stays.
            if (jsonText.Length < 10)
            {
                Debug.LogWarning("JSON形式への変換に失敗しました listStageStatus.Count:" + listStageStatus.Count);
                return;
            }

            // The key combines the current player ID with a fixed suffix. Player 3, for example,
            // uses "ID3_StageStatus", the same key that LoadStageStatus and GetStageStatus(int)
            // read.
            var dataKey = "ID" + ConfigManager.PlayerID.ToString() + "_StageStatus";
            PlayerPrefs.SetString(dataKey, jsonText);
            Debug.Log("SaveStageStatus():" + dataKey + jsonText);
        }

        //プレイヤーのデータ保存用の関数
        public static void SaveStageStatusToJson(int playerId, string json)
        {
            // Checks only the length of the given string and does not parse it. The count in the
            // warning is of the in-memory list, not of the string that was passed in.
            if (json.Length < 10)
            {
                Debug.LogWarning("JSON形式への変換に失敗しました listStageStatus.Count:" + listStageStatus.Count);
                return;
            }

            // Writes straight to the given player's slot without touching listStageStatus. If that
            // player is the current one, the in-memory state changes only after LoadStageStatus
            // runs.
            var dataKey = "ID" + playerId.ToString() + "_StageStatus";
            PlayerPrefs.SetString(dataKey, json);
            Debug.Log("SaveStageStatus():" + dataKey + json);
        }

        // ステージステータスの削除用の関数
        public static void DeleteStageStatus(int playerId)
        {

            var dataKey = "ID" + playerId.ToString() + "_StageStatus";
            // After the key is removed, the next LoadStageStatus for that player reads an empty
            // string and rebuilds fresh progress.
            PlayerPrefs.DeleteKey(dataKey);

        }

        //ステージ名取得処理
        public static string GetStageName(StageIdEnum stageId)
        {
            // "xxxx" is returned for None and for any id without a case below.
            string name = "xxxx";
            switch (stageId)
            {
                case StageIdEnum.Tutorial_1: name = "チュートリアル"; break;
                // Some names wrap a kanji word in <r=...>...</r>, with the kana reading in the
                // attribute. Callers that show these names must process that tag.
                case StageIdEnum.Stage_1_1: name = "カラカラ<r=かいどう>街道</r>"; break;
                case StageIdEnum.Stage_2_1: name = "ヒヤヒヤ<r=かいどう>街道</r>"; break;
                case StageIdEnum.Stage_3_1: name = "ポカポカ<r=かいどう>街道</r>"; break;
                case StageIdEnum.Stage_1_2: name = "<r=すな>砂</r>のほこら"; break;
                case StageIdEnum.Stage_2_2: name = "<r=こおり>氷</r>のほこら"; break;
                case StageIdEnum.Stage_3_2: name = "<r=はな>花</r>のほこら"; break;
                case StageIdEnum.Stage_1_3: name = "クモノスとりで"; break;
                case StageIdEnum.Stage_2_3: name = "トリカゴとりで"; break;
                case StageIdEnum.Stage_3_3: name = "イヌゴヤとりで"; break;
                case StageIdEnum.Stage_1_4: name = "おあしす"; break;
                case StageIdEnum.Stage_2_4: name = "こるど<r=いけ>池</r>"; break;
                case StageIdEnum.Stage_3_4: name = "ふらわ<r=こ>湖</r>"; break;
                case StageIdEnum.Stage_Demo_1: name = "イットのさんぽ"; break;
            }
            return name;
        }

        //ミッションのレベル取得
        public static string GetLevelName(StageLevelEnum level)
        {
            // An empty string is returned for None.
            string name = "";
            switch (level)
            {
                case StageLevelEnum.Normal: name = "ノーマルミッション"; break;
                case StageLevelEnum.Addition: name = "<r=ついか>追加</r>ミッション"; break;
                case StageLevelEnum.Special: name = "スペシャルミッション"; break;
            }
            return name;
        }

        //マトリクスに登録した有効データの存在チェック
        public static bool IsExistStage(StageIdEnum stageId, StageLevelEnum stageLevel)
        {
            // The table of which (stage, level) pairs exist. InitStageStatus builds the list from
            // it and GetStatus consults it, so adding a pair here also needs an entry in old
            // saves, as the note in LoadStageStatus explains.
            bool isExist = false;
            switch (stageId)
            {
                // Tutorial, the last two area-3 stages and the demo have only a Normal mission.
                case StageIdEnum.Tutorial_1:
                case StageIdEnum.Stage_3_2:
                case StageIdEnum.Stage_3_3:
                case StageIdEnum.Stage_Demo_1:
                    if (stageLevel == StageLevelEnum.Normal) isExist = true;
                    if (stageLevel == StageLevelEnum.Addition) isExist = false;
                    if (stageLevel == StageLevelEnum.Special) isExist = false;
                    break;
                // The oasis, pond and lake stages likewise have only a Normal mission.
                case StageIdEnum.Stage_1_4:
                case StageIdEnum.Stage_2_4:
                case StageIdEnum.Stage_3_4:
                    if (stageLevel == StageLevelEnum.Normal) isExist = true;
                    if (stageLevel == StageLevelEnum.Addition) isExist = false;
                    if (stageLevel == StageLevelEnum.Special) isExist = false;
                    break;
                // These stages have Normal and Special missions but no Addition mission. They are
                // the targets of the Special unlocks after Stage_3_3.
                case StageIdEnum.Stage_1_1:
                case StageIdEnum.Stage_1_2:
                case StageIdEnum.Stage_1_3:
                case StageIdEnum.Stage_2_2:
                case StageIdEnum.Stage_2_3:
                    if (stageLevel == StageLevelEnum.Normal) isExist = true;
                    if (stageLevel == StageLevelEnum.Addition) isExist = false;
                    if (stageLevel == StageLevelEnum.Special) isExist = true;
                    break;
                // The only stage with all three levels.
                case StageIdEnum.Stage_2_1:
                    if (stageLevel == StageLevelEnum.Normal) isExist = true;
                    if (stageLevel == StageLevelEnum.Addition) isExist = true;
                    if (stageLevel == StageLevelEnum.Special) isExist = true;
                    break;
                // Has Normal and Addition missions but no Special mission, so it is absent from
                // the Special unlock lists.
                case StageIdEnum.Stage_3_1:
                    if (stageLevel == StageLevelEnum.Normal) isExist = true;
                    if (stageLevel == StageLevelEnum.Addition) isExist = true;
                    if (stageLevel == StageLevelEnum.Special) isExist = false;
                    break;
            }
            // A None stage or None level matches nothing here and comes back false.
            return isExist;
        }

        //ミッションのシーン名取得
        public static string GetSceneName(StageIdEnum stageId)
        {
            // Stages map to four shared scenes by their position within an area. An empty string
            // is returned for None.
            string sceneName = "";
            switch (stageId)
            {
                case StageIdEnum.Tutorial_1:
                case StageIdEnum.Stage_1_1:
                case StageIdEnum.Stage_2_1:
                case StageIdEnum.Stage_3_1:
                case StageIdEnum.Stage_Demo_1:
                    sceneName = "Collect"; break;
                case StageIdEnum.Stage_1_2:
                case StageIdEnum.Stage_2_2:
                case StageIdEnum.Stage_3_2:
                    sceneName = "Combine"; break;
                case StageIdEnum.Stage_1_3:
                case StageIdEnum.Stage_2_3:
                case StageIdEnum.Stage_3_3:
                    sceneName = "Challenge"; break;
                case StageIdEnum.Stage_1_4:
                case StageIdEnum.Stage_2_4:
                case StageIdEnum.Stage_3_4:
                    sceneName = "Literacy"; break;
            }
            return sceneName;
        }

        //次のステージID取得
        public static StageIdEnum GetNextStageId(StageIdEnum stageId)
        {
            // None is returned for the x_4 stages, Tutorial_1, the demo stage and None, so callers
            // must handle there being no next stage.
            StageIdEnum nextStageId = StageIdEnum.None;
            switch (stageId)
            {
                case StageIdEnum.Stage_1_1: nextStageId = StageIdEnum.Stage_1_2; break;
                case StageIdEnum.Stage_1_2: nextStageId = StageIdEnum.Stage_1_3; break;
                // The path moves on to the oasis even though clearing Stage_1_3 also opens
                // Stage_2_1. The pond and lake stages follow the same pattern for their areas.
                case StageIdEnum.Stage_1_3: nextStageId = StageIdEnum.Stage_1_4; break;
                case StageIdEnum.Stage_2_1: nextStageId = StageIdEnum.Stage_2_2; break;
                case StageIdEnum.Stage_2_2: nextStageId = StageIdEnum.Stage_2_3; break;
                case StageIdEnum.Stage_2_3: nextStageId = StageIdEnum.Stage_2_4; break;
                case StageIdEnum.Stage_3_1: nextStageId = StageIdEnum.Stage_3_2; break;
                case StageIdEnum.Stage_3_2: nextStageId = StageIdEnum.Stage_3_3; break;
                case StageIdEnum.Stage_3_3: nextStageId = StageIdEnum.Stage_3_4; break;
            }
            return nextStageId;
        }
    }
}
