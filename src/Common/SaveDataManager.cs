/*
 * Stores and reads per-player and global settings through Unity PlayerPrefs, with string keys
 * built from a slot prefix such as "ID3_" plus stage and level enum names. Player slots are found
 * by probing the "_Name" key of each ID from 0 to MaxPlayerSize - 1, where a missing key reads as
 * the default "Empty". DeletePlayerName frees a slot by removing its name and time keys and then
 * calling helpers that each remove a fixed set of keys.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Common
{
    public class SaveDataManager
    {
        /// <summary>
        /// Bounds every slot scan below, so player IDs run from 0 to 63, and GetEmptyPlayerID
        /// returns -1 once all of them are taken.
        /// </summary>
        public const int MaxPlayerSize = 64; // ひとまず64人

        /// <summary>
        /// LoadConfig uses each member's name as the PlayerPrefs key, so renaming a member loses
        /// its stored value.
        /// </summary>
        public enum ConfigItem
        {
            ConfigForceReleaseStageIndex,
        }

        /// <summary>
        /// For example, player 3, Stage_1_4 and Normal give "ID3_Stage_1_4Normal_KotonohaStep".
        /// Load, Exist and DeleteKotonohaData must build the same layout. The whole save string is
        /// also written to the debug log.
        /// </summary>
        public static void SaveKotonohaStepList(int playerId, StageIdManager.StageIdEnum stageId, StageIdManager.StageLevelEnum stageLevel, string saveData)
        {
            string key = $"ID{playerId.ToString()}_{stageId.ToString()}{stageLevel.ToString()}_KotonohaStep";
            PlayerPrefs.SetString(key, saveData);
            Debug.Log($"{key}{saveData}");
        }

        public static string LoadKotonohaStepList(int playerId, StageIdManager.StageIdEnum stageId, StageIdManager.StageLevelEnum stageLevel)
        {
            string key = $"ID{playerId.ToString()}_{stageId.ToString()}{stageLevel.ToString()}_KotonohaStep";
            return PlayerPrefs.GetString(key); // キーが見つからないとき何を返すか。 現状は空文字
        }

        /// <summary>
        /// Removes the step key for each stage at the four levels None, Normal, Addition and
        /// Special. Stages are reached by casting the integers from 0 up to the name count minus
        /// two back to the enum, which relies on the enum values being consecutive from 0.
        /// </summary>
        private static void DeleteKotonohaData(int playerID)
        {
            var stageIdCount = Enum.GetNames(typeof(StageIdManager.StageIdEnum)).Length - 1;
            for (int i = 0; i < stageIdCount; i++)
            {
                var stageId = ((StageIdManager.StageIdEnum)i).ToString();
                // 各ステージのプログラムのセーブデータを削除
                PlayerPrefs.DeleteKey($"ID{playerID.ToString()}_{stageId}{StageIdManager.StageLevelEnum.None}_KotonohaStep");
                PlayerPrefs.DeleteKey($"ID{playerID.ToString()}_{stageId}{StageIdManager.StageLevelEnum.Normal}_KotonohaStep");
                PlayerPrefs.DeleteKey($"ID{playerID.ToString()}_{stageId}{StageIdManager.StageLevelEnum.Addition}_KotonohaStep");
                PlayerPrefs.DeleteKey($"ID{playerID.ToString()}_{stageId}{StageIdManager.StageLevelEnum.Special}_KotonohaStep");
            }
        }
        /// <summary>
        /// Takes the slot from ConfigManager.PlayerID rather than from a parameter, so it answers
        /// only for the current player. A stored empty string counts as no data.
        /// </summary>
        public static bool ExistKotonohaData(StageIdManager.StageIdEnum stageId, StageIdManager.StageLevelEnum stageLevel)
        {
            string key = $"ID{ConfigManager.PlayerID.ToString()}_{stageId.ToString()}{stageLevel.ToString()}_KotonohaStep";
            return PlayerPrefs.GetString(key, "").Length != 0; // キーが見つからないとき何を返すか。 現状は空文字
        }

        /// <summary>
        /// A key that was never set reads as 0.
        /// </summary>
        public static int LoadConfig(ConfigItem configItem)
        {
            int defaultValue = 0;
            return PlayerPrefs.GetInt(configItem.ToString(), defaultValue);
        }

        public static void SetTOSFlag(int dateTOS)
        {
            PlayerPrefs.SetInt("DateTOS", dateTOS);
        }

        /// <summary>
        /// True only when the stored value equals the argument. An unset key reads as 0, so passing
        /// 0 returns true before anything has been saved.
        /// </summary>
        public static bool GetTOSFlag(int dateTOS)
        {
            return PlayerPrefs.GetInt("DateTOS",0) == dateTOS;
        }
        public static void SavePlayerName(int id, DateTime datetime, string name)
        {
            PlayerPrefs.SetString($"ID{id.ToString()}_Name", name);
            SavePlayerDateTime(id, datetime);
        }

        /// <summary>
        /// The invariant culture keeps the "yyyy/MM/dd HH:mm:ss" text the same on every device
        /// locale. That shape matches the dash placeholder that LoadPlayerName returns for an unset
        /// slot.
        /// </summary>
        public static void SavePlayerDateTime(int id, DateTime datetime)
        {
            PlayerPrefs.SetString($"ID{id.ToString()}_DateTime", datetime.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns (dateTime, name) in that order. A slot with no keys gives the dash placeholder
        /// and an empty name.
        /// </summary>
        public static (string, string) LoadPlayerName(int id)
        {
            string datetime = PlayerPrefs.GetString($"ID{id.ToString()}_DateTime", "----/--/-- --:--:--");
            string playerName = PlayerPrefs.GetString($"ID{id.ToString()}_Name", "");
            return (datetime, playerName);
        }

        /// <summary>
        /// 空いているプレイヤーIDを取得する
        /// </summary>
        public static int GetEmptyPlayerID()
        {
            // Returns the lowest free ID. A slot counts as free when its name key is missing,
            // because the lookup then yields the default "Empty". It also counts as free when the
            // stored name is exactly that text.
            for (int i = 0; i < MaxPlayerSize; i++)
            {
                if (PlayerPrefs.GetString($"ID{i.ToString()}_Name", "Empty") == "Empty") { /*ID{i.ToString()}_Name を調べてることに注意*/
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 指定したプレイヤーのデータを消去する
        /// </summary>
        public static void DeletePlayerName(int id)
        {
            // Removing the name key is what makes GetEmptyPlayerID and IsExistPlayerData treat the
            // slot as free again. The calls that follow clear the stage, step, score and
            // first-display keys for the same ID.
            PlayerPrefs.DeleteKey($"ID{id.ToString()}_Name");
            PlayerPrefs.DeleteKey($"ID{id.ToString()}_DateTime");
            // ステージのプログラムデータを削除
            StageIdManager.DeleteStageStatus(id);
            DeleteKotonohaData(id);
            // 国語力データ削除
            DeleteLiteracyScore(id);
            // 初期提示モーダルの回数を削除
            DeleteLinkleUIFirstDisplay(id);
        }

        /// <summary>
        /// Returns the lowest slot whose stored name equals playerName exactly, or -1 if none does.
        /// An unused slot reads as "Empty", so that argument matches the first free slot.
        /// </summary>
        public static int GetIndexOfPlayerNameAlreadyInUse(string playerName)
        {
            for (int i = 0; i < MaxPlayerSize; i++)
            {
                if (PlayerPrefs.GetString($"ID{i.ToString()}_Name", "Empty") == playerName)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// True as soon as any slot holds a name other than "Empty", and an empty string counts as
        /// a name.
        /// </summary>
        public static bool IsExistPlayerData()
        {
            for (int i = 0; i < MaxPlayerSize; i++)
            {
                if (PlayerPrefs.GetString($"ID{i.ToString()}_Name", "Empty") != "Empty")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same key layout as the step list, with the "_LiteracyScore" suffix.
        /// LoadLiteracyScore returns 0 for a key that was never written.
        /// </summary>
        public static void SaveLiteracyScore(int playerId, StageIdManager.StageIdEnum stageId, StageIdManager.StageLevelEnum stageLevel, int score)
        {
            string key = $"ID{playerId.ToString()}_{stageId.ToString()}{stageLevel.ToString()}_LiteracyScore";
            PlayerPrefs.SetInt(key, score);
        }

        public static int LoadLiteracyScore(int playerId, StageIdManager.StageIdEnum stageId, StageIdManager.StageLevelEnum stageLevel)
        {
            string key = $"ID{playerId.ToString()}_{stageId.ToString()}{stageLevel.ToString()}_LiteracyScore";
            return PlayerPrefs.GetInt(key, 0);
        }

        /// <summary>
        /// Clears only Stage_1_4, Stage_2_4 and Stage_3_4 at Normal, Addition and Special, nine
        /// keys in all. Scores saved under other stage and level pairs are not touched here.
        /// </summary>
        private static void DeleteLiteracyScore(int playerId)
        {
            PlayerPrefs.DeleteKey($"ID{playerId.ToString()}_{StageIdManager.StageIdEnum.Stage_1_4}{StageIdManager.StageLevelEnum.Normal}_LiteracyScore");
            PlayerPrefs.DeleteKey($"ID{playerId.ToString()}_{StageIdManager.StageIdEnum.Stage_1_4}{StageIdManager.StageLevelEnum.Addition}_LiteracyScore");
            PlayerPrefs.DeleteKey($"ID{playerId.ToString()}_{StageIdManager.StageIdEnum.Stage_1_4}{StageIdManager.StageLevelEnum.Special}_LiteracyScore");
            PlayerPrefs.DeleteKey($"ID{playerId.ToString()}_{StageIdManager.StageIdEnum.Stage_2_4}{StageIdManager.StageLevelEnum.Normal}_LiteracyScore");
            PlayerPrefs.DeleteKey($"ID{playerId.ToString()}_{StageIdManager.StageIdEnum.Stage_2_4}{StageIdManager.StageLevelEnum.Addition}_LiteracyScore");
            PlayerPrefs.DeleteKey($"ID{playerId.ToString()}_{StageIdManager.StageIdEnum.Stage_2_4}{StageIdManager.StageLevelEnum.Special}_LiteracyScore");
            PlayerPrefs.DeleteKey($"ID{playerId.ToString()}_{StageIdManager.StageIdEnum.Stage_3_4}{StageIdManager.StageLevelEnum.Normal}_LiteracyScore");
            PlayerPrefs.DeleteKey($"ID{playerId.ToString()}_{StageIdManager.StageIdEnum.Stage_3_4}{StageIdManager.StageLevelEnum.Addition}_LiteracyScore");
            PlayerPrefs.DeleteKey($"ID{playerId.ToString()}_{StageIdManager.StageIdEnum.Stage_3_4}{StageIdManager.StageLevelEnum.Special}_LiteracyScore");
        }

        /// <summary>
        /// Stores 1 as a marker, and IsLinkleUIFirstDisplay is true only when that exact value is
        /// present.
        /// </summary>
        public static void SaveLinkleUIFirstDisplay(int playerId, StageIdManager.StageIdEnum stageId, StageIdManager.StageLevelEnum stageLevel)
        {
            string key = $"ID{playerId.ToString()}_{stageId.ToString()}{stageLevel.ToString()}_LinkleUIFirstDisplay";
            PlayerPrefs.SetInt(key, 1);
        }

        public static bool IsLinkleUIFirstDisplay(int playerId, StageIdManager.StageIdEnum stageId, StageIdManager.StageLevelEnum stageLevel)
        {
            string key = $"ID{playerId.ToString()}_{stageId.ToString()}{stageLevel.ToString()}_LinkleUIFirstDisplay";
            return PlayerPrefs.GetInt(key, 0) == 1;
        }

        /// <summary>
        /// Clears ten fixed keys: None with None, plus the first three stages of each group at
        /// Normal only. Markers saved under other pairs are not removed here.
        /// </summary>
        private static void DeleteLinkleUIFirstDisplay(int playerId)
        {
            PlayerPrefs.DeleteKey($"ID{playerId.ToString()}_{StageIdManager.StageIdEnum.None}{StageIdManager.StageLevelEnum.None}_LinkleUIFirstDisplay");
            PlayerPrefs.DeleteKey($"ID{playerId.ToString()}_{StageIdManager.StageIdEnum.Stage_1_1}{StageIdManager.StageLevelEnum.Normal}_LinkleUIFirstDisplay");
            PlayerPrefs.DeleteKey($"ID{playerId.ToString()}_{StageIdManager.StageIdEnum.Stage_1_2}{StageIdManager.StageLevelEnum.Normal}_LinkleUIFirstDisplay");
            PlayerPrefs.DeleteKey($"ID{playerId.ToString()}_{StageIdManager.StageIdEnum.Stage_1_3}{StageIdManager.StageLevelEnum.Normal}_LinkleUIFirstDisplay");
            PlayerPrefs.DeleteKey($"ID{playerId.ToString()}_{StageIdManager.StageIdEnum.Stage_2_1}{StageIdManager.StageLevelEnum.Normal}_LinkleUIFirstDisplay");
            PlayerPrefs.DeleteKey($"ID{playerId.ToString()}_{StageIdManager.StageIdEnum.Stage_2_2}{StageIdManager.StageLevelEnum.Normal}_LinkleUIFirstDisplay");
            PlayerPrefs.DeleteKey($"ID{playerId.ToString()}_{StageIdManager.StageIdEnum.Stage_2_3}{StageIdManager.StageLevelEnum.Normal}_LinkleUIFirstDisplay");
            PlayerPrefs.DeleteKey($"ID{playerId.ToString()}_{StageIdManager.StageIdEnum.Stage_3_1}{StageIdManager.StageLevelEnum.Normal}_LinkleUIFirstDisplay");
            PlayerPrefs.DeleteKey($"ID{playerId.ToString()}_{StageIdManager.StageIdEnum.Stage_3_2}{StageIdManager.StageLevelEnum.Normal}_LinkleUIFirstDisplay");
            PlayerPrefs.DeleteKey($"ID{playerId.ToString()}_{StageIdManager.StageIdEnum.Stage_3_3}{StageIdManager.StageLevelEnum.Normal}_LinkleUIFirstDisplay");
        }

        /// <summary>
        /// Returns 1 until a volume has been saved. SaveSoundVolume stores its value as given, with
        /// no clamping.
        /// </summary>
        public static float GetSoundVolume()
        {
            return PlayerPrefs.GetFloat("SoundVolume", 1f);
        }

        public static void SaveSoundVolume(float soundVolume)
        {
            PlayerPrefs.SetFloat("SoundVolume", soundVolume);
        }
    }
}
