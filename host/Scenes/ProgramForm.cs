using TELRIRIX.ProgLink.ProgramForm;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static ProgLinkHost.Build;

namespace ProgLinkHost
{
    /// <summary>
    /// The program form prefab (コトノハを組み立てるフォーム) that every stage scene opens
    /// (StageUICtrl.prefabProgramForm) and the DummyParent test screen instantiates.
    ///
    /// What the embedding scene must provide, since the prefab cannot hold it:
    /// - ProgramFormCtrl.stageUICtrl: the stage's StageUICtrl (StageUICtrl.OnEnable sets it when it
    ///   instantiates the form under its parent and names it "ProgramForm"); LoadKotonoha and
    ///   ShowMoviePanel call it, and OnAcceptButton calls StageUICtrl.instance.
    /// - StageIdManager.NowStageId / NowStageLevel and ConfigManager.PlayerID: the stage and player
    ///   whose program is saved (key ID{player}_{stage}{level}_KotonohaStep).
    /// - The bag's content: SetProgramStepList or LoadKotonoha with the stage's KotonohaInfo list.
    ///
    /// Layout (world units, centres): the program area on the left (AssembleScrollView at x -300,
    /// AssembleRoot stacking the function frames down from y 440, ScrollUpArea / ScrollDownArea
    /// above and below it), the bag on the right (DeleteItemArea behind BagArea at x 500, the
    /// blocks inside Bag), the form's buttons on the bottom row. Names a player drags and clicks:
    /// bag blocks Kotonoha_{id:000}{IdName} (If and Loop are both Kotonoha_000None: #1 the If, #2 the
    /// Loop), program items StepItem_{id:000}{IdName}, frames FunctionFrame_{id:000}{IdName}, IF and
    /// FOR (each with ExplainButton and Dropdown), drop targets a frame,
    /// FunctionFrame_999FuncMain/KotonohaAddArea (append), BagArea and DeleteItemArea.
    /// </summary>
    public static class ProgramFormPrefab
    {
        public static GameObject ProgramForm() => EngineLoop.Prefab(() =>
        {
            GameObject blockSE = BlockSE();
            GameObject stepItem = StepItem(blockSE);
            GameObject conditionsFrame = ConditionsFrame(stepItem, blockSE);
            GameObject functionFrame = FunctionFrame(conditionsFrame, stepItem, blockSE);
            GameObject kotonoha = Kotonoha(stepItem, blockSE);

            GameObject root = Obj("ProgramForm", (Transform)null, "ProgramForm").Rect(0, 0, 1600, 1000);
            root.AddComponent<Canvas>();
            var pfCommon = root.AddComponent<PFCommon>();
            var form = root.AddComponent<ProgramFormCtrl>();

            // 組み立てエリア
            GameObject scrollView = Obj("AssembleScrollView", root).Rect(-300, 0, 800, 900);
            var scrollRect = scrollView.AddComponent<ScrollRect>();
            GameObject assembleRoot = Obj("AssembleRoot", scrollView).Rect(0, 440, 780, 0);
            var assemble = assembleRoot.AddComponent<AssembleRootCtrl>();
            assembleRoot.AddComponent<VerticalLayoutGroup>().Set("padding", new RectOffset(10, 10, 10, 10)).spacing = 10;
            assembleRoot.AddComponent<CanvasGroup>();
            scrollRect.content = (RectTransform)assembleRoot.transform;
            assemble.prefabFunctionFrame = functionFrame;
            assemble.prefabConditionsFrame = conditionsFrame;
            assemble.scrollRect = scrollRect;
            Obj<Image>("ScrollUpArea", scrollView, "ScrollUpArea").gameObject.Rect(0, 470, 800, 40);
            Obj<Image>("ScrollDownArea", scrollView, "ScrollDownArea").gameObject.Rect(0, -470, 800, 40);

            // かばん
            GameObject bagPanel = Obj("BagPanel", root).Rect(500, 0, 400, 900);
            Obj<Image>("DeleteItemArea", bagPanel, "DeleteItemArea").gameObject.Rect(0, 0, 400, 900);
            GameObject bagArea = Obj("BagArea", bagPanel, "BagArea").Rect(0, 0, 380, 800);
            bagArea.AddComponent<Image>();
            var bagScroll = bagArea.AddComponent<ScrollRect>();
            GameObject bagObj = Obj("Bag", bagArea).Rect(0, 0, 380, 800);
            bagScroll.content = (RectTransform)bagObj.transform;
            bagObj.AddComponent<GridLayoutGroup>().constraintCount = 2;
            var bag = bagObj.AddComponent<BagCtrl>();
            bag.prefabKotonoha = kotonoha;
            bag.programFormCtrl = form;
            Button("BigButton", bagPanel, bag, "OnBigButton").gameObject.Rect(-100, 430, 80, 30);
            Button("SmallButton", bagPanel, bag, "OnSmallButton").gameObject.Rect(100, 430, 80, 30);

            // ボタン
            Button("CloseButton", root, form, "OnCloseButton").gameObject.Rect(-700, -480, 100, 30);
            Button("AcceptButton", root, form, "OnAcceptButton").gameObject.Rect(-580, -480, 100, 30);
            GameObject resetButton = Button("ResetButton", root, form, "ResetProgramForm").gameObject.Rect(-460, -480, 100, 30);
            GameObject movieButton = Button("MovieButton", root, form, "ShowMoviePanel").gameObject.Rect(-340, -480, 100, 30);
            Button("HintButton", root, form, "ShowExplainUI").gameObject.Rect(-220, -480, 100, 30);

            // アラート
            GameObject conditionAlert = Obj("ConditionAlertCanvas", root, null, false);
            var conditionAlertCtrl = conditionAlert.AddComponent<ResetAlertCanvasCtrl>();
            Ruby("ConditionAlertText", conditionAlert, "もしとくりかえしの<r=じょうけん>条件</r>をえらんでね！");
            Button("ConditionAlertCloseButton", conditionAlert, conditionAlertCtrl, "OnClose");
            GameObject saveAlert = Obj("SaveAlertCanvas", root, null, false);
            var saveAlertCtrl = saveAlert.AddComponent<ResetAlertCanvasCtrl>();
            Ruby("SaveAlertText", saveAlert, "プログラムが<r=ほぞん>保存</r>されていないよ。\n<r=と>閉</r>じてもいいかな？");
            Button("SaveAlertYesButton", saveAlert, form, "OnSaveAlertYesButton");
            Button("SaveAlertNoButton", saveAlert, saveAlertCtrl, "OnClose");

            pfCommon._programForm = root;
            pfCommon._bagCtrl = bag;
            pfCommon._assembleScrollView_ScrollRect = scrollRect;
            pfCommon._assembleRootCtrl = assemble;
            pfCommon._assembleContent_RectTransform = (RectTransform)assembleRoot.transform;
            form.assembleRootCtrl = assemble;
            form.bagCtrl = bag;
            form.prefabExplain = ExplainPopup();
            form.objAssembleScrollView = scrollView;
            form.Set("objMovieButton", movieButton)
                .Set("objResetButton", resetButton)
                .Set("objConditionAlertCanvas", conditionAlert)
                .Set("objSaveAlertCanvas", saveAlert);
            return root;
        });

