using TELRIRIX.ProgLink.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static ProgLinkHost.Build;

namespace ProgLinkHost
{
    /// <summary>
    /// The part every stage scene (Collect, Combine, Challenge) shares: the StageUICtrl with its
    /// control panel, the program list copy, the result popup, the pause screen, the back button
    /// and alert, Linkle's balloon, the order balloons over Itto, the Combine hint and the program
    /// form, which StageUICtrl.OnEnable instantiates under the canvas as "ProgramForm".
    ///
    /// A stage scene makes its camera and manager with Stage(...), builds its canvas, calls
    /// Build(canvas, itto) and wires the result into its own
    /// StageUIBaseCtrl subclass (stageUICtrl, linkleUICtrl) and player (Viewer). StageCtrl finds
    /// nothing here by itself: StageUICtrl finds the scene's StageCtrl (FindObjectsOfType).
    ///
    /// Names a player presses: ProgrammingButton (opens the form), PlayPauseButton, StopButton,
    /// FastButton (pressed: 3x until the stage resets the speed at the next play, pause, stop,
    /// form or result), BackButton (then YesButton / NoButton), LinkleButton (then
    /// LinkleBalloonCloseButton), AdditionStageButton, MovieButton; on the result popup
    /// ResultWinCloseButton / ResultLoseCloseButton. The control panel (x 860) lies under
    /// ControlPanelShadow and the whole screen under PauseCanvas: both are canvases sorted above
    /// it, so while they show, a press lands on them (see Host.Click).
    /// </summary>
    public static class StageUI
    {
        /// <summary>What a stage scene wires into its own controllers.</summary>
        public sealed class Parts
        {
            public StageUICtrl Ctrl;
            public LinkleUICtrl Linkle;
            public KotonohaViewerCtrl Viewer;
        }

        /// <summary>
        /// The stage's camera (tagged "MainCamera": StageUICtrl follows it) and its manager object
        /// (name: the StageCtrl's object) with the looping BGM that StageCtrl plays and stops.
        /// </summary>
        public static (GameObject camera, GameObject manager) Stage(string managerName, string bgmName)
        {
            GameObject camera = Obj("Main Camera", (Transform)null, "MainCamera");
            camera.AddComponent<Camera>();
            GameObject manager = Obj(managerName);
            var bgm = manager.AddComponent<AudioSource>();
            bgm.clip = Clip(bgmName, 60f);
            bgm.loop = true;
            return (camera, manager);
        }

