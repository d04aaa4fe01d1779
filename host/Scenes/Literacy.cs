/*
 * Builds the Literacy scene in code: first the prefabs the scene instantiates, then the 3D objects
 * (Linkle, the virus group, the sound player), then the UI canvas. Each controller is handed the
 * objects and other controllers it drives. Where a controller needs something built later, the
 * link is made after both exist: the heart gauge is passed to the virus group, and the cell prefab
 * and panels to the result table. LiteracyCtrl is created early so the result buttons can target
 * it, and it receives the objects and UI controllers in the last two lines.
 */
using System.Collections.Generic;
using Ricimi;
using TELRIRIX.ProgLink.Challenge;
using TELRIRIX.ProgLink.Common;
using TELRIRIX.ProgLink.Literacy;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static ProgLinkHost.Build;

namespace ProgLinkHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// Literacy (stages 1_4, 2_4, 3_4): Linkle and the virus group, and the "LiteracyStageUI"
        /// canvas with the start button, the question and advice balloons, four answer buttons
        /// (AnswerButton1-4), the next and back buttons, the heart gauge, and the result panel with
        /// its table of cells (PanelResultCell prefab) and the detail panel. AnswerLock (over the
        /// answer buttons, while shown) and Fade (over the screen, while its clip plays) are
        /// canvases sorted above, so a press then lands on them (see Host.Click). Started without a
        /// stage, the scene itself falls back to 3_4 at the Addition level.
        /// </summary>
        [Scene("Literacy")]
        private static void Literacy()
        {
            // The fader becomes LiteracyUICtrl's scene switch fader and the alert its alert canvas
            // prefab, both near the end of the method.
            GameObject fader = Prefabs.Fader();
            GameObject alert = Prefabs.Alert();
            // EngineLoop.Prefab takes a builder lambda and returns the GameObject that the
            // controllers keep as a template. The virus, smoke, hit and attack templates go to the
            // virus group and Linkle below.
            GameObject virus = EngineLoop.Prefab(() =>
            {
                GameObject g = Obj("Virus");
                // The virus controller's animator is passed through Set by field name, since it is
                // not assigned directly.
                g.AddComponent<NewVirusCtrl>().Set("animator", g.Animator());
                return g;
            });
            GameObject smoke = EngineLoop.Prefab(() => Obj("VirusSmoke"));
            GameObject hit = EngineLoop.Prefab(() => Obj("VirusHit"));
            GameObject attack = EngineLoop.Prefab(() => Obj("AttackEffect"));

            // Its literacyObjectsCtrl and literacyUICtrl fields stay unset until the final two
            // lines, after both halves are built.
            var literacyCtrl = Obj("LiteracyCtrl").AddComponent<LiteracyCtrl>();

            // 3D側：リンクルとウイルス
            GameObject objects = Obj("LiteracyObjects");
            var objectsCtrl = objects.AddComponent<LiteracyObjectsCtrl>();
            GameObject linkle = Obj("Linkle", objects);
            Obj("LinkleBody", linkle);
            var linkleCtrl = linkle.AddComponent<LiteracyLinkleCtrl>();
            linkleCtrl.animator = linkle.Animator();
            // Linkle's effect template is the AttackEffect prefab built above.
            linkleCtrl.publicEffect = attack;
            GameObject virusGroup = Obj("VirusGroup", objects);
            // The hit sound is the clip of the virus group's own AudioSource.
            virusGroup.AddComponent<AudioSource>().clip = Clip("SeHit");
            var virusGroupCtrl = virusGroup.AddComponent<VirusGroupCtrl>();
            virusGroupCtrl.prefabVirus = virus;
            virusGroupCtrl.prefabEffect01 = smoke;
            virusGroupCtrl.prefabEffect02 = hit;
            // The objects controller reaches Linkle and the viruses only through these two fields.
            objectsCtrl.virusGroupCtrl = virusGroupCtrl;
            objectsCtrl.literacyLinkleCtrl = linkleCtrl;
            GameObject se = Obj("LiteracySe", objects);
            se.AddComponent<AudioSource>();
            // The list holds Se0 first and Se1 second.
            se.AddComponent<LiteracySeCtrl>().listAudioClip = new List<AudioClip> { Clip("Se0"), Clip("Se1") };

            // The canvas is 1920 by 1080 around the origin; Fade below uses the same rect so it
            // covers the whole screen.
            GameObject canvas = Obj("LiteracyStageUI").Rect(0, 0, 1920, 1080);
            for (int i = 1; i <= 2; i++) Obj<Image>("ImageCloud" + i, canvas).gameObject.AddComponent<ImageCloudCtrl>();

            GameObject ui = Obj("LiteracyUI", canvas);
            ui.AddComponent<AudioSource>().clip = Clip("Bgm");
            var uiCtrl = ui.AddComponent<LiteracyUICtrl>();
            Obj("FaderRoot", ui);
            // フェード：クリップの間だけ画面を覆い、押されたものを受け止める
            GameObject fade = Obj("Fade", ui).Rect(0, 0, 1920, 1080).Sorted(10);
            // The fade image starts disabled, so it blocks nothing until the Fade clip enables it
            // at 0 s and disables it again at 1 s.
            fade.AddComponent<Image>().enabled = false;
            uiCtrl.animatorFade = fade.Animator().AddClip("Fade", 1f, (0f, "set_enabled", "true"), (1f, "set_enabled", "false"));

            // Button binds the tap by method name on the target passed, here uiCtrl.
            GameObject virusBalloon = Button("VirusBalloon", ui, uiCtrl, "OnTapVirusBalloon").gameObject;
            uiCtrl.objVirusBalloon = virusBalloon;
            uiCtrl.textMeshProRubyVirusBalloon = Ruby("VirusBalloonText", virusBalloon);

            GameObject linkleBalloon = Obj("LinkleBalloon", ui);
            linkleBalloon.Animator();
            var balloonCtrl = linkleBalloon.AddComponent<LinkleBalloonCtrl>();
            Button("LinkleBalloonButton", linkleBalloon, uiCtrl, "OnTapLinkleBalloon");
            balloonCtrl.textMeshProRuby = Ruby("LinkleBalloonText", linkleBalloon);
            // The page buttons call the balloon's own controller, not uiCtrl.
            balloonCtrl.buttonPrevPage = Button("BalloonPrevButton", linkleBalloon, balloonCtrl, "OnTapPrevPageButton");
            balloonCtrl.buttonNextPage = Button("BalloonNextButton", linkleBalloon, balloonCtrl, "OnTapNextPageButton");
            uiCtrl.objLinkleBalloon = linkleBalloon;
            uiCtrl.linkleBalloonCtrl = balloonCtrl;

            AnimatedButton start = AnimatedButton("StartButton", ui, uiCtrl, "OnStartButton");
            AnimatedButton next = AnimatedButton("NextButton", ui, uiCtrl, "OnNextButton");
            uiCtrl.objStartButton = start.gameObject;
            uiCtrl.objNextButton = next.gameObject;

            // 回答パネル：ボタンの番号が OnAnswerButton の引数
            GameObject panelAnswer = Obj("PanelAnswer", ui);
            var panelAnswerCtrl = panelAnswer.AddComponent<PanelAnswerCtrl>();
            // The answer row sits 300 below centre, 1600 wide and 300 high.
            GameObject answerButtons = Obj("AnswerButtons", panelAnswer).Rect(0, -300, 1600, 300);
            panelAnswerCtrl.objAnswerButtons = answerButtons;
            panelAnswerCtrl.listButtonAnswerCtrl = new List<ButtonAnswerCtrl>();
            for (int i = 0; i < 4; i++)
            {
                // The buttons are created with no listener. Each one then gets OnAnswerButton with
                // its zero-based index as a string, so AnswerButton1 passes "0" and AnswerButton4
                // passes "3".
                AnimatedButton button = AnimatedButton("AnswerButton" + (i + 1), answerButtons, null, null);
                // Centres step by 400 from -600, giving x = -600, -200, 200 and 600. At 360 wide
                // they span -780 to 780, inside the 1600-wide row, with 40 between buttons.
                button.gameObject.Rect(-600 + 400 * i, 0, 360, 240);
                button.onClick.AddPersistentListener(uiCtrl, "OnAnswerButton", i.ToString());
                var answer = button.gameObject.AddComponent<ButtonAnswerCtrl>();
                answer.textMeshProRubyAnswer = Ruby("AnswerText" + (i + 1), button.gameObject);
                answer.textMeshProUGUIAnswer = Obj<TextMeshProUGUI>("AnswerGlyph" + (i + 1), button.gameObject);
                answer.imageButton = button.GetComponent<Image>();
                // Each button carries its own 〇 and × marks for ButtonAnswerCtrl to show.
                answer.objO = Text("AnswerO" + (i + 1), button.gameObject, "〇").gameObject;
                answer.objX = Text("AnswerX" + (i + 1), button.gameObject, "×").gameObject;
                panelAnswerCtrl.listButtonAnswerCtrl.Add(answer);
            }
            // 回答ロック：表示中は回答ボタンを押せない
            GameObject answerLock = Obj("AnswerLock", panelAnswer).Rect(0, -300, 1600, 300).Sorted(5);
            answerLock.AddComponent<Image>();
            panelAnswerCtrl.objPanelLock = answerLock;
            uiCtrl.panelAnswerCtrl = panelAnswerCtrl;

            GameObject counter = Obj("Counter", ui);
            // The judgment image gets an animator and the OK and NG sprites it swaps between.
            var judgment = Obj<Image>("Judgment", ui).gameObject;
            judgment.Animator();
            var judgmentCtrl = judgment.AddComponent<TMPJudgmentCtrl>();
            judgmentCtrl.spriteOK = Sprite("JudgmentOK");
            judgmentCtrl.spriteNG = Sprite("JudgmentNG");
            uiCtrl.tmpJudgmentCtrl = judgmentCtrl;
            // The back button needs no field; its tap goes straight to OnTapBackButton.
            AnimatedButton("BackButton", ui, uiCtrl, "OnTapBackButton");

            // ハートゲージ（足し算面のボス）
            GameObject heart = Obj("HeartGage", ui);
            var heartCtrl = heart.AddComponent<HeartGageCtrl>();
            heartCtrl.heartImage = Obj<Image>("HeartImage", heart);
            heartCtrl.heartText = Text("HeartText", heart);
            heartCtrl.animator = heart.Animator();
            heartCtrl.hitDamageText = Text("HitDamageText", heart);
            // The damage text has its own animator, separate from the gauge's.
            heartCtrl.hitDamageText.gameObject.Animator();
            heartCtrl.imageShield = Obj<Image>("Shield", heart);
            heartCtrl.imageLivesColor = Obj<Image>("LivesColor", heart);
            heartCtrl.imageLivesLights = Obj<Image>("LivesLights", heart);
            // The virus group receives the gauge by field name, which is why the gauge is built
            // before this line.
            virusGroupCtrl.Set("heartGageCtrl", heartCtrl);

            // リザルト
            GameObject result = Obj("PanelResult", ui);
            var resultCtrl = result.AddComponent<PanelResultCtrl>();
            // Retry and finish go to LiteracyCtrl; the list button goes to the result panel's
            // controller.
            Button("RetryButton", result, literacyCtrl, "OnRetry");
            Button("FinishButton", result, literacyCtrl, "OnFinish");
            Button("ResultListButton", result, resultCtrl, "OnResultList");
            GameObject list = Obj("PanelResultList", result);
            var listCtrl = list.AddComponent<PanelResultListCtrl>();
            Button("ResultListCloseButton", list, listCtrl, "OnClosePanelResultList");
            GameObject table = Obj("ResultTable", list);
            var tableCtrl = table.AddComponent<PanelResultTableCtrl>();
            // The detail panel is a child of the list panel, and the table gets it as
            // objPanelDetail so a cell can open it.
            GameObject detail = Obj("PanelDetail", list);
            var detailCtrl = detail.AddComponent<PanelDetailCtrl>();
            Button("DetailCloseButton", detail, detailCtrl, "OnClosePanelDetail");
            detailCtrl.Set("tmprTitle", Ruby("DetailTitle", detail))
                .Set("textCounter", Text("DetailCounter", detail))
                .Set("tmprQuestion", Ruby("DetailQuestion", detail))
                .Set("tmprAnswer", Ruby("DetailAnswer", detail))
                .Set("tmprExplanation", Ruby("DetailExplanation", detail));
            // Each result cell has a number, a mark and a detail button that calls the cell's own
            // controller.
            GameObject cell = EngineLoop.Prefab(() =>
            {
                GameObject g = Obj("PanelResultCell");
                g.AddComponent<Image>();
                var cellCtrl = g.AddComponent<PanelResultCellCtrl>();
                cellCtrl.Set("tmprNo", Ruby("ResultNo", g)).Set("tmprResult", Ruby("ResultMark", g));
                Button("DetailButton", g, cellCtrl, "OnButtonDetail");
                return g;
            });
            // The table gets the cell template plus the UI, result and detail objects it works
            // with.
            tableCtrl.Set("prefabPanelResultCell", cell)
                .Set("literacyUICtrl", uiCtrl)
                .Set("panelResultCtrl", resultCtrl)
                .Set("objPanelDetail", detail);
            // The result panel is linked both ways with the table, list and detail controllers.
            resultCtrl.Set("tmprResult1", Ruby("ResultScore", result))
                .Set("tmprResult2", Ruby("ResultJudge", result))
                .Set("literacyUICtrl", uiCtrl)
                .Set("panelResultTableCtrl", tableCtrl)
                .Set("panelResultListCtrl", listCtrl)
                .Set("panelDetailCtrl", detailCtrl);
            uiCtrl.panelResultCtrl = resultCtrl;

            // Sounds for a right answer, a wrong answer and the end.
            uiCtrl.clipO = Clip("SeO");
            uiCtrl.clipX = Clip("SeX");
            uiCtrl.clipEnd = Clip("SeEnd");
            uiCtrl.literacyCtrl = literacyCtrl;
            uiCtrl.prefabAlertCanvas = alert;
            // The start text lives under the start button, so it moves with it.
            uiCtrl.Set("animatedButtonStartButton", start)
                .Set("animatedButtonNextButton", next)
                .Set("tmprCounter", Ruby("CounterText", counter))
                .Set("tmprStart", Ruby("StartText", start.gameObject))
                .Set("prefabSceneSwitchFader", fader);

            // Last step: LiteracyCtrl becomes the link between the 3D objects and the UI.
            literacyCtrl.literacyObjectsCtrl = objectsCtrl;
            literacyCtrl.literacyUICtrl = uiCtrl;
        }
    }
}