        /// <summary>A block in the bag; its Canvas lifts it above the form while it is dragged.</summary>
        private static GameObject Kotonoha(GameObject stepItem, GameObject blockSE)
        {
            GameObject g = Obj("Kotonoha").Rect(0, 0, 160, 60);
            g.AddComponent<Image>();
            g.AddComponent<Canvas>().sortingOrder = 1;
            var ctrl = g.AddComponent<KotonohaCtrl>();
            var label = Obj<TextMeshProUGUI>("KotonohaName", g);
            label.raycastTarget = false;
            GameObject lockObj = Obj("ImageLock", g);
            lockObj.AddComponent<Image>().raycastTarget = false;
            var lockCtrl = lockObj.AddComponent<ImageLockCtrl>();
            lockCtrl.imageTap = Obj<Image>("ImageTap", lockObj);
            lockCtrl.imageTap.raycastTarget = false;
            ctrl.Set("tmpNameGUI", label);
            ctrl.spriteOrder = Sprite("KotonohaOrder");
            ctrl.spriteIf = Sprite("KotonohaIf");
            ctrl.spriteFor = Sprite("KotonohaFor");
            ctrl.spriteFunction = Sprite("KotonohaFunction");
            ctrl.audioSource = g.AddComponent<AudioSource>();
            ctrl.clipGrab = Clip("Grab");
            ctrl.clipDrop = Clip("Drop");
            ctrl.clipDelete = Clip("Delete");
            ctrl.imageLockCtrl = lockCtrl;
            ctrl.prefabStepItem = stepItem;
            ctrl.prefabBlockSE = blockSE;
            return g;
        }

        /// <summary>An order or function call in a frame.</summary>
        private static GameObject StepItem(GameObject blockSE)
        {
            GameObject g = Obj("StepItem").Rect(0, 0, 300, 50);
            var ctrl = g.AddComponent<StepItemCtrl>();
            ctrl.image = g.AddComponent<Image>();
            var title = Obj<TextMeshProUGUI>("StepItemTitle", g);
            title.raycastTarget = false;
            ctrl.Set("tmpTitle", title);
            ctrl.prefabBlockSE = blockSE;
            return g;
        }