        /// <summary>
        /// Builds the shared stage UI under canvas (its parent must also take the program form and,
        /// on Collect, the "TutorialUI"). viewerTarget is the player the order balloons follow;
        /// moviePanel the observation video panel (Challenge) or null.
        /// </summary>
        public static Parts Build(GameObject canvas, Transform viewerTarget, GameObject moviePanel = null)
        {
            GameObject root = Obj("StageUI", canvas).Rect(0, 0, 1920, 1080);
            var ui = root.AddComponent<StageUICtrl>();

            // 左上：ステージ名、もどる、リンクル、追加ミッション、観察動画
            var stageName = Ruby("StageName", root);
            stageName.gameObject.Rect(-700, 500, 400, 60);
            GameObject back = Button("BackButton", root, ui, "PopupBackAlertCanvas").gameObject.Rect(-880, 500, 120, 60);
            Button linkleButton = Button("LinkleButton", root, ui, "ShowLinkleUI");
            linkleButton.gameObject.Rect(-880, 380, 120, 100).Animator().AddClip("LinkleBeat", 1f).AddClip("Idol", 1f);
            GameObject addition = Button("AdditionStageButton", root, ui, "OnAdditionStageButton").gameObject.Rect(-880, 260, 120, 60);
            Text("AdditionStageLabel", addition, "ついかミッション");
            GameObject movie = Button("MovieButton", root, ui, "ShowMoviePanel").gameObject.Rect(-880, 140, 120, 60);

            // 右：操作パネル
            GameObject programming = Button("ProgrammingButton", root, ui, "OnProgrammingButton").gameObject.Rect(860, 440, 180, 80);
            Text("ProgrammingLabel", programming, "プログラム");

            GameObject playPause = PressButton("PlayPauseButton", root, null, null).Rect(860, 340, 180, 80);
            var playPauseCtrl = playPause.AddComponent<PlayPauseButtonCtrl>();
            PressTrigger(playPause).AddPersistentListener(playPauseCtrl, "OnPlayPauseButton");
            playPauseCtrl.objIconPlay = Text("IconPlay", playPause, "▶ さいせい").gameObject;
            playPauseCtrl.objIconPause = Text("IconPause", playPause, "❚❚ いちじていし").gameObject;
            playPauseCtrl.onPlay = new UnityEvent();
            playPauseCtrl.onPlay.AddPersistentListener(ui, "OnPlayButton");
            playPauseCtrl.onPause = new UnityEvent();
            playPauseCtrl.onPause.AddPersistentListener(ui, "OnPauseButton");
            playPauseCtrl.prefabPauseCanvas = PauseCanvas();

            GameObject stop = PressButton("StopButton", root, ui, "OnStopButton").Rect(860, 240, 180, 80);
            Text("StopLabel", stop, "■ ていし");
            playPauseCtrl.objStopButton = stop;

            GameObject fast = PressButton("FastButton", root, null, null).Rect(860, 140, 180, 80);
            fast.AddComponent<AudioSource>().clip = Clip("FastSE");
            var fastCtrl = fast.AddComponent<FastButtonCtrl>();
            PressTrigger(fast).AddPersistentListener(fastCtrl, "OnButtonDown");
            fastCtrl.Set("imageEnabledButton", Sprite("FastEnabled"))
                .Set("imageDisabledButton", Sprite("FastDisabled"))
                .Set("imageButton", fast.GetComponent<Image>())
                .Set("imageIcon", Obj<Image>("FastIcon", fast))
                .Set("text", Text("FastLabel", fast, "▶▶ はやおくり"));

            // プログラムの写し：実行中のステップが光る
            GameObject list = Obj("ProgramList", root).Rect(860, -200, 200, 640);
            var scroll = list.AddComponent<ScrollRectPinch>();
            scroll.content = (RectTransform)Obj("ProgramListContent", list).Rect(0, 300, 200, 0).transform;
            ui.topPosition = Obj("ProgramListTop", root).Rect(860, 100, 0, 0).transform;
            ui.bottomPosition = Obj("ProgramListBottom", root).Rect(860, -500, 0, 0).transform;

            // 操作パネルの影：表示中は操作パネルを押せない
            GameObject shadow = Obj("ControlPanelShadow", root).Rect(860, 290, 200, 420).Sorted(5);
            var shadowImage = shadow.AddComponent<Image>();
            shadowImage.color = new Color(0f, 0f, 0f, 0.5f);

            // リンクルの吹き出し
            GameObject linkle = Obj("LinkleUI", canvas, "LinkleUI");
            var linkleCtrl = linkle.AddComponent<LinkleUICtrl>();
            linkleCtrl.objBalloon = Obj("LinkleBalloon", linkle, null, false);
            linkleCtrl.textMeshProRuby = Ruby("LinkleMessage", linkleCtrl.objBalloon);
            Button("LinkleBalloonCloseButton", linkleCtrl.objBalloon, null, null).onClick.AddPersistentListener(linkleCtrl.objBalloon, "SetActive", "false");

            // コトノハの吹き出し（イットの上）
            var viewer = Obj<KotonohaViewerCtrl>("KotonohaViewer", canvas);
            viewer.transformTarget = viewerTarget;
            viewer.prefabBalloon = BalloonPrefab();

            // 合体ステージのヒント（Combine のシーンだけで出る）
            var internalTutorial = Obj<InternalTutorialCtrl>("InternalTutorial", canvas);
            internalTutorial.Set("objInternalTutorialCombine", Ruby("InternalTutorialCombine", internalTutorial.gameObject, "ふしぎの<r=み>実</r>をタップすると、わけられるよ！").gameObject);

            // カメラ回転キャンバス（ポーズ中はポーズ画面の上に出る）
            Obj<Canvas>("CameraRotateCanvas", canvas);

            ui.prefabProgramForm = ProgramFormPrefab.ProgramForm();
            ui.scrollRect = scroll;
            ui.prefabResultUI = ResultPrefab();
            ui.imageControlPanelShadowImage = shadowImage;
            ui.playPauseButtonCtrl = playPauseCtrl;
            ui.prefabAlertCanvas = Prefabs.Alert();
            ui.objBackButton = back;
            ui.Set("prefabSceneSwitchFader", Prefabs.Fader())
                .Set("objMovieButton", movie)
                .Set("objMoviePanel", moviePanel)
                .Set("tmprStageName", stageName)
                .Set("objAdditionStageButton", addition)
                .Set("objLinkleButton", linkleButton.gameObject)
                .Set("animatorLinkleButton", linkleButton.GetComponent<Animator>())
                .Set("fastButtonCtrl", fastCtrl);
            return new Parts { Ctrl = ui, Linkle = linkleCtrl, Viewer = viewer };
        }

