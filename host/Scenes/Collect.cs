/*
 * Builds the Collect stage's object tree in code and wires its controllers to each other. The
 * manager with CollectCtrl comes first, then the map under CollectObjects, then the 1920×1080
 * canvas. StageUI.Build needs Itto's transform, so Itto must exist before the canvas is built. Cat
 * models, anchors and props are made on the map and handed to CatsCtrl on the canvas. The tutorial
 * object must exist before CollectUI takes it, and the last block links CollectCtrl to the single
 * objects controller and the single UI controller, each under two field names.
 */
using System.Collections.Generic;
using TELRIRIX.ProgLink.Collect;
using TELRIRIX.ProgLink.Common;
using UnityEngine;
using UnityEngine.UI;
using static ProgLinkHost.Build;

namespace ProgLinkHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// Collect (stages 1_1, 2_1, 3_1, the tutorial and the demo): the stage manager
        /// (CollectCtrl), the map with Itto, the bacteria, their nests and the cats, and the stage
        /// canvas with the shared stage UI (StageUI), the cats' buttons and the tutorial pages.
        /// The models are labels (TextMesh) that show what a cell holds.
        /// </summary>
        [Scene("Collect")]
        private static void Collect()
        {
            // StageUI.Stage takes the manager's name and a second name, CollectBgm; only the
            // manager object it returns is used here.
            GameObject manager = StageUI.Stage("CollectMainManager", "CollectBgm").manager;
            var collectCtrl = manager.AddComponent<CollectCtrl>();

            // マップ：イット、バイキン、巣、ねこ
            GameObject objects = Obj("CollectObjects");
            // This controller receives Itto, the bacteria holder and CollectCtrl below, once they
            // exist.
            var objectsCtrl = objects.AddComponent<CollectObjectsCtrl>();
            GameObject map = Obj("CollectMap", objects);
            var itto = Obj<CollectPlayerCtrl>("Itto", map);
            // IttoModel builds the IttoVer4 child under Itto and returns its animator, which Itto
            // keeps as ittoVer4Animator.
            itto.ittoVer4Animator = IttoModel(itto);
            var bacterias = Obj<BacteriasCtrl>("Bacterias", map);
            bacterias.prefabBacteria = BacteriaPrefab();
            var nest = Obj<BacteriaNestCtrl>("BacteriaNests", map);
            nest.objBacteriaA = Obj("BacteriaNestA", nest.gameObject);
            nest.objBacteriaB = Obj("BacteriaNestB", nest.gameObject);
            nest.objBacteriaC = Obj("BacteriaNestC", nest.gameObject);
            GameObject catModels = Obj("CatModels", map);
            // Each cat sits inside its own seat object, so Cat("Ohagi") makes
            // CatModels/OhagiSeat/Ohagi and returns the inner Ohagi object, which CatsCtrl and the
            // anchors below use.
            GameObject Cat(string name) => Obj(name, Obj(name + "Seat", catModels));
            GameObject ohagi = Cat("Ohagi"), daihuku = Cat("Daihuku"), manzyuu = Cat("Manzyuu");
            // Prop makes a MeshRenderer child of CatModels; the bucket, sao and hook made with it
            // go to CatsCtrl's hide fields.
            Renderer Prop(string name) => Obj<MeshRenderer>(name, catModels);
            objectsCtrl.collectPlayerCtrl = itto;
            objectsCtrl.itemsCtrl = bacterias;
            objectsCtrl.collectCtrl = collectCtrl;

            // ステージUI
            GameObject canvas = Obj("CollectStageUI").Rect(0, 0, 1920, 1080);
            canvas.AddComponent<Canvas>();
            // The returned parts supply the kotonoha viewer for Itto and the Ctrl and Linkle
            // controllers that CollectUI takes further down.
            StageUI.Parts stage = StageUI.Build(canvas, itto.transform);
            // Set fills the named member and returns the same object, which is why several Set
            // calls below chain.
            itto.Set("kotonohaViewerCtrl", stage.Viewer);

            // ねこ：タップするとひとこと
            GameObject cats = Obj("Cats", canvas);
            // The CatSE clip sits on the Cats object's own AudioSource, next to CatsCtrl.
            cats.AddComponent<AudioSource>().clip = Clip("CatSE");
            var catsCtrl = cats.AddComponent<CatsCtrl>();
            // CatButton("Ohagi", -300) makes OhagiButton at (-300, -400), 100×100, whose click
            // calls ShowOhagiBalloon on CatsCtrl; the three buttons stand 150 apart at -300, -150
            // and 0.
            RectTransform CatButton(string name, float x) => (RectTransform)Button(name + "Button", cats, catsCtrl, "Show" + name + "Balloon").gameObject.Rect(x, -400, 100, 100).transform;
            RectTransform Mini(string name) => (RectTransform)Obj<Image>(name + "Mini", cats).transform;
            catsCtrl.objOhagi = ohagi;
            catsCtrl.objDaihuku = daihuku;
            catsCtrl.objManzyuu = manzyuu;
            // Each anchor is a child of its cat model, so it follows the model on the map.
            catsCtrl.transformOhagiAnchor = Obj("OhagiAnchor", ohagi).transform;
            catsCtrl.transformDaihukuAnchor = Obj("DaihukuAnchor", daihuku).transform;
            catsCtrl.transformManzyuuAnchor = Obj("ManzyuuAnchor", manzyuu).transform;
            catsCtrl.prefabBalloon = StageUI.BalloonPrefab();
            catsCtrl.transOhagi = CatButton("Ohagi", -300);
            catsCtrl.transDaihuku = CatButton("Daihuku", -150);
            catsCtrl.transManzyuu = CatButton("Manzyuu", 0);
            catsCtrl.Set("transMiniOhagi", Mini("Ohagi")).Set("transMiniDaihuku", Mini("Daihuku")).Set("transMiniManzyuu", Mini("Manzyuu"));
            catsCtrl.hideBucket = Prop("Bucket");
            catsCtrl.hideSao = Prop("Sao");
            catsCtrl.hideHook = Prop("Hook");

            // チュートリアル：StageUICtrl finds it on the canvas by name.
            GameObject tutorial = Obj("TutorialUI", canvas);
            var tutorialCtrl = tutorial.AddComponent<TutorialUICtrl>();
            // The skip button sits at (-880, 500), 120×60, and calls OnSkipButton on
            // TutorialUICtrl.
            Button skip = Button("TutorialSkipButton", tutorial, tutorialCtrl, "OnSkipButton");
            skip.gameObject.Rect(-880, 500, 120, 60);
            // Both the skip text and the close text are children of the one skip button, so that
            // single button carries both captions.
            tutorialCtrl.Set("listNextPageCtrl", TutorialPages(tutorial))
                .Set("textSkipButton", Text("TutorialSkipText", skip.gameObject, "スキップ"))
                .Set("textCloseButton", Text("TutorialCloseText", skip.gameObject, "おわる"));

            // CollectUI takes the shared stage parts and the tutorial object built above.
            var collectUI = Obj<CollectUICtrl>("CollectUI", canvas);
            collectUI.stageUICtrl = stage.Ctrl;
            collectUI.linkleUICtrl = stage.Linkle;
            collectUI.objTutorialUI = tutorial;

            // collectUI and objectsCtrl are each assigned twice, once to the base stage field and
            // once to the Collect field.
            collectCtrl.stageUIBaseCtrl = collectUI;
            collectCtrl.stageObjectsCtrl = objectsCtrl;
            collectCtrl.collectObjectsCtrl = objectsCtrl;
            collectCtrl.collectUICtrl = collectUI;
        }

        /// <summary>
        /// Itto's model: its animator plays the action clips, each ending with the SetAnimationOver
        /// event (IttoCtrl passes it on to CollectPlayerCtrl). Walk, turn, jump and land end in
        /// CollectPlayerCtrl's own Update, so their clips send no end event.
        /// </summary>
        private static Animator IttoModel(CollectPlayerCtrl itto)
        {
            // The model is a child of Itto, and its IttoCtrl points back to CollectPlayerCtrl
            // through collectPlayerCtrl.
            GameObject g = Obj("IttoVer4", itto.gameObject);
            g.AddComponent<AudioSource>();
            var ctrl = g.AddComponent<IttoCtrl>();
            ctrl.collectPlayerCtrl = itto;
            ctrl.clip01 = Clip("Itto01");
            ctrl.clip02 = Clip("Itto02");
            ctrl.clipIttoWalk = Clip("IttoWalk");
            ctrl.objSwordWood = Obj("SwordWood", g);
            ctrl.objShoesL = Obj("ShoesL", g);
            ctrl.objShoesR = Obj("ShoesR", g);
            // AddClip takes a clip name, a length in seconds and events as (time, function,
            // argument). Walk calls PlayClipIttoWalk at 0.2 s, Jump calls PlayClip01 at 0.1 s and
            // Land calls PlayClip02 at 1.5 s, while Turn has no event; all four clips last 2 s.
            Animator animator = g.Animator()
                .AddClip("Walk", 2f, (0.2f, "PlayClipIttoWalk", null))
                .AddClip("Turn", 2f)
                .AddClip("Jump", 2f, (0.1f, "PlayClip01", null))
                .AddClip("Land", 2f, (1.5f, "PlayClip02", null));
            // Each of these eleven clips lasts 1.5 s and sends its own name at 1.5 s, so Attack
            // ends with SetAnimationOver("Attack").
            foreach (string action in new[] { "Squat", "StandUp", "PickUp_Stand", "PickUp_Squat", "HitWall", "Hit", "Attack", "Backflip", "ActingCool", "Clear", "Fail" })
                animator.AddClip(action, 1.5f, (1.5f, "SetAnimationOver", action));
            return animator;
        }

        /// <summary>A bacteria: its body until it is defeated, then the red and blue fruit or the poison it held.</summary>
        private static GameObject BacteriaPrefab() => EngineLoop.Prefab(() =>
        {
            GameObject g = Obj("Bacteria");
            var ctrl = g.AddComponent<BacteriaCtrl>();
            // Label adds a TextMesh child of the bacteria root with the given text and returns its
            // GameObject, the type that BacteriaCtrl's fields hold.
            GameObject Label(string name, string text)
            {
                var mesh = Obj<TextMesh>(name, g);
                mesh.text = text;
                return mesh.gameObject;
            }
            ctrl.objBacteria = Label("BacteriaBody", "バイキン");
            ctrl.objRedFruit = Label("RedFruit", "あかいふしぎの実");
            ctrl.objBlueFruit = Label("BlueFruit", "あおいふしぎの実");
            ctrl.objPoison = Label("Poison", "ドクの実");
            // Only the poison label gets PoisonCtrl.
            ctrl.objPoison.AddComponent<PoisonCtrl>();
            return g;
        });

        /// <summary>
        /// The tutorial pages PanelEx00 to PanelEx08 (hidden until FocusOnUI shows one): each even
        /// page leads on to the odd one after it when pressed or after 5 s.
        /// </summary>
        private static List<NextPageCtrl> TutorialPages(GameObject tutorial)
        {
            // Line i becomes page PanelEx0i with PageId i + 1, so the nine lines give PanelEx00 to
            // PanelEx08 with ids (TutorialPageId)1 to (TutorialPageId)9.
            string[] lines =
            {
                "チュートリアルだよ！イットをゴールまでつれていこう。",
                "「プログラム」ボタンをおして、プログラムをつくろう！",
                "みぎのコトノハを、メインプログラムにならべよう。",
                "「まえにすすむ」を３つならべてみよう！",
                "３つならべられたね！",
                "「けってい」ボタンをおして、プログラムをきめよう！",
                "プログラムができたよ！",
                "「さいせい」ボタンをおして、イットをうごかそう！",
                "イットがうごいたね！ゴールできたかな？",
            };
            var pages = new List<NextPageCtrl>();
            for (int i = 0; i < lines.Length; i++)
            {
                string name = "PanelEx0" + i;
                // The button is built with no target because the NextPageCtrl it must call is only
                // added on the next line; its click listener is attached once the page exists.
                GameObject g = Button(name, tutorial, null, null, false).gameObject;
                var page = g.AddComponent<NextPageCtrl>();
                g.GetComponent<Button>().onClick.AddPersistentListener(page, "GoNextPage");
                Ruby(name + "Text", g, lines[i]);
                // Page index 0 becomes (TutorialUICtrl.TutorialPageId)1, so each id runs one ahead
                // of its index.
                page.PageId = (TutorialUICtrl.TutorialPageId)(i + 1);
                pages.Add(page);
            }
            // Pages are paired 0→1, 2→3, 4→5 and 6→7 through objNextPage. Page 8 has no partner
            // because 8 + 1 < 9 fails, and the odd pages get no objNextPage.
            for (int i = 0; i + 1 < pages.Count; i += 2) pages[i].Set("objNextPage", pages[i + 1].gameObject);
            return pages;
        }
    }
}
