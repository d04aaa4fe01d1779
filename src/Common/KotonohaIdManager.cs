/*
 * Defines the numeric IDs of kotonoha commands and turns an ID into its on-screen label. IDs are
 * grouped by hundreds per kind, and inside each group most members take their value by counting up
 * from one explicit start, so a member's position fixes its number. GetRubyName maps each ID
 * through one switch to a Japanese label that may hold ruby tags and line breaks, then passes the
 * text through TMProRubyUtil.GetExpandText and returns that result. KotonohaType lists the four
 * kinds as a separate enum.
 */
using UnityEngine;

namespace TELRIRIX.ProgLink.Common
{
    /// <summary>
    /// Carries no instance state; everything here is a nested enum or a static method, so callers
    /// never need an instance.
    /// </summary>
    public class KotonohaIdManager
    {
        // Note: IDの100単位 3桁の数字で管理
        //　XX0   特殊 
        //  1XX   行動
        //  2XX   条件 
        //  3XX   ループ
        //  4XX   サブルーチン
        public enum KotonohaId
        {
            /// <summary>
            /// Zero is default(KotonohaId), so a field or array slot of this type that was never
            /// set reads as None.
            /// </summary>
            None = 0,
            // 行動系
            MoveForward = 100,      // 前へ進む
            /// <summary>
            /// Implicit values count up by one from MoveForward = 100: TurnRight is 101, TurnLeft
            /// 102, Squat 103. Inserting or removing a member inside a run shifts every later
            /// member of that run, e.g. a new member right after MoveForward would make TurnRight
            /// 102.
            /// </summary>
            TurnRight,              // 右に向く
            TurnLeft,               // 左に向く
            Squat,                  // しゃがむ
            Grab,                   // つかむ
            StandUp,                // 立ちあがる
            ActingCool,             // かっこつける
            UpSet,                  // うろたえる
            Backflip,               // バク転する
            JumpForward,            // 前へとびあがる
            LandForward,            // 前に着地する
            Fight,                  // たたかう
            PickUpFruit,            // 実を拾う
            PutOnRedPedestal,       // 赤い台におく
            PutOnBluePedestal,      // 青い台におく
            StepOn,                 // 足ぶみする
            PickUpRedFruit,         // 赤い実を拾う
            PolishFruit,            // 実をみがく
            PickUpBlueFruit,        // 青い実を拾う
            /// <summary>
            /// By the same counting, PickUp1Fruit, PickUp2Fruit and PickUp3Fruit are 119, 120 and
            /// 121.
            /// </summary>
            PickUp1Fruit,           // 1の実を拾う
            PickUp2Fruit,           // 2の実を拾う
            PickUp3Fruit,           // 3の実を拾う
            Attack,                 // こうげき
            SoftAttack,             // 弱こうげき
            AttackHammer,           // ハンマーでたたく
            WearHelmet,             // ヘルメットをかぶる
            Charge,                 // チャージ
            HardAttack,             // 強こうげき
            Deathblow,              // 捨て身こうげき
            Defense,                // 防御
            Avoid,                  // 回避
            Counter,                // カウンター
            DecideDo,               // 行動を決める
            ShakeNeck,              // 首をふる
            TurnAround,             // ふりむく
            ShowJankenCard,         // ジャンケンカードを出す
            DoJanken,               // ジャンケンをする
            EatFruit,               // 持っている実を食べる
            VsSpider_Wait,          // クモ攻略のステージ
            VsSpider_AttackRedWeb,
            /// <summary>
            /// Counting on from 100, VsSpider_Wait is 138, VsSpider_AttackRedWeb 139 and
            /// VsSpider_AttackBlueWeb 140, so the action run fills 100 to 140 and ends before the
            /// explicit 200 below.
            /// </summary>
            VsSpider_AttackBlueWeb,