        /// <summary>An If or Loop frame: the header with the kind's dropdown, then the room for its blocks.</summary>
        private static GameObject ConditionsFrame(GameObject stepItem, GameObject blockSE)
        {
            GameObject g = Obj("ConditionsFrame", (Transform)null, "ConditionsFrame").Rect(0, 0, 400, 60);
            var ctrl = g.AddComponent<ConditionsFrameCtrl>();
            ctrl.image = g.AddComponent<Image>();
            g.AddComponent<VerticalLayoutGroup>().padding = new RectOffset(20, 0, 0, 10);
            GameObject header = Obj("ConditionsHeader", g).Rect(0, 0, 380, 50);
            var title = Obj<TextMeshProUGUI>("ConditionsTitle", header);
            GameObject explainButton = Button("ExplainButton", header, ctrl, "OnClickExplainButton").gameObject.Rect(-160, 0, 40, 40);
            var explain = Obj<TextMeshProUGUI>("ConditionsExplain", explainButton);
            explain.text = "？をおして、じょうけんをえらぼう";
            var dropdown = Obj<TMP_Dropdown>("Dropdown", header);
            dropdown.onValueChanged.AddPersistentListener(ctrl, "OnValueChangedDropdown");
            GameObject room = Obj("StepItemRoom", g).Rect(0, 0, 380, 0);
            room.AddComponent<VerticalLayoutGroup>().spacing = 5;
            ctrl.Set("tmpTitle", title)
                .Set("tmpExplain", explain)
                .Set("objExplainButton", explainButton)
                .Set("dropdown", dropdown);
            ctrl.colorFrameIf = new Color(1f, 0.8f, 0.4f);
            ctrl.colorFrameFor = new Color(0.5f, 0.8f, 1f);
            ctrl.prefabStepItem = stepItem;
            ctrl.stepItemRoom = room.transform;
            ctrl.prefabBlockSE = blockSE;
            return g;
        }

        /// <summary>A function frame (the main one too): its name, the room for its blocks, and the add area below.</summary>
        private static GameObject FunctionFrame(GameObject conditionsFrame, GameObject stepItem, GameObject blockSE)
        {
            GameObject g = Obj("FunctionFrame", (Transform)null, "FunctionFrame").Rect(0, 0, 500, 100);
            var image = g.AddComponent<Image>();
            var ctrl = g.AddComponent<FunctionFrameCtrl>();
            var frameDelete = g.AddComponent<FrameDelete>();
            g.AddComponent<VerticalLayoutGroup>();
            var label = Obj<TextMeshProUGUI>("FunctionLabel", g);
            label.gameObject.Rect(0, 0, 480, 40);
            label.raycastTarget = false;
            GameObject room = Obj("StepItemRoom", g).Rect(0, 0, 480, 0);
            room.AddComponent<VerticalLayoutGroup>().Set("padding", new RectOffset(20, 0, 0, 0)).spacing = 5;
            Obj<Image>("KotonohaAddArea", g, "KotonohaAddArea").gameObject.Rect(0, 0, 480, 60);
            ctrl.Set("tmpLabel", label)
                .Set("colorMainFrame", new Color(1f, 0.95f, 0.8f))
                .Set("colorNormalFrame", new Color(0.8f, 1f, 0.8f));
            ctrl.prefabIfFrame = conditionsFrame;
            ctrl.prefabStepItem = stepItem;
            ctrl.stepItemRoom = room.transform;
            frameDelete.image = image;
            frameDelete.Set("tmpLabel", label);
            frameDelete.stepItemRoom = room.transform;
            frameDelete.prefabBlockSE = blockSE;
            return g;
        }

        /// <summary>The one-shot player of the block sounds.</summary>
        private static GameObject BlockSE()
        {
            GameObject g = Obj("BlockSE");
            g.AddComponent<AudioSource>();
            var ctrl = g.AddComponent<BlockSECtrl>();
            ctrl.clipGrab = Clip("BlockGrab", 0.3f);
            ctrl.clipDrop = Clip("BlockDrop", 0.3f);
            ctrl.clipDelete = Clip("BlockDelete", 0.3f);
            return g;
        }

        /// <summary>The stage's instructions; its close button hides it (GameObject.SetActive(false)).</summary>
        private static GameObject ExplainPopup()
        {
            GameObject g = Obj("ExplainPopupCanvas");
            g.AddComponent<ExplainPopupCanvasCtrl>().Set("tmprExplain", Ruby("ExplainText", g));
            Button("ExplainCloseButton", g, g, "SetActive");
            return g;
        }
    }
}
