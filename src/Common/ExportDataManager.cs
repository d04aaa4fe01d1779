/*
 * Moves one player's save data between the game's save storage and a JSON file chosen through
 * Windows Forms dialogs. Export collects data from SaveDataManager and StageIdManager: the player
 * name, the save time, the stage status and one KotonohaExportData entry per stage and level. It
 * then writes all of it with JsonUtility. Import takes two calls: GetImportData reads and parses
 * the chosen file, and Import writes the parsed object back under a given player ID. Both
 * directions return quietly when the dialog is cancelled.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms; // 参照追加が必要


/// <summary>
/// 2025/03/25
/// セーブデータのエクスポートとインポート
/// </summary>
namespace TELRIRIX.ProgLink.Common
{
    public class ExportDataManager
    {
        /// <summary>
        /// Root of the exported JSON; Export fills dateTime, but Import never reads it back.
        /// </summary>
        [Serializable]
        public class PlayerExportData
        {
            public string name = "";
            public string dateTime = "";
            public string stageStatus = "";
            public List<KotonohaExportData> listKotonohaExportData = new List<KotonohaExportData>();
        }

        /// <summary>
        /// Serializable lets JsonUtility write and read these entries inside
        /// listKotonohaExportData.
        /// </summary>
        [Serializable]
        public class KotonohaExportData
        {
            public StageIdManager.StageIdEnum stageId;
            public StageIdManager.StageLevelEnum stageLevel;
            public string kotonohaStepList;
            public int literacyScore;
            public int isLinkleUIFirstDisplay;
        }


        /// <summary>
        /// Returns null when the dialog is cancelled, because GetFilePath then yields an empty
        /// string; Import accepts that null and does nothing.
        /// </summary>
        static public PlayerExportData GetImportData()
        {
            string filePath = GetFilePath();
            if (filePath.Length == 0) {
                return null;
            }

            string json = File.ReadAllText(filePath, Encoding.UTF8);
            PlayerExportData playerExportData = JsonUtility.FromJson<PlayerExportData>(json);
            return playerExportData;
        }

        /// <summary>
        /// An empty playerName keeps the name stored in the file; otherwise the given name replaces
        /// it. In both cases the save time is DateTime.Now, not the exported dateTime.
        /// </summary>
        static public void Import(int playerId, PlayerExportData playerExportData, string playerName)
        {
            if (playerExportData == null) return;

            // プレイヤー名
            if (playerName.Length == 0) {
                SaveDataManager.SavePlayerName(playerId, DateTime.Now, playerExportData.name);
            }
            else {
                SaveDataManager.SavePlayerName(playerId, DateTime.Now, playerName);
            }


            // ステージの解放状況
            StageIdManager.SaveStageStatusToJson(playerId, playerExportData.stageStatus);


            // 各コトノハのセーブデータ
            foreach(KotonohaExportData kotonohaExportData in playerExportData.listKotonohaExportData) {
                // For an entry with an empty step list, a zero score or a zero flag, that field
                // gets no save call, so it is skipped rather than written as empty or zero.
                if (kotonohaExportData.kotonohaStepList.Length != 0) {
                    SaveDataManager.SaveKotonohaStepList(playerId, kotonohaExportData.stageId, kotonohaExportData.stageLevel, kotonohaExportData.kotonohaStepList);
                }
                if (kotonohaExportData.literacyScore != 0) {
                    SaveDataManager.SaveLiteracyScore(playerId, kotonohaExportData.stageId, kotonohaExportData.stageLevel, kotonohaExportData.literacyScore);
                }
                if (kotonohaExportData.isLinkleUIFirstDisplay != 0) {
                    // Only the stage and level are passed, not the flag value, so 1 and any other
                    // non-zero value have the same effect.
                    SaveDataManager.SaveLinkleUIFirstDisplay(playerId, kotonohaExportData.stageId, kotonohaExportData.stageLevel);
                }
            }
        }


        /// <summary>
        /// Nothing is read from the save data until a target path is chosen; a cancelled dialog
        /// returns before any work is done.
        /// </summary>
        static public void Export(int playerId)
        {
            string filePath = SaveFileDialog();
            if (filePath.Length == 0) return;

            PlayerExportData playerExportData = new PlayerExportData();

            // プレイヤー名、セーブ時刻
            (string dateTime, string name) = SaveDataManager.LoadPlayerName(playerId);
            playerExportData.name = name;
            playerExportData.dateTime = dateTime;

            // ステージの解放状況
            playerExportData.stageStatus = StageIdManager.GetStageStatus(playerId);

            // 各コトノハのセーブデータ
            foreach (StageIdManager.StageIdEnum stageId in Enum.GetValues(typeof(StageIdManager.StageIdEnum))) {
                // None is skipped in both loops. Every other stage and level pair gets an entry
                // even when its data is empty, e.g. 3 stages times 2 levels gives 6 entries.
                if (stageId == StageIdManager.StageIdEnum.None)
                    continue;

                foreach (StageIdManager.StageLevelEnum stageLevel in Enum.GetValues(typeof(StageIdManager.StageLevelEnum))) {
                    if (stageLevel == StageIdManager.StageLevelEnum.None)
                        continue;

                    KotonohaExportData kotonohaExportData = new KotonohaExportData();
                    kotonohaExportData.stageId = stageId;
                    kotonohaExportData.stageLevel = stageLevel;
                    kotonohaExportData.kotonohaStepList = SaveDataManager.LoadKotonohaStepList(playerId, stageId, stageLevel);
                    kotonohaExportData.literacyScore = SaveDataManager.LoadLiteracyScore(playerId, stageId, stageLevel);
                    kotonohaExportData.isLinkleUIFirstDisplay = SaveDataManager.IsLinkleUIFirstDisplay(playerId, stageId, stageLevel) ? 1 : 0;

                    playerExportData.listKotonohaExportData.Add(kotonohaExportData);
                }
            }


            // WriteAllText creates the file or replaces any existing content.
            string json = JsonUtility.ToJson(playerExportData);
            File.WriteAllText(filePath, json, Encoding.UTF8);
        }



        /// <summary>
        /// Shows an open-file dialog limited to .json files that starts in My Documents; returns
        /// the chosen path, or an empty string when the user does not press OK.
        /// </summary>
        static string GetFilePath()
        {
            string filePath = "";

            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments); //最初に表示するフォルダを指定する
                ofd.Filter = "JSONファイル(*.json)|*.json"; //[ファイルの種類]に表示される選択肢を指定する。
                ofd.FilterIndex = 1; //[ファイルの種類]で選択されているファイルタイプを、リストの何番目にするかを指定する
                ofd.Title = "読み込むファイルを選択してください";  //タイトル バーに表示されるダイアログ ボックスのタイトルを指定する
                ofd.RestoreDirectory = true; //ダイアログボックスを閉じる前に、カレント ディレクトリを元に戻すかどうかを指定する
                ofd.CheckFileExists = true; //存在しないファイル名が指定されたとき、警告を表示するかどうかを指定する
                ofd.CheckPathExists = true; //存在しないパスが指定されたとき、警告を表示するかどうかを指定する

                //ダイアログを表示し、戻り値が [OK] の場合は、 選択したファイルを表示する
                if (ofd.ShowDialog() == DialogResult.OK) {
                    filePath = ofd.FileName;
                }
            }

            return filePath;
        }


        /// <summary>
        /// Same pattern as GetFilePath, but for saving; CheckFileExists is false so a new file name
        /// is accepted, and an empty string again means cancelled.
        /// </summary>
        static public string SaveFileDialog()
        {
            string filePath = "";

            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments); //最初に表示するフォルダを指定する
                sfd.Filter = "JSONファイル(*.json)|*.json"; //[ファイルの種類]に表示される選択肢を指定する。
                sfd.CheckFileExists = false; //存在しないファイル名が指定されたとき、警告を表示するかどうかを指定する
                sfd.Title = "保存するファイル名を入力してください";  //タイトル バーに表示されるダイアログ ボックスのタイトルを指定する

                if (sfd.ShowDialog() == DialogResult.OK) {
                    filePath = sfd.FileName;
                }
            }

            return filePath;
        }

    }
}