            // 条件系
            IfFrontDeadEnd = 200,   // もし前が行き止まりなら
            /// <summary>
            /// Conditions count up from 200: IfEnemyFront is 201, IfFruit1 to IfFruit7 are 207 to
            /// 213, IfCard1 to IfCard7 are 218 to 224, and the run ends at IfVsPenguin_ColorRed =
            /// 237.
            /// </summary>
            IfEnemyFront,           // もし前にバイキンがいたら
            IfFruitFeet,            // もし足元にふしぎの実があれば
            IfFrontCrap,            // もし前がガケなら
            IfPoisonFeet,           // もし足元にドクの実があれば
            IfFruitRed,             // もし持った実が赤なら
            IfFruitBlue,            // もし持った実が青なら
            IfFruit1,               // もし持った実が1なら
            IfFruit2,               // もし持った実が2なら
            IfFruit3,               // もし持った実が3なら
            IfFruit4,               // もし持った実が4なら
            IfFruit5,               // もし持った実が5なら
            IfFruit6,               // もし持った実が6なら
            IfFruit7,               // もし持った実が7なら
            IfFruitRedOr3,          // もし持った実が赤or3なら
            IfFruitRedOr4,          // もし持った実が赤or4なら
            IfFruitBlueAnd3,        // もし持った実が青and3なら
            IfFruitBlueAnd4,        // もし持った実が青and4なら
            IfCard1,                // もしカードのもようの合計が1なら
            IfCard2,                // もしカードのもようの合計が2なら
            IfCard3,                // もしカードのもようの合計が3なら
            IfCard4,                // もしカードのもようの合計が4なら
            IfCard5,                // もしカードのもようの合計が5なら
            IfCard6,                // もしカードのもようの合計が6なら
            IfCard7,                // もしカードのもようの合計が7なら
            IfEnemySleep,           // もしモンスターがねているなら
            IfEnemyAttack,          // もしモンスターがこうげきしてくるなら
            IfJankenWin,            // もしジャンケンに勝ったら
            IfJankenLose,           // もしジャンケンに負けたら
            IfJankenDraw,           // もしあいこだったら
            IfFineEnemy,            // もしモンスターが元気なら
            IfFineItto,             // もしイットが元気なら
            IfHaveIttoFruits,       // もしイットが実を持っていたら
            IfVsSpider_OnRock,      // もしクモが岩の後ろにいたら
            IfVsSpider_OnRedWeb,    // もしクモが赤クモノスにいたら
            IfVsSpider_OnBlueWeb,   // もしクモが青クモノスにいたら
            IfVsPenguin_ColorBlue, // もしペンギンが青だったら
            IfVsPenguin_ColorRed, // もしペンギンが赤だったら

            // ループ系
            LoopDeadEnemy = 302,    // モンスターをたおすまでくりかえす
            /// <summary>
            /// LoopDeadEnemy starts at 302, so no member has the value 300 or 301; LoopDeadItto is
            /// 303 and the run ends with LoopRepeat03 = 313.
            /// </summary>
            LoopDeadItto,           // イットがたおれるまでくりかえす
            LoopOnFruit,            // テーブルに実がある間くりかえす
            LoopNoFruit,            // テーブルに実がない間くりかえす
            LoopEquipped,           // そうびがそろうまでくりかえす
            LoopGoal,               // ゴールに立つまでくりかえす
            LoopDeadEnd,            // 行き止まりまでくりかえす
            LoopEncounterEnemy,     // バイキンに会うまでくりかえす
            LoopDefeatEnemy,        // バイキンが前にいる間くりかえす
            LoopFruitNumber,        // 持っている実の数字分くりかえす
            LoopRepeat02,           // 2回くりかえす
            /// <summary>
            /// The fixed-count loops are 312 and 313; the repeat count appears only in the name and
            /// label, not in the value.
            /// </summary>
            LoopRepeat03,           // 3回くりかえす

