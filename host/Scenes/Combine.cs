/*
 * Builds the Combine stage's object tree in code and wires its units together. Under
 * CombineObjects it places Itto (CombinePlayerCtrl with its IttoVer4 model), the table, Itto's
 * hands and the two stands, and each unit holds references to the others it calls. The canvas
 * comes next: StageUI.Build builds it around the player's transform, and the cats and CombineUI
 * are added after it. FruitPrefab and ManzyuuBalloonPrefab make the prefabs that the table, the
 * hands and the cats take. FruitTap turns a tap on a fruit into OnClickInputUnitItem on that
 * fruit's own CombineFruitCtrl.
 */
using TELRIRIX.ProgLink.Collect;
using TELRIRIX.ProgLink.Combine;
using TELRIRIX.ProgLink.Common;
using UnityEngine;
using UnityEngine.UI;
using static ProgLinkHost.Build;

namespace ProgLinkHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// Combine (stages 1_2, 2_2, 3_2): the stage manager (CombineCtrl), the table of fruit
        /// (InputUnit), Itto's hands (FilterUnit), the red (left, sword) and blue (right, armor)
        /// stands, Itto, the cats, and the stage canvas with the shared stage UI (StageUI). The
        /// models are labels (TextMesh): each fruit shows its colour and number, and its dust on 3_2.
        /// A fruit on the table is tapped with `click FruitId{id}_No.{number}`.
        /// </summary>
        [Scene("Combine")]
        private static void Combine()
        {
            // As in Collect, only the manager object returned by StageUI.Stage is used; CombineBgm
            // is the second name it takes.
            GameObject manager = StageUI.Stage("CombineMainManager", "CombineBgm").manager;
            var combineCtrl = manager.AddComponent<CombineCtrl>();

            GameObject objects = Obj("CombineObjects");
            var objectsCtrl = objects.AddComponent<CombineObjectsCtrl>();
            // Unlike Collect's Label, this one returns the TextMesh itself, so callers that need
            // an object take .gameObject.
            TextMesh Label(string name, GameObject parent, string text)
            {
                var mesh = Obj<TextMesh>(name, parent);
                mesh.text = text;
                return mesh;
            }

            // イット：アニメーションの終わりに SetAnimationOver（オープニングは PutFruits）。
            // Its Init trigger has no clip: Init comes right after PutFront and must not cut the opening.
            var player = Obj<CombinePlayerCtrl>("Itto", objects);
            // The IttoVer4 model is a child of the player object and points back to it through
            // combinePlayerCtrl.
            var itto = Obj<CombineIttoCtrl>("IttoVer4", player.gameObject);
            itto.gameObject.AddComponent<AudioSource>();
            itto.combinePlayerCtrl = player;
            itto.clipIttoWalk = Clip("IttoWalk");
            // The seven equipment labels are children of the model, one object for each field that
            // CombineIttoCtrl holds.
            itto.objSwordWood = Label("SwordWood", itto.gameObject, "きのけん").gameObject;
            itto.objSwordHammer = Label("SwordHammer", itto.gameObject, "ハンマー").gameObject;
            itto.objSwordSilver = Label("SwordSilver", itto.gameObject, "ぎんのけん").gameObject;
            itto.objArmorShoesR = Label("ShoesR", itto.gameObject, "くつ（みぎ）").gameObject;
            itto.objArmorShoesL = Label("ShoesL", itto.gameObject, "くつ（ひだり）").gameObject;
            itto.objArmorHelmet = Label("Helmet", itto.gameObject, "ヘルメット").gameObject;
            itto.objArmorShield = Label("Shield", itto.gameObject, "たて").gameObject;
            // PutFront lasts 3 s and at its end reports PutFruits rather than its own name. Walk
            // plays its step sound at 0.2 s and, unlike Collect's walk, ends with
            // SetAnimationOver("Walk") at 1.5 s.
            Animator ittoAnimator = itto.gameObject.Animator()
                .AddClip("PutFront", 3f, (3f, "SetAnimationOver", "PutFruits"))
                .AddClip("Walk", 1.5f, (0.2f, "PlayClipIttoWalk", null), (1.5f, "SetAnimationOver", "Walk"));
            // Each of these ten actions gets a 1.5 s clip that sends its own name to
            // SetAnimationOver at its end, so Polish sends Polish.
            foreach (string action in new[] { "TakeItem", "PutLeft", "PutRight", "Defend", "Backflip", "Polish", "EatFruits", "ShakeHead", "Clear", "Fail" })
                ittoAnimator.AddClip(action, 1.5f, (1.5f, "SetAnimationOver", action));
            // The player holds both the model's animator and its CombineIttoCtrl.
            player.ittoVer4Animator = ittoAnimator;
            player.combineIttoCtrl = itto;
            // The equip effect and the smoke prefab below are each made by Obj with only a name.
            player.effectEquip = EngineLoop.Prefab(() => Obj("EquipEffect"));
            player.combineObjectsCtrl = objectsCtrl;

            // テーブル（ふしぎの実）とイットの手
            GameObject table = Obj("InputUnit", objects);
            // Along z the table comes first at -3, then the hands at (0, 1, -1), then the stands
            // at 2.
            table.transform.localPosition = new Vector3(0f, 0f, -3f);
            Label("TableLabel", table, "テーブル");
            var input = table.AddComponent<InputUnitCtrl>();
            table.AddComponent<AudioSource>();
            // InputItems is the parent for the table's fruits, which are made from the fruit
            // prefab set on the next line.
            input.items = Obj("InputItems", table).transform;
            input.itemPrefab = FruitPrefab();
            input.clipTakeItem = Clip("TakeItem");
            input.clipDivisionItem = Clip("DivisionItem");
            input.clipDivisionAllItem = Clip("DivisionAllItem");
            input.effectSmoke = EngineLoop.Prefab(() => Obj("Smoke"));

            GameObject hands = Obj("FilterUnit", objects);
            hands.transform.localPosition = new Vector3(0f, 1f, -1f);
            Label("HandLabel", hands, "イットの手");
            var filter = hands.AddComponent<FilterUnitCtrl>();
            filter.items = Obj("FilterItems", hands).transform;
            // The hands reuse the table's prefab object, so FruitPrefab runs once for both units.
            filter.prefabItem = input.itemPrefab;
            // The link goes both ways: the hands reach the table through inputUnitCtrl, and the
            // table reaches the hands' transform through filterUnit below.
            filter.inputUnitCtrl = input;
            // 食べる：持っている実を消す
            hands.Animator().AddClip("EatFruits", 1f, (1f, "Init", null));
            input.filterUnit = hands.transform;

            // 台：左が赤（剣）、右が青（鎧）
            var making = Obj<MakingUnitCtrl>("MakingUnit", objects);
            making.transform.localPosition = new Vector3(0f, 0f, 2f);
            // The making unit's AudioSource carries the PutFruit clip.
            making.gameObject.AddComponent<AudioSource>().clip = Clip("PutFruit");
            (Animator, Transform, Text) Stand(string name, float x, string label, string success)
            {
                // Stand builds one stand under MakingUnit at (x, 0, 0). Each stand has a label,
                // the panel renderer, the three item objects Sand, Snow and Green, and a signboard
                // Text.
                var stump = Obj<MakingUnitStumpCtrl>(name, making.gameObject);
                stump.transform.localPosition = new Vector3(x, 0f, 0f);
                Label(name + "Label", stump.gameObject, label);
                stump.meshRendererPanel = Obj<MeshRenderer>(name + "Panel", stump.gameObject);
                stump.objItemSand = Obj(name + "ItemSand", stump.gameObject);
                stump.objItemSnow = Obj(name + "ItemSnow", stump.gameObject);
                stump.objItemGreen = Obj(name + "ItemGreen", stump.gameObject);
                Text sign = Text(name + "SignBoard", stump.gameObject);
                // The success clip lasts 2 s and calls SetAnimationOver with no argument at its
                // end; Blast and Wear last 1 s and send no event.
                Animator animator = stump.gameObject.Animator()
                    .AddClip(success, 2f, (2f, "SetAnimationOver", null))
                    .AddClip("Blast", 1f)
                    .AddClip("Wear", 1f);
                // The tuple is split straight into MakingUnitCtrl's fields. RedStand at x = -4
                // with SuccessSowrd fills the A animator, the sword items and the LB sign count.
                // BlueStand at x = 4 with SuccessArmor fills the B animator, the armor items and
                // the RB sign count.
                return (animator, Obj(name + "Items", stump.gameObject).transform, sign);
            }
            (making.animatorMakingUnitA, making.makingUnitSwordItems, making.textSignBoardLBCount) = Stand("RedStand", -4f, "あかい台", "SuccessSowrd");
            (making.animatorMakingUnitB, making.makingUnitArmorItems, making.textSignBoardRBCount) = Stand("BlueStand", 4f, "あおい台", "SuccessArmor");
            // The field named combineIttoCtrl takes the CombinePlayerCtrl, not the model's
            // CombineIttoCtrl.
            making.combineIttoCtrl = player;
            making.Set("combineObjectsCtrl", objectsCtrl);
            // The player takes the same two stand animators as the making unit, so both hold one
            // Animator for each stand.
            player.animatorMakingUnitA = making.animatorMakingUnitA;
            player.animatorMakingUnitB = making.animatorMakingUnitB;

            // objectsCtrl is filled only after all four units and CombineCtrl exist.
            objectsCtrl.inputUnitCtrl = input;
            objectsCtrl.filterUnitCtrl = filter;
            objectsCtrl.makingUnitCtrl = making;
            objectsCtrl.combinePlayerCtrl = player;
            objectsCtrl.combineCtrl = combineCtrl;

            // ステージUI
            GameObject canvas = Obj("CombineStageUI").Rect(0, 0, 1920, 1080);
            canvas.AddComponent<Canvas>();
            // StageUI.Build takes the player's transform, so the player must already exist; the
            // viewer it returns goes to the player on the next line.
            StageUI.Parts stage = StageUI.Build(canvas, player.transform);
            player.Set("kotonohaViewerCtrl", stage.Viewer);

            // ねこ：実を分けるとマンジュウがひとこと
            GameObject catModels = Obj("CatModels", objects);
            // Each cat sits in its own seat under CatModels, which here hangs from CombineObjects,
            // and the inner object that Cat returns goes straight into CatsCtrl.
            GameObject Cat(string name) => Obj(name, Obj(name + "Seat", catModels));
            GameObject cats = Obj("Cats", canvas);
            cats.AddComponent<AudioSource>().clip = Clip("CatSE");
            var catsCtrl = cats.AddComponent<CatsCtrl>();
            // The layout matches Collect: CatButton("Daihuku", -150) makes DaihukuButton at (-150,
            // -400), and its click calls ShowDaihukuBalloon.
            RectTransform CatButton(string name, float x) => (RectTransform)Button(name + "Button", cats, catsCtrl, "Show" + name + "Balloon").gameObject.Rect(x, -400, 100, 100).transform;
            RectTransform Mini(string name) => (RectTransform)Obj<Image>(name + "Mini", cats).transform;
            catsCtrl.objOhagi = Cat("Ohagi");
            catsCtrl.objDaihuku = Cat("Daihuku");
            catsCtrl.objManzyuu = Cat("Manzyuu");
            catsCtrl.transformOhagiAnchor = Obj("OhagiAnchor", catsCtrl.objOhagi).transform;
            catsCtrl.transformDaihukuAnchor = Obj("DaihukuAnchor", catsCtrl.objDaihuku).transform;
            catsCtrl.transformManzyuuAnchor = Obj("ManzyuuAnchor", catsCtrl.objManzyuu).transform;
            catsCtrl.prefabBalloon = StageUI.BalloonPrefab();
            catsCtrl.transOhagi = CatButton("Ohagi", -300);
            catsCtrl.transDaihuku = CatButton("Daihuku", -150);
            catsCtrl.transManzyuu = CatButton("Manzyuu", 0);
            // Besides the three minis, CatsCtrl here also takes Manzyuu's Combine balloon prefab.
            catsCtrl.Set("transMiniOhagi", Mini("Ohagi")).Set("transMiniDaihuku", Mini("Daihuku")).Set("transMiniManzyuu", Mini("Manzyuu"))
                .Set("prefabCombineManzyuuBalloon", ManzyuuBalloonPrefab());
            // Here the bucket, sao and hook are made inline as MeshRenderer children of CatModels
            // rather than through a Prop helper.
            catsCtrl.hideBucket = Obj<MeshRenderer>("Bucket", catModels);
            catsCtrl.hideSao = Obj<MeshRenderer>("Sao", catModels);
            catsCtrl.hideHook = Obj<MeshRenderer>("Hook", catModels);
            // The table reaches the cats through catsCtrl, and further down it reaches CombineUI
            // through combineUICtrl.
            input.Set("catsCtrl", catsCtrl);

            var combineUI = Obj<CombineUICtrl>("CombineUI", canvas);
            combineUI.stageUICtrl = stage.Ctrl;
            combineUI.linkleUICtrl = stage.Linkle;
            // InternalTutorial is looked up by name on the canvas after StageUI.Build has run;
            // Transform.Find returns null when no such child exists, and GetComponent would then
            // throw.
            combineUI.Set("internalTutorialCtrl", canvas.transform.Find("InternalTutorial").GetComponent<InternalTutorialCtrl>());
            input.Set("combineUICtrl", combineUI);

            // As in Collect, the one UI controller and the one objects controller each fill two
            // CombineCtrl fields.
            combineCtrl.stageUIBaseCtrl = combineUI;
            combineCtrl.stageObjectsCtrl = objectsCtrl;
            combineCtrl.combineObjectsCtrl = objectsCtrl;
            combineCtrl.combineUICtrl = combineUI;
        }

        /// <summary>
        /// A fruit: its number, its colour (the label names the material the fruit got), the dust
        /// (shown from its Start on 3_2), the SphereCollider its tap hits and the tap itself (FruitTap).
        /// </summary>
        private static GameObject FruitPrefab() => EngineLoop.Prefab(() =>
        {
            GameObject g = Obj("Fruit");
            var fruit = g.AddComponent<CombineFruitCtrl>();
            g.AddComponent<SphereCollider>();
            // Pop lasts 0.5 s and sends no event.
            fruit.animatorItem = g.Animator().AddClip("Pop", 0.5f);
            // The two materials differ only by name, あか or あお, which FruitTap's Start can copy to
            // the colour label.
            fruit.materialFruitRed = new Material { name = "あか" };
            fruit.materialFruitBlue = new Material { name = "あお" };
            fruit.meshRendererFruit = Obj<MeshRenderer>("FruitModel", g);
            fruit.textMeshFruitNumber = Obj<TextMesh>("FruitNumber", g);
            var tap = g.AddComponent<FruitTap>();
            tap.colour = Obj<TextMesh>("FruitColor", g);
            // The fruit's Button calls FruitTap.OnTap through a persistent onClick listener.
            g.AddComponent<Button>().onClick.AddPersistentListener(tap, "OnTap");
            // The dust object is made through Obj with null and false, and the next line gives it
            // the ほこり TextMesh.
            fruit.fruitDustCtrl = Obj<FruitDustCtrl>("FruitDust", g, null, false);
            fruit.fruitDustCtrl.gameObject.AddComponent<TextMesh>().text = "ほこり";
            return g;
        });

        /// <summary>Manzyuu's balloon in the Combine scene: it removes itself after 5 s.</summary>
        private static GameObject ManzyuuBalloonPrefab() => EngineLoop.Prefab(() =>
        {
            GameObject g = Obj("ManzyuuBalloon");
            // tmprOrder gets the Ruby text child that carries the balloon's words.
            g.AddComponent<CombineManzyuuBalloonCtrl>().Set("tmprOrder", Ruby("ManzyuuBalloonText", g));
            g.Animator().AddClip("Show", 5f, (5f, "DestroySelf", null));
            // EntryState is given Show, the only clip this animator has.
            g.AddComponent<StageUI.EntryState>().state = "Show";
            return g;
        });

        /// <summary>
        /// The fruit's tap, as the engine gives it: its PhysicsRaycaster hits the SphereCollider
        /// (none while the collider is off: the host counts the fruit locked then) and its event
        /// trigger passes the fruit itself to OnClickInputUnitItem. Its label shows the colour of
        /// the material the fruit was given.
        /// </summary>
        public sealed class FruitTap : MonoBehaviour
        {
            public TextMesh colour;

            /// <summary>
            /// Start reads the name of whatever material the fruit's renderer holds at that moment;
            /// when there is no material the label is empty.
            /// </summary>
            private void Start() => colour.text = GetComponent<CombineFruitCtrl>().meshRendererFruit.material?.name ?? "";

            /// <summary>
            /// The fruit passes its own CombineFruitCtrl as the argument of its
            /// OnClickInputUnitItem.
            /// </summary>
            private void OnTap() => GetComponent<CombineFruitCtrl>().OnClickInputUnitItem(GetComponent<CombineFruitCtrl>());
        }
    }
}
