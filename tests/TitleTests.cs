/*
 * Drives the title flow and its side scenes: the terms of service, naming a new player, choosing
 * and deleting slots, exporting and importing a player's JSON file, the volume setting, the trial
 * tutorial, and the opening and ending scenes. Players are seeded straight into PlayerPrefs
 * through SaveDataManager with the Player helper. StartAgreed opens Title and accepts the terms so
 * that later steps reach the main buttons. Export and import open Windows Forms file dialogs, so
 * AnswerFileDialog must be armed before the click that opens one; its timer then polls for the
 * dialog and fills it in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProgLinkHost;
using Ricimi;
using TELRIRIX.ProgLink.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Forms = System.Windows.Forms;
using static TELRIRIX.ProgLink.Common.StageIdManager;

namespace ProgLink.Tests
{
    public class TitleTests : GameTest
    {
        [Fact]
        public void TermsShowOnFirstStartAndAgreeingStoresTheirDate()
        {
            Start("Title");
            Assert.Contains("プログリンク利用規約", Find("TextTOS").GetComponent<Text>().text);

            // New Game stays gated while the terms are not agreed to.
            Do("click DisagreeButton", "wait 1", "click NewGameButton");
            Assert.True(Find("CanvasTOS").activeSelf);
            // GetInt returns the default 0 when the key is absent, so no agreement date was
            // stored.
            Assert.Equal(0, PlayerPrefs.GetInt("DateTOS", 0));

            Do("click AgreeButton", "wait 1");
            // Agreeing stores ConfigManager.DateTOS and moves on to name entry.
            Assert.Equal(ConfigManager.DateTOS, PlayerPrefs.GetInt("DateTOS", 0));
            Assert.True(Find("CanvasNameEntry").activeSelf);
        }

        [Fact]
        public void NewPlayerTakesTheFirstFreeSlotAndStartsTheOpening()
        {
            // Slots 0 and 2 are taken, so slot 1 is the first free one.
            Player(0, "たろう", "2025/01/01");
            Player(2, "はなこ", "2025/01/02");
            StartAgreed();
            Do("click NewGameButton", "wait 1");

            // A used name and a name with other than kana are refused; Accept stays locked.
            Do("type InputName たろう", "click NameAcceptButton");
            // A name already in use gets a message, and nothing is written to slot 1.
            Assert.Contains("すでに", Find("NameMessage").GetComponent<TextMeshProRuby>().Text);
            Do("type InputName Jiro", "click NameAcceptButton");
            Assert.Contains("できない", Find("NameMessage").GetComponent<TextMeshProRuby>().Text);
            Assert.False(Find("NameAcceptButton").GetComponent<AnimatedButton>().interactable);
            Assert.Equal("", PlayerPrefs.GetString("ID1_Name"));

            // A fresh kana name is accepted. The scene moves to Opening, the name and a time stamp
            // are saved under ID1_, the current player becomes 1 and its status opens 1_1.
            Do("type InputName じろう", "click NameAcceptButton", "wait 1");
            Assert.Equal("Opening", EngineLoop.SceneName);
            Assert.Equal("じろう", PlayerPrefs.GetString("ID1_Name"));
            Assert.NotEqual("", PlayerPrefs.GetString("ID1_DateTime"));
            Assert.Equal(1, ConfigManager.PlayerID);
            Assert.Equal(StageStatusType.UnLockedFirst, GetStageStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Normal));
            Assert.NotEqual("", GetStageStatus(1));
        }

        [Fact]
        public void AllSlotsFullShowsTheDataFullAlertInsteadOfNameEntry()
        {
            // Fills all MaxPlayerSize slots so that no id is free.
            for (int id = 0; id < SaveDataManager.MaxPlayerSize; id++) Player(id, "ぷれいやー" + id, "2025/01/01");
            StartAgreed();
            Do("click NewGameButton", "wait 1");
            Assert.Contains("いっぱい", Find("AlertInfo").GetComponent<TextMeshProRuby>().Text);
            Assert.False(Active("CanvasNameEntry") || Active("YesNoButtons"));

            Do("click AlertCloseButton", "wait 1");
            Assert.False(Active("DataFullWarning"));
        }

        [Fact]
        public void ContinuePreselectsTheLatestAndLoadsTheChosenPlayer()
        {
            // Player 1 has the later date, so Continue preselects that slot.
            Player(0, "たろう", "2025/01/01");
            Player(1, "じろう", "2025/02/01");
            // Player 0 gets a saved status, so loading it can be checked: 1_1 then reads back as
            // Cleared.
            SaveStageStatusToJson(0, "{\"listStageStatus\":[{\"id\":1,\"level\":1,\"status\":4},{\"id\":2,\"level\":1,\"status\":2}]}");
            StartAgreed();
            Do("click ContinueButton", "wait 1");
            Assert.True(Slot(1).isOn);
            Assert.False(Slot(0).isOn);

            // Select mode keeps one player ticked.
            Do("click TogglePlayer00");
            Assert.True(Slot(0).isOn);
            Assert.False(Slot(1).isOn);

            // Accepting loads StageSelect as player 0 and rewrites that player's date time, so it
            // no longer holds the seeded value.
            Do("click PlayerAcceptButton", "wait 1");
            Assert.Equal("StageSelect", EngineLoop.SceneName);
            Assert.Equal(0, ConfigManager.PlayerID);
            Assert.Equal(StageStatusType.Cleared, GetStageStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Normal));
            Assert.NotEqual("2025/01/01 00:00:00", PlayerPrefs.GetString("ID0_DateTime"));
        }

        [Fact]
        public void DeleteRemovesEveryTickedPlayerAfterYes()
        {
            Player(0, "たろう", "2025/01/01");
            Player(1, "じろう", "2025/01/02");
            Player(2, "はなこ", "2025/01/03");
            // Player 2 also gets a step list, which shows that deleting a player removes its other
            // keys too.
            SaveDataManager.SaveKotonohaStepList(2, StageIdEnum.Stage_1_1, StageLevelEnum.Normal, "[]");
            StartAgreed();
            Do("click SettingButton", "wait 1", "click PlayerListButton", "wait 1");
            // Delete mode starts with nothing ticked and the Delete button disabled.
            Assert.False(Slot(2).isOn);
            Assert.False(Find("DeleteButton").GetComponent<AnimatedButton>().interactable);

            // Delete mode lets several be ticked; No deletes nothing.
            Do("click TogglePlayer00", "click TogglePlayer02", "click DeleteButton", "wait 1", "click NoButton", "wait 1");
            Assert.True(Slot(0).isOn && Slot(2).isOn);
            Assert.Equal("たろう", PlayerPrefs.GetString("ID0_Name"));

            // Yes removes both ticked players' names and player 2's step list, keeps player 1, and
            // makes slot 0 the first empty id.
            Do("click DeleteButton", "wait 1", "click YesButton", "wait 1");
            Assert.False(PlayerPrefs.HasKey("ID0_Name") || PlayerPrefs.HasKey("ID2_Name") || PlayerPrefs.HasKey("ID2_Stage_1_1Normal_KotonohaStep"));
            Assert.Equal("じろう", PlayerPrefs.GetString("ID1_Name"));
            Assert.Equal(0, SaveDataManager.GetEmptyPlayerID());
            Assert.False(Active("PlayerDeleteConfirmationCanvas"));

            // The closed popups open again.
            Do("click PlayersListCloseButton", "wait 1", "click SettingCloseButton", "wait 1", "click SettingButton", "wait 1", "click PlayerListButton", "wait 1");
            // After reopening, only the remaining player's slot is interactable.
            Assert.True(Slot(1).interactable);
            Assert.False(Slot(2).interactable);
        }

        [Fact]
        public void ExportWritesTheChosenPlayersJsonFile()
        {
            Player(0, "たろう", "2025/01/01");
            Player(1, "じろう", "2025/01/02");
            // Player 1 gets a status, a step list for 1_1 and a literacy score for 1_4, and the
            // export must carry all three.
            SaveStageStatusToJson(1, "{\"listStageStatus\":[{\"id\":1,\"level\":1,\"status\":4}]}");
            SaveDataManager.SaveKotonohaStepList(1, StageIdEnum.Stage_1_1, StageLevelEnum.Normal, "[{\"id\":1}]");
            SaveDataManager.SaveLiteracyScore(1, StageIdEnum.Stage_1_4, StageLevelEnum.Normal, 8);
            string path = FilePath("じろう.json");
            StartAgreed();
            Do("click ContinueButton", "wait 1");

            // Armed before the click so the timer is already polling when Export opens its save
            // dialog.
            AnswerFileDialog(path);
            Do("click ExportButton", "wait 1");
            var data = JsonUtility.FromJson<ExportDataManager.PlayerExportData>(File.ReadAllText(path, System.Text.Encoding.UTF8));
            Assert.Equal("じろう", data.name);
            Assert.Equal(GetStageStatus(1), data.stageStatus);
            // The export holds 14 * 3 records. Each Record lookup below picks the single Normal
            // record for a stage id.
            Assert.Equal(14 * 3, data.listKotonohaExportData.Count);
            Assert.Equal("[{\"id\":1}]", Record(data, StageIdEnum.Stage_1_1).kotonohaStepList);
            Assert.Equal(8, Record(data, StageIdEnum.Stage_1_4).literacyScore);
        }

        [Fact]
        public void ImportMakesANewPlayerAndRefusesAFileThatIsNotJson()
        {
            Player(0, "たろう", "2025/01/01");
            // One file of non-JSON text and one built from ExportFile.
            string bad = WriteFile("bad.json", "これはJSONではない");
            string good = WriteFile("hanako.json", JsonUtility.ToJson(ExportFile("はなこ")));
            StartAgreed();
            Do("click ContinueButton", "wait 1");

            AnswerFileDialog(bad);
            Do("click ImportButton", "wait 1");
            // The bad file ends in an error alert, which is closed before the next import.
            Assert.Contains("エラー", Find("AlertHeader").GetComponent<TextMeshProRuby>().Text);
            Do("click AlertCloseButton", "wait 1");

            AnswerFileDialog(good);
            Do("click ImportButton", "wait 1");
            // A good import fills the name field with the file's name. On Accept it saves into
            // slot 1, the first free one, with the file's status and step list.
            Assert.Equal("はなこ", Find("InputName").GetComponent<InputField>().text);
            Do("click NameAcceptButton", "wait 1");
            Assert.Equal("はなこ", PlayerPrefs.GetString("ID1_Name"));
            Assert.Equal(ExportFile("").stageStatus, GetStageStatus(1));
            Assert.Equal("[]", SaveDataManager.LoadKotonohaStepList(1, StageIdEnum.Stage_1_2, StageLevelEnum.Normal));
            Assert.False(Active("CanvasNameEntry"));
        }

        [Fact]
        public void OverwritingAPlayerByTypingTheirNameKeepsThatName()
        {
            Player(0, "たろう", "2025/01/01");
            Player(1, "じろう", "2025/01/02");
            string file = WriteFile("jiro.json", JsonUtility.ToJson(ExportFile("じろう")));
            StartAgreed();
            Do("click ContinueButton", "wait 1");
            AnswerFileDialog(file);
            // Typing an existing player's name raises an overwrite question instead of saving.
            Do("click ImportButton", "wait 1", "type InputName たろう", "click NameAcceptButton", "wait 1");
            Assert.Contains("上書", Find("AlertInfo").GetComponent<TextMeshProRuby>().Text);

            // Yes overwrites slot 0 in place. The slot keeps the typed name, takes the file's
            // status, and leaves slot 2 as the first free one.
            Do("click YesButton", "wait 1");
            Assert.Equal("たろう", PlayerPrefs.GetString("ID0_Name"));
            Assert.Equal(ExportFile("").stageStatus, GetStageStatus(0));
            Assert.Equal(2, SaveDataManager.GetEmptyPlayerID());
        }

        [Fact]
        public void VolumeSliderSetsAndSavesTheVolumeAndTitleAppliesIt()
        {
            StartAgreed();
            Do("click SettingButton", "wait 1");
            // The settings show Application.version, and the slider starts at 1.
            Assert.Equal("Version " + Application.version, Find("Version").GetComponent<Text>().text);
            Assert.Equal(1f, Find("SoundSlider").GetComponent<Slider>().value);

            // Setting the slider applies to AudioListener.volume at once and is saved under
            // SoundVolume.
            Do("type SoundSlider 0.25");
            Assert.Equal(0.25f, AudioListener.volume);
            Assert.Equal(0.25f, PlayerPrefs.GetFloat("SoundVolume", 1f));

            // The live volume is reset so that the check after restarting Title proves it was
            // restored from PlayerPrefs.
            AudioListener.volume = 1f;
            Start("Title");
            Assert.Equal(0.25f, AudioListener.volume);
        }

        [Fact]
        public void TrialTutorialLoadsCollectWithNoPlayerAndTheListReopensOnReturn()
        {
            StartAgreed();
            Do("click SettingButton", "wait 1", "click TrialButton", "wait 1");
            Assert.True(Active("CanvasTrialList") && !Active("CanvasSetting"));

            Do("click TutorialButton", "wait 1");
            Assert.Equal("Collect", EngineLoop.SceneName);
            // The trial runs Tutorial_1 at Normal with player id -1, meaning no player.
            Assert.Equal((StageIdEnum.Tutorial_1, StageLevelEnum.Normal, -1), (NowStageId, NowStageLevel, ConfigManager.PlayerID));

            // Back at Title, the trial list is shown again and the previous status is still None.
            Start("Title");
            Assert.True(Active("CanvasTrialList"));
            Assert.Equal(PreviousStatusEnum.None, NowPreviousStatus);
        }

        [Fact]
        public void OpeningSkipLoadsTheTutorial()
        {
            Start("Opening");
            // Skip disables itself on the first click, and the tutorial loads after the wait.
            Do("click SkipButton");
            Assert.False(Find("SkipButton").GetComponent<AnimatedButton>().interactable);
            Do("wait 1");
            Assert.Equal("Collect", EngineLoop.SceneName);
            Assert.Equal((StageIdEnum.Tutorial_1, StageLevelEnum.Normal), (NowStageId, NowStageLevel));
        }

        [Fact]
        public void EndingNamesThePlayerAndGoesBackToTheTitle()
        {
            Player(3, "はなこ", "2025/01/01");
            ConfigManager.PlayerID = 3;
            NowStageId = StageIdEnum.Stage_3_4;
            Start("Ending");
            // The ending message begins with the current player's name.
            Assert.StartsWith("はなこの", Find("EndingMessage").GetComponent<TextMeshProRuby>().Text);

            Do("click TitleButton", "wait 1");
            Assert.Equal("Title", EngineLoop.SceneName);
            // Returning to Title resets the current stage to None.
            Assert.Equal(StageIdEnum.None, NowStageId);
        }

        private static void StartAgreed()
        {
            // Opens Title and accepts the terms, the first step of the tests that need the main
            // buttons.
            Start("Title");
            Do("click AgreeButton", "wait 1");
        }

        /// <summary>
        /// Saves a slot's name with a parsed date, which Continue uses to preselect the latest
        /// player.
        /// </summary>
        private static void Player(int id, string name, string date) => SaveDataManager.SavePlayerName(id, DateTime.Parse(date), name);

        /// <summary>
        /// Toggles are named TogglePlayer plus the two-digit id, e.g. 2 gives TogglePlayer02.
        /// </summary>
        private static Toggle Slot(int id) => Find("TogglePlayer" + id.ToString("00")).GetComponent<Toggle>();

        /// <summary>
        /// Single throws unless exactly one Normal record exists for the id.
        /// </summary>
        private static ExportDataManager.KotonohaExportData Record(ExportDataManager.PlayerExportData data, StageIdEnum id) =>
            data.listKotonohaExportData.Single(k => k.stageId == id && k.stageLevel == StageLevelEnum.Normal);

        /// <summary>
        /// CreateDirectory returns the directory whether or not it already existed, so files land
        /// under persistentDataPath even on a fresh run.
        /// </summary>
        private static string FilePath(string name) => Path.Combine(Directory.CreateDirectory(Application.persistentDataPath).FullName, name);

        private static string WriteFile(string name, string text)
        {
            File.WriteAllText(FilePath(name), text);
            return FilePath(name);
        }

        /// <summary>
        /// Only the name varies, so ExportFile("") also serves to read the expected status after an
        /// import.
        /// </summary>
        private static ExportDataManager.PlayerExportData ExportFile(string name) => new ExportDataManager.PlayerExportData
        {
            name = name,
            stageStatus = "{\"listStageStatus\":[{\"id\":1,\"level\":1,\"status\":4},{\"id\":2,\"level\":1,\"status\":3}]}",
            listKotonohaExportData = new List<ExportDataManager.KotonohaExportData>
            {
                new ExportDataManager.KotonohaExportData { stageId = StageIdEnum.Stage_1_2, stageLevel = StageLevelEnum.Normal, kotonohaStepList = "[]" },
            },
        };

        /// <summary>
        /// Answers the next file dialog as a person would: a Windows Forms timer finds the open
        /// dialog, types the path into its file name box and presses its Save or Open button.
        /// </summary>
        private static void AnswerFileDialog(string path)
        {
            // A Windows Forms timer raises Tick through the message loop of the thread that
            // created it, which a modal dialog keeps pumping, so it fires while the dialog is up.
            var timer = new Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // The last modal open form is taken as the dialog. Until one appears, each tick
                // returns and tries again 50 ms later.
                Forms.Form dialog = Forms.Application.OpenForms.Cast<Forms.Form>().LastOrDefault(f => f.Modal);
                if (dialog == null) return;
                // Disposing stops the timer so the path is entered only once.
                timer.Dispose();
                // The file name box is the first editable ComboBox found by walking every nested
                // control; the exact type check skips subclasses.
                Controls(dialog).OfType<Forms.ComboBox>().First(c => c.GetType() == typeof(Forms.ComboBox) && c.DropDownStyle == Forms.ComboBoxStyle.DropDown).Text = path;
                // AcceptButton is the dialog's default button, and clicking it confirms the path.
                dialog.AcceptButton.PerformClick();
            };
            timer.Start();
        }

        /// <summary>
        /// Yields the control itself, then all of its descendants depth first.
        /// </summary>
        private static IEnumerable<Forms.Control> Controls(Forms.Control control) =>
            new[] { control }.Concat(control.Controls.Cast<Forms.Control>().SelectMany(Controls));
    }
}