            // サブルーチン系（関数
            FuncPickUp = 400,           // 落ちている実を拾う
            /// <summary>
            /// Functions count up from 400 and end with FuncFightAndPickupFruit = 409.
            /// </summary>
            FuncJumpForward,            // ジャンプで進む
            FuncCrossIsland,            // 島をわたる
            FuncDefeatEnemy,            // バイキンをたおす
            FuncDoJanken,               // 手を決めてジャンケンをする
            FuncFight,                  // たたかう
            FuncPutPickedFruitOnStand,  // 拾った実を台におく
            FuncPutPickedFruitOnRedStand,   // 拾った実を赤い台におく
            FuncPutPickedFruitOnBlueStand,  // 拾った実を青い台におく
            FuncFightAndPickupFruit,    // たたかって実を拾う
            /// <summary>
            /// FuncMain stands apart at 999; a member added after it would take 1000, while one
            /// added just before it continues the 400 run at 410.
            /// </summary>
            FuncMain = 999,   // メイン
        }


        /// <summary>
        /// Values are 0 to 3 in declaration order; nothing in this class links a KotonohaId to its
        /// KotonohaType.
        /// </summary>
        public enum KotonohaType
        {
            Order,      // 行動系
            If,         // 条件系
            Loop,       // ループ系
            Function    // サブルーチン系（関数）
        }


