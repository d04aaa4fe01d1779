/*
 * Builds the StageSelect scene in code. It creates the stage panels and a line prefab under the
 * map, then the level popup, the Linkle button and balloon, the start-stage setting popup and the
 * game clear panel. Finally StageSelectUICtrl receives the panels, Linkle, the fader and the level
 * controller. Panels are generated from StageIdEnum, limited to Stage_1_1 through Stage_3_4. The
 * same List goes to PanelObjectsCtrl, and an array copy of it goes to StageSelectUICtrl, so both
 * see the panels in one order. Crown and LevelButton build the repeated parts. PanelClipCurves
 * gives the panel animator's SetInteractable event a method to call.
 */
using System;
using System.Collections.Generic;
using TELRIRIX.ProgLink.Common;
using TELRIRIX.ProgLink.StageSelect;
using UnityEngine;
using UnityEngine.UI;
using static ProgLinkHost.Build;
using static TELRIRIX.ProgLink.Common.StageIdManager;

namespace ProgLinkHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// StageSelect: the map of the twelve stage panels (1_1 to 3_4, areas in order, as the
        /// panel indexes of StageSelectUICtrl and PanelObjectsCtrl expect) with their lines, the
        /// level popup, the Linkle button and balloon, the start-stage setting, the game clear
        /// panel, and the back and tutorial buttons.
        /// </summary>
        [Scene("StageSelect")]
        private static void StageSelect()
        {
            // The fader goes to StageSelectUICtrl and the alert to the start-stage setting.
            GameObject fader = Prefabs.Fader();
            GameObject alert = Prefabs.Alert();
            GameObject canvas = Obj("CanvasStageSelect");

            // 地図: the panels come first, so their Start (Lock) runs before StageSelectUICtrl's
            // Start unlocks them, as the engine's animator resolves both triggers in that order.
            GameObject map = Obj("StageMap", canvas);
            // Container for the lines between panels; PanelObjectsCtrl gets it as transformLines.
            GameObject lines = Obj("StageLines", map);
            var panels = new List<StagePanelCtrl>();
            // Enum.GetValues returns the values sorted by value, and the panel order follows that.
            foreach (StageIdEnum id in Enum.GetValues(typeof(StageIdEnum)))
            {
                if (id < StageIdEnum.Stage_1_1 || id > StageIdEnum.Stage_3_4) continue;
                // Strips the prefix, so Stage_2_3 gives "2_3", which names every child of the
                // panel.
                string no = id.ToString().Substring("Stage_".Length);
                // This is read before Add, so the first panel has index 0.
                int index = panels.Count;
                // Four panels per row, 200 apart. For index 5, x = 5 % 4 * 200 = 200 and y = (-5 /
                // 4) * 200 = -200, since integer division truncates toward zero.
                GameObject g = Obj("StagePanel_" + no, map).Rect(index % 4 * 200, -index / 4 * 200, 160, 160);
                ((RectTransform)g.transform).offsetMax = new Vector2(index % 4 * 200 + 80, -index / 4 * 200 + 80);
                g.AddComponent<CanvasGroup>();
                var button = g.AddComponent<Button>();
                g.AddComponent<PanelClipCurves>();
                // The clips' only events switch taps off at the start of Lock and on at the start
                // of Unlock, through PanelClipCurves.
                g.Animator()
                    .AddClip("Lock", 0.5f, (0f, "SetInteractable", "false"))
                    .AddClip("Unlock", 1f, (0f, "SetInteractable", "true"));
                g.AddComponent<AudioSource>();
                var panel = g.AddComponent<StagePanelCtrl>();
                // パネルのタップ: LoadScene is private; the engine calls it by name.
                button.onClick.AddPersistentListener(panel, "LoadScene");
                // The empty-stage image starts inactive.
                GameObject empty = Obj("StageEmpty_" + no, g, null, false);
                panel.stageId = id;
                panel.animator = g.GetComponent<Animator>();
                panel.clipUnlock = Clip("Unlock");
                panel.Set("objImageEmpty", empty)
                    .Set("imageBase", g.AddComponent<Image>())
                    .Set("imageEmpty", empty.AddComponent<Image>())
                    .Set("objImageCrownBronze", Crown("CrownBronze_" + no, g, "どうのかんむり"))
                    .Set("objImageCrownSilver", Crown("CrownSilver_" + no, g, "ぎんのかんむり"))
                    .Set("objImageCrownGold", Crown("CrownGold_" + no, g, "きんのかんむり"))
                    .Set("tmprStageName", Ruby("StageName_" + no, g));
                panels.Add(panel);
            }
            // Template for the lines that PanelObjectsCtrl draws under StageLines.
            GameObject linePrefab = EngineLoop.Prefab(() =>
            {
                GameObject g = Obj("StageLine");
                g.AddComponent<RawImage>();
                g.AddComponent<StageLineCtrl>();
                return g;
            });
            var panelObjects = map.AddComponent<PanelObjectsCtrl>();
            panelObjects.listStagePanel = panels;
            panelObjects.transformLines = lines.transform;
            panelObjects.objLine = linePrefab;

            var ui = Obj("StageSelectUI", canvas);
            var uiCtrl = ui.AddComponent<StageSelectUICtrl>();

            // レベル選択
            GameObject levels = Obj("StageLevel", canvas, null, false);
            var levelCtrl = levels.AddComponent<StageLevelCtrl>();
            GameObject levelPopup = Obj("StageLevelPopup", levels);
            // Each level button carries the StageLevelEnum it selects.
            levelCtrl.Set("tmprTitle", Ruby("StageLevelTitle", levelPopup))
                .Set("lbcNormal", LevelButton("NormalButton", levelPopup, levelCtrl, "OnNormalButton", StageLevelEnum.Normal))
                .Set("lbcAddition", LevelButton("AdditionButton", levelPopup, levelCtrl, "OnAdditionButton", StageLevelEnum.Addition))
                .Set("lbcSpecial", LevelButton("SpecialButton", levelPopup, levelCtrl, "OnSpecialButton", StageLevelEnum.Special))
                .Set("_popupCtrl", levelPopup.Popup());
            Button("StageLevelCloseButton", levelPopup, levelCtrl, "CloseAnimaton");

            // リンクル: the button pulses until the first explanation; the balloon shows the line.
            Button linkleButton = Button("LinkleButton", canvas, uiCtrl, "OnExplanation");
            // Two clips with no events; the Linkle button's animator goes to StageSelectUICtrl at
            // the end.
            linkleButton.gameObject.Animator().AddClip("LinkleBeat", 1f).AddClip("Idol", 1f);
            GameObject linkle = Obj("LinkleUI", canvas, "LinkleUI");
            var linkleCtrl = linkle.AddComponent<LinkleUICtrl>();
            linkleCtrl.objBalloon = Obj("LinkleBalloon", linkle, null, false);
            linkleCtrl.textMeshProRuby = Ruby("LinkleMessage", linkleCtrl.objBalloon);
            // The close listener calls SetActive on the balloon object itself with "false", with
            // no controller method in between.
            Button("LinkleBalloonCloseButton", linkleCtrl.objBalloon, null, null).onClick.AddPersistentListener(linkleCtrl.objBalloon, "SetActive", "false");

            // 開始ステージ設定: twelve buttons, PopupSaveAlertCanvas(0) to (11).
            GameObject setting = Obj("CanvasStartStageSetting", canvas, null, false);
            setting.AddComponent<CanvasGroup>();
            var settingCtrl = setting.AddComponent<StartStageSettingCtrl>();
            GameObject settingPopup = Obj("StartStagePopup", setting);
            var buttonImages = new List<Image>();
            // Each button passes its index, "0" to "11", to PopupSaveAlertCanvas. Its Image is
            // added to listButtonImage at the same position.
            for (int i = 0; i < 12; i++)
            {
                Button b = Button("StartStageButton" + i, settingPopup, null, null);
                b.onClick.AddPersistentListener(settingCtrl, "PopupSaveAlertCanvas", i.ToString());
                buttonImages.Add(b.GetComponent<Image>());
            }
            Button("StartStageCloseButton", settingPopup, settingCtrl, "CloseAnimaton");
            // The five colour sprites are assigned by field name for the setting controller to
            // apply to those images.
            settingCtrl.Set("prefabAlertCanvas", alert)
                .Set("_popupCtrl", settingPopup.Popup())
                .Set("listButtonImage", buttonImages)
                .Set("spriteYellow", Sprite("Yellow"))
                .Set("spriteBlue", Sprite("Blue"))
                .Set("spriteGreen", Sprite("Green"))
                .Set("spritePink", Sprite("Pink"))
                .Set("spriteGrey", Sprite("Grey"));
            Button("StartStageSettingButton", canvas, settingCtrl, "Show");

            // 全ステージクリア
            GameObject clear = Obj("GameClearPanel", canvas);
            // The clear panel's controller is given the panel's own animator.
            clear.AddComponent<GameClearPanelCtrl>()._animator = clear.Animator();

            Button("BackButton", canvas, uiCtrl, "OnBackButton");
            Button("TutorialButton", canvas, uiCtrl, "OnTutorialButton");

            // An array copy of the panel list.
            uiCtrl.stagePanelCtrls = panels.ToArray();
            uiCtrl.audioSource = ui.AddComponent<AudioSource>();
            uiCtrl.linkleUICtrl = linkleCtrl;
            uiCtrl.prefabSceneSwitchFader = fader;
            uiCtrl.transformCanvasStageSelect = canvas.transform;
            uiCtrl.objPanelObjectsCtrl = panelObjects;
            uiCtrl.Set("tmpr", Ruby("PlayerName", canvas))
                .Set("stageLevelCtrl", levelCtrl)
                .Set("animatorLinkleButton", linkleButton.GetComponent<Animator>());
        }

        /// <summary>A crown: hidden until ShowCrown; its label stands in for the picture.</summary>
        private static GameObject Crown(string name, GameObject panel, string label)
        {
            GameObject g = Text(name, panel, label).gameObject;
            g.SetActive(false);
            return g;
        }

        /// <summary>
        /// Builds one level button whose tap goes to the given StageLevelCtrl method. Its
        /// LevelButtonCtrl gets the level, a label, and lock and clear images, each named after the
        /// button.
        /// </summary>
        private static LevelButtonCtrl LevelButton(string name, GameObject popup, StageLevelCtrl target, string method, StageLevelEnum level)
        {
            Button button = Button(name, popup, target, method);
            return button.gameObject.AddComponent<LevelButtonCtrl>()
                .Set("stageLevel", level)
                .Set("textLevelName", Text(name + "Label", button.gameObject))
                .Set("imageLock", Obj<Image>(name + "Lock", button.gameObject))
                .Set("imageCrear", Obj<Image>(name + "Clear", button.gameObject));
        }

        /// <summary>
        /// What the panel's Lock and Unlock clips animate besides their events: whether the panel
        /// takes taps (asset content, so the host supplies it).
        /// </summary>
        private sealed class PanelClipCurves : MonoBehaviour
        {
            /// <summary>
            /// Called by name from the Lock and Unlock clip events with "false" or "true". It reads
            /// the CanvasGroup that StageSelect adds to every panel before this component.
            /// </summary>
            private void SetInteractable(bool isOn)
            {
                GetComponent<CanvasGroup>().interactable = isOn;
            }
        }
    }
}