        /// <summary>
        /// The result popup: the win panel (stage name, the next stage and additional mission
        /// groups, ResultWinCloseButton) and the lose panel (ResultLoseCloseButton), on a canvas
        /// above the control panel's shadow.
        /// </summary>
        public static GameObject ResultPrefab() => EngineLoop.Prefab(() =>
        {
            GameObject g = Obj("ResultUI").Sorted(10);
            g.Animator().AddClip("FadeOut", 0.5f);
            g.AddComponent<AudioSource>();
            var result = g.AddComponent<ResultUICtrl>();

            GameObject win = Obj<Image>("ResultWinUI", g).gameObject.Rect(0, 0, 800, 500);
            var winCtrl = win.AddComponent<ResultWinUICtrl>();
            Text("ResultWinTitle", win, "ステージクリア！");
            result.textResultWinUI_StageName = Text("ResultWinStageName", win);
            GameObject next = Obj("NextStageGroup", win);
            Text("NextStageMessage", next, "つぎのステージがひらいたよ！");
            GameObject additionGroup = Obj("AdditionMissionGroup", win);
            Text("AdditionMissionMessage", additionGroup, "ついかミッションがひらいたよ！");
            Button("ResultWinCloseButton", win, result, "OnCloseSuccessUI").gameObject.Rect(0, -200, 200, 60);
            winCtrl.Set("objGroupNextStage", next).Set("objGroupAdditionMission", additionGroup);

            GameObject lose = Obj<Image>("ResultLoseUI", g).gameObject.Rect(0, 0, 800, 500);
            Text("ResultLoseTitle", lose, "ざんねん…");
            result.textResultLoseUI_StageName = Text("ResultLoseStageName", lose);
            Button("ResultLoseCloseButton", lose, result, "OnClose").gameObject.Rect(0, -200, 200, 60);
            result.objResultLoseUI = lose;

            result.Set("resultWinUICtrl", winCtrl)
                .Set("clipWin", Clip("ResultWin", 2f))
                .Set("clipLose", Clip("ResultLose", 2f));
            return g;
        });

        /// <summary>
        /// The order balloon (OrderDisplayCtrl) that pops over Itto for each step and over a cat
        /// when it is tapped: its clip plays on appearing, sounds, and removes it after 2 s.
        /// </summary>
        public static GameObject BalloonPrefab() => EngineLoop.Prefab(() =>
        {
            GameObject g = Obj("OrderBalloon");
            var audio = g.AddComponent<AudioSource>();
            var order = g.AddComponent<OrderDisplayCtrl>();
            g.Animator().AddClip("Show", 2f, (0.1f, "PlaySE", null), (2f, "DestroySelf", null));
            g.AddComponent<EntryState>().state = "Show";
            GameObject normal = Obj("OrderNormal", g);
            GameObject reverse = Obj("OrderReverse", g, null, false);
            order.Set("tmprOrder", Ruby("OrderText", normal))
                .Set("tmprOrderReverse", Ruby("OrderTextReverse", reverse))
                .Set("clipOK_Long", Clip("OrderOKLong"));
            order.imageOrder = Obj<Image>("OrderImage", normal);
            order.imageX = Obj<Image>("OrderX", normal);
            order.imageOrderReverse = Obj<Image>("OrderImageReverse", reverse);
            order.imageXReverse = Obj<Image>("OrderXReverse", reverse);
            order.audioSource = audio;
            order.clipOK = Clip("OrderOK");
            order.clipNG = Clip("OrderNG");
            order.objNormal = normal;
            order.objReverse = reverse;
            return g;
        });

        /// <summary>The pause screen: a full-screen canvas above everything that stops time while it exists.</summary>
        private static GameObject PauseCanvas() => EngineLoop.Prefab(() =>
        {
            GameObject g = Obj("PauseCanvas").Rect(0, 0, 1920, 1080).Sorted(20);
            g.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.3f);
            g.AddComponent<CanvasPauseCtrl>();
            Text("PauseText", g, "いちじていし中");
            return g;
        });

        /// <summary>A button that acts on press (pointer down), as the control panel's buttons do.</summary>
        private static GameObject PressButton(string name, GameObject parent, Object target, string method)
        {
            GameObject g = Button(name, parent, null, null).gameObject;
            if (target != null) PressTrigger(g).AddPersistentListener(target, method);
            return g;
        }

        private static UnityEvent PressTrigger(GameObject g) => (g.GetComponent<PointerDownTrigger>() ?? g.AddComponent<PointerDownTrigger>()).onPointerDown;

        /// <summary>
        /// The event trigger the scene sets on a button for pointer down (the engine's EventTrigger
        /// with a PointerDown entry). PlayPauseButtonCtrl presses the play and stop buttons this
        /// way when the pause screen covers them.
        /// </summary>
        public sealed class PointerDownTrigger : MonoBehaviour, IPointerDownHandler
        {
            public UnityEvent onPointerDown = new UnityEvent();

            public void OnPointerDown(PointerEventData eventData) => onPointerDown.Invoke();
        }

        /// <summary>The animator controller's entry state (asset content): played whenever the object wakes.</summary>
        public sealed class EntryState : MonoBehaviour
        {
            public string state;

            private void OnEnable() => GetComponent<Animator>().Play(state);
        }
    }
}