        /// <summary>
        /// Every case assigns a literal and breaks, so exactly one label is chosen before the
        /// single call to GetExpandText; callers get that call's result, not the raw tagged text.
        /// </summary>
        static public string GetRubyName(KotonohaId kotonohaId)
        {
            // The empty start is overwritten on every path, since the switch has a default.
            string name = "";

            switch (kotonohaId) {
                // None has its own placeholder label instead of falling to default, so an unset ID
                // shows something distinct from the 未設定 text.
                case KotonohaId.None:   name = "？？？？"; break;

                // Each <r=kana>text</r> pair attaches the kana between = and > to the characters
                // inside the tag; here まえ goes with 前 and すす with 進, while へ and む stay plain.
                case KotonohaId.MoveForward:   name = "<r=まえ>前</r>へ<r=すす>進</r>む"; break;
                case KotonohaId.TurnRight:   name = "<r=みぎ>右</r>を<r=む>向</r>く"; break;
                case KotonohaId.TurnLeft:   name = "<r=ひだり>左</r>を<r=む>向</r>く"; break;
                case KotonohaId.Squat:   name = "しゃがむ"; break;
                case KotonohaId.Grab:   name = "つかむ"; break;
                // A \n in a label forces a line break at that point: StandUp renders on two lines,
                // ShowJankenCard on three and the VsSpider attack labels on four.
                case KotonohaId.StandUp:   name = "<r=た>立</r>ち\n<r=あ>上</r>がる"; break;
                case KotonohaId.ActingCool:   name = "かっこ\nつける"; break;
                case KotonohaId.UpSet:   name = "うろたえる"; break;
                case KotonohaId.Backflip:   name = "ばくてん\nする"; break;
                case KotonohaId.JumpForward:   name = "<r=まえ>前</r>へ\nとび<r=あ>上</r>がる"; break;
                case KotonohaId.LandForward:   name = "<r=まえ>前</r>へ\n<r=ちゃくち>着地</r>する"; break;
                case KotonohaId.Fight:   name = "たたかう"; break;
                case KotonohaId.PickUpFruit:   name = "<r=み>実</r>を<r=ひろ>拾</r>う"; break;
                case KotonohaId.PutOnRedPedestal:   name = "<r=あか>赤</r>い<r=だい>台</r>\nにおく"; break;
                case KotonohaId.PutOnBluePedestal:   name = "<r=あお>青</r>い<r=だい>台</r>\nにおく"; break;
                case KotonohaId.StepOn:   name = "<r=あし>足</r>ぶみする"; break;
                case KotonohaId.PickUpRedFruit:   name = "<r=あか>赤</r>い<r=み>実</r>\nを<r=ひろ>拾</r>う"; break;
                case KotonohaId.PolishFruit:   name = "<r=み>実</r>を\nみがく"; break;
                case KotonohaId.PickUpBlueFruit:   name = "<r=あお>青</r>い<r=み>実</r>\nを<r=ひろ>拾</r>う"; break;
                case KotonohaId.PickUp1Fruit:   name = "１の<r=み>実</r>\nを<r=ひろ>拾</r>う"; break;
                case KotonohaId.PickUp2Fruit:   name = "２の<r=み>実</r>\nを<r=ひろ>拾</r>う"; break;
                case KotonohaId.PickUp3Fruit:   name = "３の<r=み>実</r>\nを<r=ひろ>拾</r>う"; break;
                case KotonohaId.Attack:   name = "こうげき"; break;
                case KotonohaId.SoftAttack:   name = "<r=じゃく>弱</r>\nこうげき"; break;
                case KotonohaId.AttackHammer:   name = "ハンマー\nでたたく"; break;
                case KotonohaId.WearHelmet:   name = "ヘルメット\nをかぶる"; break;
                case KotonohaId.Charge:   name = "チャージ"; break;
                case KotonohaId.HardAttack:   name = "<r=きょう>強</r>\nこうげき"; break;
                case KotonohaId.Deathblow:   name = "すてみ\nこうげき"; break;
                case KotonohaId.Defense:   name = "ぼうぎょ"; break;
                case KotonohaId.Avoid:   name = "かいひ"; break;
                case KotonohaId.Counter:   name = "カウンター"; break;
                case KotonohaId.DecideDo:   name = "<r=こうどう>行動</r>を\n<r=き>決</r>める"; break;
                case KotonohaId.ShakeNeck:   name = "<r=くび>首</r>をふる"; break;
                case KotonohaId.TurnAround:   name = "ふりむく"; break;
                case KotonohaId.ShowJankenCard:   name = "ジャンケン\nカードを\n<r=だ>出</r>す"; break;
                case KotonohaId.DoJanken:   name = "ジャンケン\nをする"; break;
                case KotonohaId.EatFruit:   name = "<r=も>持</r>っている\n<r=み>実</r>を<r=た>食</r>べる"; break;
                // VsSpider_Wait has the one-word label 待つ; its stage prefix appears only in the
                // enum name.
                case KotonohaId.VsSpider_Wait:   name = "<r=ま>待</r>つ"; break;
                case KotonohaId.VsSpider_AttackRedWeb:   name = "<r=あか>赤</r>クモノス\nのクモを\nこうげき\nする"; break;
                case KotonohaId.VsSpider_AttackBlueWeb:   name = "<r=あお>青</r>クモノス\nのクモを\nこうげき\nする"; break;

                // No condition or loop label in this switch contains \n, so each is a single line
                // of text.
                case KotonohaId.IfFrontDeadEnd:   name = "もし<r=まえ>前</r>が<r=い>行</r>き<r=ど>止</r>まりなら"; break;
                case KotonohaId.IfEnemyFront:   name = "もし<r=まえ>前</r>にバイキンがいたら"; break;
                case KotonohaId.IfFruitFeet:   name = "もし<r=あしもと>足元</r>にふしぎの<r=み>実</r>があれば"; break;
                case KotonohaId.IfFrontCrap:   name = "もし<r=まえ>前</r>がガケなら"; break;
                case KotonohaId.IfPoisonFeet:   name = "もし<r=あしもと>足元</r>にドクの<r=み>実</r>があれば"; break;
                case KotonohaId.IfFruitRed:   name = "もし<r=も>持</r>った<r=み>実</r>が<r=あか>赤</r>なら"; break;
                case KotonohaId.IfFruitBlue:   name = "もし<r=も>持</r>った<r=み>実</r>が<r=あお>青</r>なら"; break;
                // Fruit conditions use circled digits ① to ⑦, while the card conditions below use
                // full-width １ to ７ and the repeat loops half-width 2 and 3.
                case KotonohaId.IfFruit1:   name = "もし<r=も>持</r>った<r=み>実</r>が①なら"; break;
                case KotonohaId.IfFruit2:   name = "もし<r=も>持</r>った<r=み>実</r>が②なら"; break;
                case KotonohaId.IfFruit3:   name = "もし<r=も>持</r>った<r=み>実</r>が③なら"; break;
                case KotonohaId.IfFruit4:   name = "もし<r=も>持</r>った<r=み>実</r>が④なら"; break;
                case KotonohaId.IfFruit5:   name = "もし<r=も>持</r>った<r=み>実</r>が⑤なら"; break;
                case KotonohaId.IfFruit6:   name = "もし<r=も>持</r>った<r=み>実</r>が⑥なら"; break;
                case KotonohaId.IfFruit7:   name = "もし<r=も>持</r>った<r=み>実</r>が⑦なら"; break;
                case KotonohaId.IfFruitRedOr3:   name = "もし<r=も>持</r>った<r=み>実</r>が<r=あか>赤</r>or③なら"; break;
                case KotonohaId.IfFruitRedOr4:   name = "もし<r=も>持</r>った<r=み>実</r>が<r=あか>赤</r>or④なら"; break;
                case KotonohaId.IfFruitBlueAnd3:   name = "もし<r=も>持</r>った<r=み>実</r>が<r=あお>青</r>and③なら"; break;
                case KotonohaId.IfFruitBlueAnd4:   name = "もし<r=も>持</r>った<r=み>実</r>が<r=あお>青</r>and④なら"; break;
                case KotonohaId.IfCard1:   name = "もしカードのもようの<r=ごうけい>合計</r>が１なら"; break;
                case KotonohaId.IfCard2:   name = "もしカードのもようの<r=ごうけい>合計</r>が２なら"; break;
                case KotonohaId.IfCard3:   name = "もしカードのもようの<r=ごうけい>合計</r>が３なら"; break;
                case KotonohaId.IfCard4:   name = "もしカードのもようの<r=ごうけい>合計</r>が４なら"; break;
                case KotonohaId.IfCard5:   name = "もしカードのもようの<r=ごうけい>合計</r>が５なら"; break;
                case KotonohaId.IfCard6:   name = "もしカードのもようの<r=ごうけい>合計</r>が６なら"; break;
                case KotonohaId.IfCard7:   name = "もしカードのもようの<r=ごうけい>合計</r>が７なら"; break;
                case KotonohaId.IfEnemySleep:   name = "もしモンスターがねているなら"; break;
                case KotonohaId.IfEnemyAttack:   name = "もしモンスターがこうげきしてくるなら"; break;
                case KotonohaId.IfJankenWin:   name = "もしジャンケンに<r=か>勝</r>ったら"; break;
                case KotonohaId.IfJankenLose:   name = "もしジャンケンに<r=ま>負</r>けたら"; break;
                case KotonohaId.IfJankenDraw:   name = "もしあいこだったら"; break;
                case KotonohaId.IfFineEnemy:   name = "もしモンスターが<r=げんき>元気</r>なら"; break;
                case KotonohaId.IfFineItto:   name = "もしイットが<r=げんき>元気</r>なら"; break;
                case KotonohaId.IfHaveIttoFruits:   name = "もしイットが<r=み>実</r>を<r=も>持</r>っていたら"; break;
                case KotonohaId.IfVsSpider_OnRock:   name = "もしクモが<r=いわ>岩</r>の<r=うし>後</r>ろにいたら"; break;
                case KotonohaId.IfVsSpider_OnRedWeb:   name = "もしクモが<r=あか>赤</r>クモノスにいたら"; break;
                case KotonohaId.IfVsSpider_OnBlueWeb:   name = "もしクモが<r=あお>青</r>クモノスにいたら"; break;
                case KotonohaId.IfVsPenguin_ColorBlue:   name = "もしペンギンが<r=あお>青</r>なら"; break;
                case KotonohaId.IfVsPenguin_ColorRed:   name = "もしペンギンが<r=あか>赤</r>なら"; break;

                // Each loop label ends with くりかえす and names its condition before it, some with まで
                // (until) and some with 間 (while).
                case KotonohaId.LoopDeadEnemy:   name = "モンスターをたおすまでくりかえす"; break;
                case KotonohaId.LoopDeadItto:   name = "イットがたおれるまでくりかえす"; break;
                case KotonohaId.LoopOnFruit:   name = "テーブルに<r=み>実</r>があ<r=あいだ>る間く</r>りかえす"; break;
                case KotonohaId.LoopNoFruit:   name = "テーブルに<r=み>実</r>がな<r=あいだ>い間く</r>りかえす"; break;
                case KotonohaId.LoopEquipped:   name = "そうびがそろうまでくりかえす"; break;
                case KotonohaId.LoopGoal:   name = "ゴールに<r=た>立</r>つまでくりかえす"; break;
                case KotonohaId.LoopDeadEnd:   name = "<r=い>行</r>き<r=ど>止</r>まりまでくりかえす"; break;
                case KotonohaId.LoopEncounterEnemy:   name = "バイキンに<r=あ>会</r>うまでくりかえす"; break;
                case KotonohaId.LoopDefeatEnemy:   name = "バイキンが<r=まえ>前</r>にい<r=あいだ>る間く</r>りかえす"; break;
                case KotonohaId.LoopFruitNumber:   name = "<r=も>持</r>っている<r=み>実</r>の<r=すうじぶん>数字分</r>くりかえす"; break;
                case KotonohaId.LoopRepeat02:   name = "2<r=かい>回</r>くりかえす"; break;
                case KotonohaId.LoopRepeat03:   name = "3<r=かい>回</r>くりかえす"; break;

                // Function labels use \n like the action labels, so several span two or three
                // lines, e.g. FuncDoJanken has three.
                case KotonohaId.FuncPickUp:   name = "<r=お>落</r>ちている\n<r=み>実</r>を<r=ひろ>拾</r>う"; break;
                case KotonohaId.FuncJumpForward:   name = "ジャンプ\nで<r=すす>進</r>む"; break;
                case KotonohaId.FuncCrossIsland:   name = "<r=しま>島</r>をわたる"; break;
                case KotonohaId.FuncDefeatEnemy:   name = "バイキン\nをたおす"; break;
                case KotonohaId.FuncDoJanken:   name = "<r=て>手</r>を<r=き>決</r>めて\nジャンケン\nをする"; break;
                // FuncFight shares the label たたかう with Fight, so the returned text alone cannot
                // tell the two apart.
                case KotonohaId.FuncFight:   name = "たたかう"; break;
                case KotonohaId.FuncPutPickedFruitOnStand:   name = "<r=ひろ>拾</r>った<r=み>実</r>を\n<r=だい>台</r>におく"; break;
                case KotonohaId.FuncPutPickedFruitOnRedStand:   name = "<r=ひろ>拾</r>った<r=み>実</r>を\n<r=あか>赤</r>い<r=だい>台</r>\nにおく"; break;
                case KotonohaId.FuncPutPickedFruitOnBlueStand:   name = "<r=ひろ>拾</r>った<r=み>実</r>を\n<r=あお>青</r>い<r=だい>台</r>\nにおく"; break;
                case KotonohaId.FuncFightAndPickupFruit:   name = "たたかって\n<r=み>実</r>を<r=ひろ>拾</r>う"; break;
                case KotonohaId.FuncMain:   name = "メイン"; break;

                // Any ID without a case lands here. A named member gives its name in brackets,
                // e.g. "[NewId]", followed by 未設定 on a second line. An int cast with no member,
                // such as (KotonohaId)300, gives "[300]" because Enum.ToString falls back to the
                // number.
                default: name = "[" + kotonohaId.ToString() + "]\n未設定"; break;
            }

            // Applied after every branch, including the plain-kana labels and the default text, so
            // all returned labels go through the same expansion.
            name = TMProRubyUtil.GetExpandText(name);

            return name;
        }
    }
}
