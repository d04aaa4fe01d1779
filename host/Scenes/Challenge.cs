using Ricimi;
using TELRIRIX.ProgLink.Challenge;
using TELRIRIX.ProgLink.Common;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static ProgLinkHost.Build;

namespace ProgLinkHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// Challenge (stages 1_3 spider, 2_3 penguin, 3_3 wolf): the battle manager, Itto and the
        /// three monsters with their heart gauges, and the stage canvas with the shared stage UI
        /// (StageUI), the card canvas (number cards, janken hands, the hammer and helmet buttons),
        /// the janken result and the observation video. ActionsPattern is added before ChallengeCtrl
        /// on the manager, so in a frame a turn's next cut runs before the runner looks for its next
        /// step. The models are labels (TextMesh).
        /// </summary>
        [Scene("Challenge")]
        private static void Challenge()
        {
            (GameObject camera, GameObject manager) = StageUI.Stage("ChallengeMainManager", "ChallengeBgm");
            camera.Animator().AddClip("CameraShake", 0.5f);
            // Keep this line above the next one. The frame order described in the summary, where a
            // turn's next cut runs before ChallengeCtrl looks for its next step, depends on
            // ActionsPattern being added to the manager first.
            var actions = manager.AddComponent<ActionsPattern>();
            var challengeCtrl = manager.AddComponent<ChallengeCtrl>();
            challengeCtrl.Set("clipError", Clip("Error"));

            // イットとモンスター
            GameObject objects = Obj("ChallengeObjects");
            var objectsCtrl = objects.AddComponent<ChallengeObjectsCtrl>();
            var sound = Obj<ChallengeSoundEffectCtrl>("ChallengeSoundEffect", objects);
            sound.gameObject.AddComponent<AudioSource>();
            sound.clipSwing = Clip("Swing");
            sound.clipDamage = Clip("Damage");
            sound.Set("clipPenguinRoar", Clip("PenguinRoar"));

            var itto = Obj<ChallengePlayerCtrl>("Itto", objects);
            // Itto's animator sits on the IttoVer4 label under Itto, not on Itto itself, so the
            // battle's triggers reach that child.
            itto.ittoVer4Animator = ChallengeIttoModel(itto.gameObject);
            itto.objIttoSwordWood = Label("IttoSwordWood", itto.gameObject, "きのけん");
            itto.objIttoHammer = Label("IttoHammer", itto.gameObject, "ハンマー");
            itto.objIttoHelmet = Label("IttoHelmet", itto.gameObject, "ヘルメット");
            itto.objIttoSwordSilver = Label("IttoSwordSilver", itto.gameObject, "ぎんのけん");
            itto.objIttoShield = Label("IttoShield", itto.gameObject, "たて");
            // Linkle sits beside Itto under the objects root rather than under Itto. Flight and
            // Speak, each 1 s long, are its only clips.
            itto.animatorLinkle = Obj("Linkle", objects).Animator().AddClip("Flight", 1f).AddClip("Speak", 1f);
            itto.challengeSoundEffectCtrl = sound;
            // Passing null as the spider leaves Itto's side without a treasure chest. Only the
            // monster's side gets one.
            itto.characterEffectCtrl = Effects("IttoEffect", itto.gameObject, null);

            var monster = Obj<ChallengeMonsterCtrl>("Monster", objects);
            GameObject spider = Label("Spider", monster.gameObject, "クモ");
            monster.objSpider = spider;
            // Idle is 1 s long and every spider move is a 2 s clip. A transition missing from this
            // list has no clip.
            monster.spiderAnimator = spider.Animator().AddClip("SpiderIdle0", 1f);
            foreach (string move in new[] { "MoveFromNoneToRock", "MoveFromRockToRedWeb", "MoveFromRedWebToRock", "MoveFromRockToBlueWeb", "MoveFromRedWebToBlueWeb", "MoveFromRedWebToNone", "MoveFromBlueWebToRock", "Attack", "KnockDown", "Win", "Escape" })
                monster.spiderAnimator.AddClip(move, 2f);
            GameObject penguinRoot = Obj("PenguinRoot", monster.gameObject);
            var penguinRootCtrl = penguinRoot.AddComponent<PenguinRootCtrl>();
            // The two eye materials differ only by name. PictureLabel prints that name, so the
            // material the controller puts on the renderer is what the label shows.
            penguinRootCtrl.Set("skinnedMeshRenderer", penguinRoot.AddComponent<SkinnedMeshRenderer>())
                .Set("materialBlue", new Material { name = "あおいめ" })
                .Set("materialRed", new Material { name = "あかいめ" });
            // meshRenderer is set here, so this label always reads the eyes' material and never
            // looks for an Image.
            Obj<TextMesh>("PenguinEyes", penguinRoot).gameObject.AddComponent<PictureLabel>().meshRenderer = penguinRoot.GetComponent<SkinnedMeshRenderer>();
            GameObject penguin = Label("Penguin", penguinRoot, "ペンギン");
            monster.penguinAnimator = penguin.Animator().AddClip("Idle A", 1f);
            foreach (string action in new[] { "Howl", "Attack", "Defense", "DrawAttack", "Death", "Rush", "Damage", "Win", "Escape" })
                monster.penguinAnimator.AddClip(action, 2f);
            GameObject wolf = Label("Wolf", monster.gameObject, "オオカミ");
            monster.objWolf = wolf;
            monster.wolfAnimator = wolf.Animator().AddClip("Idle", 1f);
            foreach (string action in new[] { "Howl", "AttackClaw", "AttackRush", "AttackClose", "Run", "Hit", "Counter", "AlreadyDown", "Down", "Escape" })
                monster.wolfAnimator.AddClip(action, 2f);
            var virus = Obj<NewVirusCtrl>("NewVirus", monster.gameObject);
            virus.Set("animator", virus.gameObject.Animator().AddClip("Idol", 1f).AddClip("Gakuburu", 2f));
            monster.challengeSoundEffectCtrl = sound;
            // Passing the spider's transform makes this side build the treasure chest, and the
            // transform is also kept as transformSpider.
            monster.characterEffectCtrl = Effects("MonsterEffect", monster.gameObject, spider.transform);
            // The escape effect removes itself after 2 s. The bite effect removes itself after 1
            // s.
            monster.prefabEscapeEffect = EffectPrefab("EscapeEffect", 2f);
            // The order balloons use the shared stage balloon. Their root on the canvas is
            // MonsterOrderRoot.
            monster.prefabOrderDisplay = StageUI.BalloonPrefab();
            // Each model gets its own SkinnedMeshRenderer and its own named material, so the three
            // bodies can be told apart by material name.
            monster.Set("penguinRootCtrl", penguinRootCtrl)
                .Set("newVirusCtrl", virus)
                .Set("skinnedMeshRendererSpider", spider.AddComponent<SkinnedMeshRenderer>())
                .Set("skinnedMeshRendererPenguin", penguin.AddComponent<SkinnedMeshRenderer>())
                .Set("skinnedMeshRendererWolf", wolf.AddComponent<SkinnedMeshRenderer>())
                .Set("materialSpider", new Material { name = "Spider" })
                .Set("materialPenguin", new Material { name = "Penguin" })
                .Set("materialWolf", new Material { name = "Wolf" });

            var items = Obj<TataKabuItemsCtrl>("TataKabuItems", objects);
            items.objHammerItto = Label("HammerItto", items.gameObject, "イットのハンマー");
            items.objHelmetItto = Label("HelmetItto", items.gameObject, "イットのヘルメット");
            items.objHammerEnemy = Label("HammerEnemy", items.gameObject, "ペンギンのハンマー");
            items.objHelmetEnemy = Label("HelmetEnemy", items.gameObject, "ペンギンのヘルメット");

            objectsCtrl.challengePlayerCtrl = itto;
            objectsCtrl.challengeMonsterCtrl = monster;
            objectsCtrl.tataKabuItemsCtrl = items;

            // ステージUI
            GameObject canvas = Obj("ChallengeStageUI").Rect(0, 0, 1920, 1080);
            canvas.AddComponent<Canvas>();
            // As the canvas's first child, this panel would draw under everything built after it.
            // Sorted(15), not its sibling place, is what keeps it above the stage UI.
            GameObject observe = ObservePanel(canvas);
            // Passing the observe panel lets the shared stage UI's MovieButton open it. Collect
            // and Combine pass none.
            StageUI.Parts stage = StageUI.Build(canvas, itto.transform, observe);
            itto.Set("kotonohaViewerCtrl", stage.Viewer);
            itto.heartGageCtrl = HeartGage("IttoHeart", canvas, null);
            // Only the monster's gauge gets the spider's transform. Itto's gauge gets null.
            monster.heartGageCtrl = HeartGage("MonsterHeart", canvas, spider.transform);
            monster.heartGageCtrl.gameObject.AddComponent<Canvas>();
            monster.transformOrderDisplayRoot = Obj("MonsterOrderRoot", canvas).transform;

            // The card canvas is created after the heart gauges, so it draws over them. The janken
            // result and ChallengeUI are added later still and draw over the card canvas.
            var cards = CardCanvas(canvas, actions, challengeCtrl);

            GameObject result = Obj("JankenResultCanvas", canvas);
            result.AddComponent<AudioSource>().clip = Clip("JankenPop");
            result.Animator().AddClip("PopHandIcon", 1f);
            var resultCtrl = result.AddComponent<JankenResultCanvasCtrl>();
            resultCtrl.spriteGuu = Sprite("グー");
            resultCtrl.spriteCho = Sprite("チョキ");
            resultCtrl.spritePaa = Sprite("パー");
            resultCtrl.spriteNull = Sprite("なし");
            resultCtrl.imageJankenItto = Obj<Image>("JankenItto", result);
            resultCtrl.imageJankenPenguin = Obj<Image>("JankenPenguin", result);
            // Each hand image also gets a label with no renderer. It shows the current sprite's
            // name (グー, チョキ, パー or なし), or "" while no sprite is set.
            foreach (Image hand in new[] { resultCtrl.imageJankenItto, resultCtrl.imageJankenPenguin })
            {
                hand.gameObject.AddComponent<TextMesh>();
                hand.gameObject.AddComponent<PictureLabel>();
            }

            var challengeUI = Obj<ChallengeUICtrl>("ChallengeUI", canvas);
            challengeUI.stageUICtrl = stage.Ctrl;
            challengeUI.linkleUICtrl = stage.Linkle;
            challengeUI.cardCanvasCtrl = cards;
            challengeUI.jankenResultCanvasCtrl = resultCtrl;

            actions.challengeCtrl = challengeCtrl;
            actions.challengeObjectsCtrl = objectsCtrl;
            // One object fills two slots each: objectsCtrl goes to stageObjectsCtrl and
            // challengeObjectsCtrl, and challengeUI goes to stageUIBaseCtrl and challengeUICtrl.
            // Leaving either slot of a pair empty gives whatever reads it null.
            challengeCtrl.stageUIBaseCtrl = challengeUI;
            challengeCtrl.stageObjectsCtrl = objectsCtrl;
            challengeCtrl.challengeObjectsCtrl = objectsCtrl;
            challengeCtrl.challengeUICtrl = challengeUI;
        }

        /// <summary>A model as a label that names it (TextMesh), shown by the host's show while active.</summary>
        private static GameObject Label(string name, GameObject parent, string text)
        {
            var mesh = Obj<TextMesh>(name, parent);
            mesh.text = text;
            return mesh.gameObject;
        }

        /// <summary>
        /// Itto's model: the action clips the battle triggers, each ending with the SetAnimationOver
        /// event (ChallengeIttoCtrl ignores it: ChallengePlayerCtrl times its actions itself).
        /// </summary>
        private static Animator ChallengeIttoModel(GameObject itto)
        {
            GameObject g = Label("IttoVer4", itto, "イット");
            g.AddComponent<AudioSource>();
            g.AddComponent<ChallengeIttoCtrl>().clipIttoWalk = Clip("IttoWalk");
            // Init is a 0.1 s clip with no end event. Each action below is 1.5 s long and sends
            // SetAnimationOver with its own name at 1.5 s, the clip's last moment. If a clip's
            // length changes, its event time must change with it.
            Animator animator = g.Animator().AddClip("Init", 0.1f);
            foreach (string action in new[] { "Hit", "HitHammer", "Guard", "Clear", "Fail", "BeLynched", "AttackHammer", "GuardHelmet", "DrawHammer", "Attack_Small",
                "Attack_Large", "Attack_Special", "ShieldGuard", "Avoid", "Counter", "AttackRedWeb", "AttackBlueWeb", "VsPenguin_Avoid" })
                animator.AddClip(action, 1.5f, (1.5f, "SetAnimationOver", action));
            return animator;
        }

        /// <summary>A side's effects: the charge, the bite and, for the monster, the treasure chest it leaves.</summary>
        private static CharacterEffectCtrl Effects(string name, GameObject parent, Transform spider)
        {
            var effects = Obj<CharacterEffectCtrl>(name, parent);
            effects.prefabAccumulate = EngineLoop.Prefab(() =>
            {
                GameObject g = Obj("ChargeEffect");
                g.AddComponent<TextMesh>().text = "ちからをためている";
                return g;
            });
            effects.prefabBiteEffect = EffectPrefab("BiteEffect", 1f);
            effects.Set("transformSpider", spider);
            // For Itto the spider is null, so its effects return here without a chest.
            // transformSpider is still set, to null.
            if (spider == null) return effects;
            GameObject chest = Label("TreasureChest", effects.gameObject, "たからばこ");
            chest.AddComponent<AudioSource>();
            chest.Animator().AddClip("Pop", 1f).AddClip("Init", 0.1f);
            // The chest controller gets the AudioSource added above rather than a new one.
            chest.AddComponent<TreasureChestCtrl>().Set("audioSource", chest.GetComponent<AudioSource>());
            effects.objTreasure = chest;
            return effects;
        }

        /// <summary>A particle effect that removes itself when it has played, as its stop action does.</summary>
        private static GameObject EffectPrefab(string name, float seconds) => EngineLoop.Prefab(() =>
        {
            GameObject g = Obj(name);
            g.AddComponent<EffectLifetime>().seconds = seconds;
            return g;
        });

        /// <summary>A particle effect's lifetime (asset content): the effect object goes once it has played.</summary>
        private sealed class EffectLifetime : MonoBehaviour
        {
            public float seconds;

            /// <summary>
            /// The timer starts at Start, the first frame the effect is active, not at
            /// instantiation. With seconds at 0 the object goes at the end of that frame.
            /// </summary>
            private void Start() => Destroy(gameObject, seconds);
        }

        /// <summary>
        /// Stands in for a picture the code changes: a label showing the name of the image's sprite
        /// (the janken hands) or of the renderer's material (the penguin's eyes).
        /// </summary>
        private sealed class PictureLabel : MonoBehaviour
        {
            public Renderer meshRenderer;

            private void Update()
            {
                // This runs every frame, so the label follows sprite and material swaps without
                // any hook. With meshRenderer null, the object must carry an Image or this line
                // throws. A null sprite shows "".
                GetComponent<TextMesh>().text = meshRenderer != null ? meshRenderer.material.name : GetComponent<Image>().sprite?.name ?? "";
            }
        }

        /// <summary>A heart gauge: HP as text, the damage popup, the shield and the no-contest and おてつき panels.</summary>
        private static HeartGageCtrl HeartGage(string name, GameObject canvas, Transform spider)
        {
            GameObject g = Obj(name, canvas);
            var gage = g.AddComponent<HeartGageCtrl>();
            // Every child name starts with the gauge's name, so the IttoHeart and MonsterHeart
            // children stay distinct under the same canvas.
            gage.heartImage = Obj<Image>(name + "Image", g);
            gage.heartText = Text(name + "HP", g);
            gage.animator = g.Animator();
            // The damage text sits under its own popup object with the 1 s Damage clip, so the
            // popup animates apart from the gauge.
            gage.hitDamageText = Text(name + "Damage", Obj(name + "DamagePopup", g));
            gage.hitDamageText.gameObject.Animator().AddClip("Damage", 1f);
            gage.imageShield = Obj<Image>(name + "Shield", g);
            gage.imageLivesColor = Obj<Image>(name + "LivesColor", g);
            gage.imageLivesLights = Obj<Image>(name + "LivesLights", g);
            gage.Set("transformSpider", spider)
                .Set("objNoContestPanel", Text(name + "NoContest", g, "ふせんしょう").gameObject)
                .Set("objOtetukiPanel", Text(name + "Otetuki", g, "おてつき！").gameObject);
            return gage;
        }

        /// <summary>
        /// The card canvas: the number cards (3_3), the janken hands (2_3), Linkle's balloon with the
        /// monster's next action, the screen fade and the hammer and helmet buttons with their timers
        /// (2_3). Its SlideIn clip brings the card and janken panels up into view; SlideOut and Init
        /// take them down (CardCanvasClipCurves). The buttons' calls, as the inspector sets them: a
        /// tapped hand is selected alone (JankenButtonCtrl.IsSelect) and enables the accept button;
        /// accepting hands the hand on, hides the balloon and locks the hands and the button. Accepting
        /// the cards hands their sum on, hides the balloon and slides the panel out.
        /// </summary>
        private static CardCanvasCtrl CardCanvas(GameObject canvas, ActionsPattern actions, ChallengeCtrl challengeCtrl)
        {
            GameObject g = Obj("CardCanvas", canvas);
            var ctrl = g.AddComponent<CardCanvasCtrl>();
            // The events place the panels. Init and SlideOut move them to -600 at time 0, so taps
            // stop as soon as the slide starts. SlideIn moves them to 0 only at 0.5 s, its end, so
            // taps open only once the panel is fully in. The two attack/defense clips carry no
            // event and leave these panels alone.
            Animator animator = g.Animator()
                .AddClip("Init", 0.1f, (0f, "SetPanelY", "-600"))
                .AddClip("SlideIn", 0.5f, (0.5f, "SetPanelY", "0"))
                .AddClip("SlideOut", 0.5f, (0f, "SetPanelY", "-600"))
                .AddClip("SlideInAttackDefensePanel", 0.5f)
                .AddClip("SlideOutAttackDefensePanel", 0.5f);

            // 数字カード：タップで選び、けっていで合計を渡す
            GameObject cardPanel = Obj("CardPanel", g).Rect(0, -600, 800, 300);
            // The panel starts at y -600 with taps off, matching what Init sets.
            cardPanel.AddComponent<CanvasGroup>().interactable = false;
            var card = cardPanel.AddComponent<CardCtrl>();
            NumberCardCtrl NumberCard(int number)
            {
                Button button = Button("Card" + number, cardPanel, null, null);
                // Cards sit at x = -300 + number × 60: card 1 at -240, card 2 at -180 and card 4
                // at -60.
                button.gameObject.Rect(-300 + number * 60, 0, 100, 150);
                var numberCard = button.gameObject.AddComponent<NumberCardCtrl>();
                button.onClick.AddPersistentListener(numberCard, "OnTap");
                numberCard.cardCtrl = card;
                numberCard.textBit = Text("Card" + number + "Bit", button.gameObject);
                return numberCard;
            }
            // With card values 1, 2 and 4, every sum from 0 to 7 comes from exactly one set of
            // cards, e.g. 5 = 4 + 1.
            card.numberCardCtrl01 = NumberCard(1);
            card.numberCardCtrl02 = NumberCard(2);
            card.numberCardCtrl04 = NumberCard(4);
            // Listeners run in the order added. OnAccept passes the sum on first, then the balloon
            // hides, then SlideOut starts.
            AnimatedButton cardAccept = AnimatedButton("CardAcceptButton", cardPanel, card, "OnAccept");
            cardAccept.onClick.AddPersistentListener(ctrl, "HideBalloon");
            cardAccept.onClick.AddPersistentListener(animator, "SetTrigger", "SlideOut");
            card.buttonAcceptRootCtrl = AcceptRoot<ButtonAcceptRootCtrl>(cardAccept);
            card.actionsPattern = actions;
            card.Set("tmprTitle", Ruby("CardTitle", cardPanel))
                .Set("tmprSum", Ruby("CardSum", cardPanel))
                .Set("audioSource", cardPanel.AddComponent<AudioSource>())
                .Set("clipCardPush", Clip("CardPush"))
                .Set("clipCardPull", Clip("CardPull"));

            // ジャンケン：タップした手だけが選ばれ、けっていできるようになる
            GameObject jankenPanel = Obj("JankenPanel", g).Rect(0, -600, 800, 300);
            jankenPanel.AddComponent<CanvasGroup>().interactable = false;
            jankenPanel.AddComponent<AudioSource>();
            var janken = jankenPanel.AddComponent<PanelSelectJankenCtrl>();
            AnimatedButton jankenAccept = AnimatedButton("JankenAcceptButton", jankenPanel, janken, "OnAccept");
            // The accept root is made before the hand buttons are wired, because each hand button
            // re-enables it.
            var jankenAcceptRoot = AcceptRoot<ButtonJankenAcceptRootCtrl>(jankenAccept);
            // OnAccept reads the chosen hand before these two listeners lock the hands and the
            // accept button.
            jankenAccept.onClick.AddPersistentListener(ctrl, "HideBalloon");
            jankenAccept.onClick.AddPersistentListener(janken, "SetInteractableJankenPanel", "false");
            jankenAccept.onClick.AddPersistentListener(jankenAcceptRoot, "SetEnable", "false");
            JankenButtonCtrl[] hands = new JankenButtonCtrl[3];
            string[] names = { "GooButton", "ChoButton", "PaaButton" }, labels = { "グー", "チョキ", "パー" };
            Button[] buttons = new Button[3];
            for (int i = 0; i < 3; i++)
            {
                buttons[i] = Button(names[i], jankenPanel, null, null);
                // The hands sit at x -200, 0 and 200.
                buttons[i].gameObject.Rect(-200 + i * 200, 0, 150, 150);
                Text(names[i] + "Label", buttons[i].gameObject, labels[i]);
                hands[i] = buttons[i].gameObject.AddComponent<JankenButtonCtrl>();
            }
            for (int i = 0; i < 3; i++)
            {
                // Each hand sets IsSelect to "True" on itself and "False" on the other two, so at
                // most one hand is selected. Only then is the accept button enabled.
                for (int j = 0; j < 3; j++) buttons[i].onClick.AddPersistentListener(hands[j], "set_IsSelect", (i == j).ToString());
                buttons[i].onClick.AddPersistentListener(jankenAcceptRoot, "SetEnable", "true");
            }
            janken.actionsPattern = actions;
            janken.jankenButtonCtrlGuu = hands[0];
            janken.jankenButtonCtrlCho = hands[1];
            janken.jankenButtonCtrlPaa = hands[2];
            janken.buttonJankenAcceptRootCtrl = jankenAcceptRoot;
            janken.Set("clipShowJankenPanel", Clip("ShowJanken")).Set("clipInteractableJankenPanel", Clip("JankenReady"));

            // リンクルの吹き出し（モンスターのつぎの行動）と画面のフェード
            GameObject balloon = Obj("NextEnemyActionBalloon", g);
            ctrl.objNextEnemyActionBalloon = balloon;
            ctrl.imageFade = Obj<Image>("CardFade", g);
            // The fade image is added after the panels and draws over them. With raycastTarget
            // off, it does not swallow their taps.
            ctrl.imageFade.raycastTarget = false;
            ctrl.Set("tmprNextEnemyActionTitle", Ruby("NextEnemyActionTitle", balloon))
                .Set("tmprNextEnemyAction", Ruby("NextEnemyAction", balloon));

            // ハンマー・ヘルメットのボタン：時間内にタップ
            GameObject atkDef = Obj("AttackDefensePanel", g);
            atkDef.AddComponent<AudioSource>().clip = Clip("AttackDefenseCountdown", 2.4f);
            var atkDefCtrl = atkDef.AddComponent<PanelAttackDefenseButtonsCtrl>();
            AttackDefenseButtonCtrl TimedButton(string name, string method, string label)
            {
                Button button = Button(name, atkDef, atkDefCtrl, method);
                // Only the name "AttackButton" goes left, at -150. Any other name goes right, at
                // 150.
                button.gameObject.Rect(name == "AttackButton" ? -150 : 150, 0, 200, 200);
                Text(name + "Label", button.gameObject, label);
                var timed = button.gameObject.AddComponent<AttackDefenseButtonCtrl>();
                timed.panelAtkDefButtonsCtrl = atkDefCtrl;
                return timed;
            }
            atkDefCtrl.attackDefenseButtonCtrl_Attack = TimedButton("AttackButton", "OnTapAttackButton", "たたく！");
            atkDefCtrl.attackDefenseButtonCtrl_Defense = TimedButton("DefenseButton", "OnTapDefenseButton", "かぶる！");
            atkDefCtrl.objAttackButtonShadow = Obj("AttackButtonShadow", atkDef);
            atkDefCtrl.objDefenseButtonShadow = Obj("DefenseButtonShadow", atkDef);
            atkDefCtrl.cardCanvasCtrl = ctrl;
            atkDefCtrl.challengeCtrl = challengeCtrl;
            // The attack/defense panel drives the card canvas's animator, where its
            // SlideIn/SlideOutAttackDefensePanel clips live.
            atkDefCtrl.animator = animator;
            atkDefCtrl.clipTimeOver = Clip("TimeOver");
            atkDefCtrl.Set("clipShowPanel", Clip("ShowAttackDefense"));

            // Only the card and janken panels follow SetPanelY. The attack/defense panel is
            // neither moved nor locked by these events.
            g.AddComponent<CardCanvasClipCurves>().panels = new[] { cardPanel.transform, jankenPanel.transform };
            ctrl.cardCtrl = card;
            ctrl.panelSelectJankenCtrl = janken;
            ctrl.panelAttackDefenseButtonsCtrl = atkDefCtrl;
            return ctrl;
        }

        /// <summary>An accept button's root: the button, its image and its label, greyed until a choice is made.</summary>
        private static T AcceptRoot<T>(AnimatedButton button) where T : Component
        {
            // The root sits on the accept button's own object. T is ButtonAcceptRootCtrl for the
            // cards and ButtonJankenAcceptRootCtrl for the hands.
            var root = button.gameObject.AddComponent<T>();
            root.Set("animatedButton", button)
                .Set("imageAcceptButton", button.GetComponent<Image>())
                .Set("textAcceptButton", Text(button.name + "Label", button.gameObject, "けってい"));
            return root;
        }

        /// <summary>
        /// What the card canvas's clips animate besides their events: the card and janken panels move
        /// to y (0 in view, -600 out of it; CardCanvasCtrl judges the janken panel open above -400),
        /// and out of view they take no taps (asset content, so the host supplies it).
        /// </summary>
        private sealed class CardCanvasClipCurves : MonoBehaviour
        {
            public Transform[] panels;

            /// <summary>
            /// The card canvas's animation events call this method by name, so this component must
            /// stay on the same object as that Animator.
            /// </summary>
            private void SetPanelY(float y)
            {
                foreach (Transform panel in panels)
                {
                    panel.localPosition = new Vector3(panel.localPosition.x, y, panel.localPosition.z);
                    // Taps are off at -600 and on at 0. Each panel needs a CanvasGroup or this
                    // line throws. Only y changes; x and z are kept.
                    panel.GetComponent<CanvasGroup>().interactable = -400 < y;
                }
            }
        }

        /// <summary>
        /// The observation video (1_3 spider, 2_3 penguin), hidden until the MovieButton: a canvas
        /// above the stage UI with the player, the play/pause button, the seek bar and the close button.
        /// </summary>
        private static GameObject ObservePanel(GameObject canvas)
        {
            // Built inactive, so nothing of the video shows or takes taps until it is opened.
            GameObject g = Obj("CanvasObserve", canvas, null, false).Rect(0, 0, 1920, 1080).Sorted(15);
            // The 80% black backdrop covers the whole 1920×1080 canvas. It dims the stage and, as
            // a raycast target, keeps taps from reaching the stage UI underneath while the panel
            // is open.
            g.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.8f);
            g.AddComponent<CanvasGroup>();
            var video = g.AddComponent<VideoPlayer>();
            var ctrl = g.AddComponent<CanvasObserveCtrl>();
            GameObject play = Button("MoviePlayButton", g, ctrl, "OnPlayButton").gameObject.Rect(-800, -450, 120, 80);
            var seek = Obj<Slider>("MovieSeekBar", g);
            seek.gameObject.Rect(100, -450, 1400, 40);
            // A Slider raises onValueChanged for any change to its value, including one made from
            // code, so OnSeek runs then too.
            seek.onValueChanged.AddPersistentListener(ctrl, "OnSeek");
            Button("MovieCloseButton", g, ctrl, "OnClose").gameObject.Rect(880, 480, 100, 80);
            ctrl.Set("videoPlayer", video)
                .Set("slider", seek)
                .Set("clipSpider", new VideoClip { name = "ObserveSpider", frameCount = 1800 })
                .Set("clipPenguin", new VideoClip { name = "ObservePenguin", frameCount = 1800 })
                .Set("objIconPlay", Text("MovieIconPlay", play, "▶ さいせい").gameObject)
                .Set("objIconPause", Text("MovieIconPause", play, "❚❚ いちじていし").gameObject);
            return g;
        }
    }
}
