/*
 * Builds the title scene in code and wires every controller to the others by field, so the
 * resulting objects behave as a hand-made scene would. One root "Canvas" holds the visible title
 * canvas and five canvases created inactive: terms, name entry, player list, settings and trial
 * list, each with its own popup and controller. The canvases refer to one another in cycles (name
 * entry and player list, terms and name entry, settings and trial list), so a reference is filled
 * in only once its target exists, and the title canvas controller is wired last because it needs
 * all of them. One fader, one alert and one pair of button sprites are shared by several
 * controllers.
 */
using Ricimi;
using TELRIRIX.ProgLink.Title;
using UnityEngine;
using UnityEngine.UI;
using static ProgLinkHost.Build;

namespace ProgLinkHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// Title: the title canvas with its buttons, and the terms, name entry, player list,
        /// settings and trial list canvases (all but the title hidden until shown).
        /// </summary>
        [Scene("Title")]
        private static void Title()
        {
            // These two objects are handed to several controllers below: the fader to the trial
            // list and the title canvas, the alert to name entry, the player list, settings and
            // the title canvas.
            GameObject fader = Prefabs.Fader();
            GameObject alert = Prefabs.Alert();
            // The same pair serves the name entry accept button and the player list buttons, where
            // the player list receives them as spritePink and spriteGray.
            Sprite spriteEnabled = Sprite("ButtonEnabled"), spriteDisabled = Sprite("ButtonDisabled");

            GameObject canvas = Obj("Canvas");
            GameObject canvasTitle = Obj("CanvasTitle", canvas);
            var canvasGroupTitle = canvasTitle.AddComponent<CanvasGroup>();
            var titleCanvasCtrl = canvasTitle.AddComponent<TitleCanvasCtrl>();
            var buttonsCtrl = canvasTitle.AddComponent<ButtonsCtrl>();
            AnimatedButton("NewGameButton", canvasTitle, titleCanvasCtrl, "OnNewGameButton");
            // The continue button is kept so that ButtonsCtrl receives its button, image and label
            // together.
            AnimatedButton continueButton = AnimatedButton("ContinueButton", canvasTitle, titleCanvasCtrl, "OnContinueButton");
            AnimatedButton("SettingButton", canvasTitle, titleCanvasCtrl, "OnSettingButton");
            buttonsCtrl.animatedButtonContinueGameButton = continueButton;
            buttonsCtrl.imageContinueGameButton = continueButton.GetComponent<Image>();
            buttonsCtrl.textContinueGameButton = Text("ContinueButtonText", continueButton.gameObject, "つづきから");

            // TitleCtrl lives on its own object outside the canvas; settings reaches it through
            // setting.titleCtrl.
            var titleCtrl = Obj("TitleCtrl").AddComponent<TitleCtrl>();
            titleCtrl.titleCanvasCtrl = titleCanvasCtrl;

            // 利用規約
            GameObject canvasTOS = Obj("CanvasTOS", canvas, null, false);
            var tos = canvasTOS.AddComponent<CanvasTOSCtrl>();
            GameObject tosPopup = Obj("TOSPopup", canvasTOS);
            GameObject content = Obj("TOSContent", tosPopup);
            // The terms controller also gets the title canvas's CanvasGroup, next to its own.
            tos.Set("canvasGroup", canvasTOS.AddComponent<CanvasGroup>())
                .Set("canvasGroupTitle", canvasGroupTitle)
                .Set("_popupCtrl", tosPopup.Popup())
                .Set("rectTransformContent", content.transform)
                .Set("titleCanvasCtrl", titleCanvasCtrl)
                .Set("objDisagreeButton", Button("DisagreeButton", tosPopup, tos, "OnClose").gameObject)
                .Set("objAgreeButton", Button("AgreeButton", tosPopup, tos, "OnAgree").gameObject)
                .Set("textTOS", Text("TextTOS", content));
            // The close button and DisagreeButton both call OnClose, so both leave the terms the
            // same way.
            Button("TOSCloseButton", tosPopup, tos, "OnClose");

            // 名前入力
            GameObject canvasNameEntry = Obj("CanvasNameEntry", canvas, null, false);
            var nameEntry = canvasNameEntry.AddComponent<NameEntryCanvasCtrl>();
            GameObject namePopup = Obj("NameEntryPopup", canvasNameEntry);
            var inputName = Obj<InputField>("InputName", namePopup);
            // CheckName runs on each change of the input, not only when the player accepts.
            inputName.onValueChanged.AddPersistentListener(nameEntry, "CheckName");
            AnimatedButton accept = AnimatedButton("NameAcceptButton", namePopup, nameEntry, "OnAccept");
            AnimatedButton("NameCloseButton", namePopup, nameEntry, "CloseAnimaton");
            // Reading nameEntry._popupCtrl works once Popup() has run here.
            nameEntry._popupCtrl = namePopup.Popup();
            nameEntry.Set("tmprMessage", Ruby("NameMessage", namePopup))
                .Set("inputFieldName", inputName)
                .Set("animatedButton", accept)
                .Set("imageButton", accept.GetComponent<Image>())
                .Set("spriteEnabledButton", spriteEnabled)
                .Set("spriteDeisabledButton", spriteDisabled)
                .Set("titleCanvasCtrl", titleCanvasCtrl)
                .Set("prefabAlertCanvas", alert);

            // プレイヤーリスト
            GameObject canvasPlayers = Obj("CanvasPlayersList", canvas, null, false);
            var playersCanvas = canvasPlayers.AddComponent<PlayersListCanvasCtrl>();
            GameObject playersPopup = Obj("PlayersListPopup", canvasPlayers);
            GameObject scrollView = Obj("PlayerScrollView", playersPopup);
            var scrollRect = scrollView.AddComponent<ScrollRect>();
            scrollRect.content = (RectTransform)Obj("PlayerListContent", scrollView).transform;
            scrollView.Animator();
            var scrollCtrl = scrollView.AddComponent<ScrollViewPlayerListCtrl>();
            scrollCtrl.Set("buttonPrev", Button("PrevPageButton", playersPopup, scrollCtrl, "OnPrev"))
                .Set("buttonNext", Button("NextPageButton", playersPopup, scrollCtrl, "OnNext"))
                .Set("textPageNo", Text("PageNo", playersPopup));
            // Both prefabs are built once here and handed to PlayersListCtrl below as
            // prefabPanelPage and prefabTogglePlayer.
            GameObject pagePrefab = EngineLoop.Prefab(() => Obj("PanelPage"));
            GameObject togglePrefab = EngineLoop.Prefab(() =>
            {
                GameObject g = Obj("TogglePlayer");
                var ctrl = g.AddComponent<TogglePlayerCtrl>();
                var toggle = g.AddComponent<Toggle>();
                // Each toggle reports its own changes to the TogglePlayerCtrl on the same object.
                toggle.onValueChanged.AddPersistentListener(ctrl, "OnValueChanged");
                ctrl.Set("tmprName", Ruby("PlayerName", g))
                    .Set("textDateTime", Text("PlayerDateTime", g))
                    .Set("toggle", toggle)
                    .Set("animatedButton", g.AddComponent<AnimatedButton>())
                    .Set("imageButton", g.AddComponent<Image>());
                return g;
            });
            GameObject playerList = Obj("PlayerList", playersPopup);
            playerList.AddComponent<ToggleGroup>();
            var playersListCtrl = playerList.AddComponent<PlayersListCtrl>();
            // Delete goes to the title canvas controller, not the player list, and
            // PopupPlayerDeleteConfirmation is called there.
            AnimatedButton delete = AnimatedButton("DeleteButton", playersPopup, titleCanvasCtrl, "PopupPlayerDeleteConfirmation");
            AnimatedButton playerAccept = AnimatedButton("PlayerAcceptButton", playersPopup, playersCanvas, "OnAccept");
            AnimatedButton export = AnimatedButton("ExportButton", playersPopup, playersCanvas, "OnExportButton");
            // The import button gets no image or sprites on PlayersListCtrl; only the player list
            // canvas holds it, as objImportButton.
            AnimatedButton import = AnimatedButton("ImportButton", playersPopup, playersCanvas, "OnImportButton");
            AnimatedButton("PlayersListCloseButton", playersPopup, playersCanvas, "CloseAnimaton");
            playersListCtrl.Set("imageDeleteButton", delete.GetComponent<Image>())
                .Set("animatedButtonDelete", delete)
                .Set("imageAcceptButton", playerAccept.GetComponent<Image>())
                .Set("animatedButtonAccept", playerAccept)
                .Set("imageExportButton", export.GetComponent<Image>())
                .Set("animatedButtonExport", export)
                .Set("spritePink", spriteEnabled)
                .Set("spriteGray", spriteDisabled)
                .Set("audioSource", playerList.AddComponent<AudioSource>())
                .Set("scrollRectPlayerList", scrollRect)
                .Set("scrollViewPlayerListCtrl", scrollCtrl)
                .Set("prefabPanelPage", pagePrefab)
                .Set("prefabTogglePlayer", togglePrefab);
            playersCanvas._popupCtrl = playersPopup.Popup();
            playersCanvas.Set("playersListCtrl", playersListCtrl)
                .Set("objDeleteButton", delete.gameObject)
                .Set("objAcceptButton", playerAccept.gameObject)
                .Set("objExportButton", export.gameObject)
                .Set("objImportButton", import.gameObject)
                .Set("titleCanvasCtrl", titleCanvasCtrl)
                .Set("prefabAlertCanvas", alert)
                .Set("nameEntryCanvasCtrl", nameEntry);
            // Set only now, because the player list canvas did not exist when the name entry was
            // built.
            nameEntry.Set("playersListCanvasCtrl", playersCanvas);

            // 設定
            GameObject canvasSetting = Obj("CanvasSetting", canvas, null, false);
            canvasSetting.AddComponent<CanvasGroup>();
            var setting = canvasSetting.AddComponent<SettingCanvasCtrl>();
            GameObject settingPopup = Obj("SettingPopup", canvasSetting);
            var slider = Obj<Slider>("SoundSlider", settingPopup);
            // OnSoundMute is called with each new slider value.
            slider.onValueChanged.AddPersistentListener(setting, "OnSoundMute");
            Button("PlayerListButton", settingPopup, setting, "OnPlayerListButton");
            Button("TrialButton", settingPopup, setting, "OnTrialButton");
            Button("TOSButton", settingPopup, setting, "OnTOSButton");
            Button("SettingCloseButton", settingPopup, setting, "CloseAnimaton");
            setting.titleCtrl = titleCtrl;
            setting.prefabAlertCanvas = alert;
            // Each of the four popups gets its controller's _popupCtrl from Popup() on its own
            // popup object.
            setting._popupCtrl = settingPopup.Popup();

            // 体験版リスト
            GameObject canvasTrial = Obj("CanvasTrialList", canvas, null, false);
            var trial = canvasTrial.AddComponent<TrialListCanvasCtrl>();
            GameObject trialPopup = Obj("TrialListPopup", canvasTrial);
            Button("TutorialButton", trialPopup, trial, "OnTutorialButton");
            Button("DemoButton", trialPopup, trial, "OnStageButton_1");
            Button("TrialCloseButton", trialPopup, trial, "CloseAnimaton");
            trial._popupCtrl = trialPopup.Popup();
            trial.prefabSceneSwitchFader = fader;
            // The trial list is given the title canvas's transform as transformCanvasStageSelect.
            trial.transformCanvasStageSelect = canvasTitle.transform;
            trial.Set("settingCanvasCtrl", setting);

            // This chain waits until the trial list exists, since it hands over trialCanvasCtrl
            // along with the player list and terms controllers.
            setting.Set("textVersion", Text("Version", settingPopup))
                .Set("settingCanvasCtrl", setting)
                .Set("playersListCanvasCtrl", playersCanvas)
                .Set("trialCanvasCtrl", trial)
                .Set("canvasTOSCtrl", tos)
                .Set("sliderSound", slider);
            // The terms canvas gets the name entry only here, as the name entry was built after
            // it.
            tos.Set("nameEntryCanvasCtrl", nameEntry);

            // The title canvas controller is wired last, when every canvas it refers to has been
            // built.
            titleCanvasCtrl.prefabAlertCanvas = alert;
            titleCanvasCtrl.buttonsCtrl = buttonsCtrl;
            titleCanvasCtrl.Set("prefabSceneSwitchFader", fader)
                .Set("canvasTOSCtrl", tos)
                .Set("nameEntryCanvasCtrl", nameEntry)
                .Set("playersListCanvasCtrl", playersCanvas)
                .Set("settingCanvasCtrl", setting)
                .Set("trialListCanvasCtrl", trial);
        }
    }
}
