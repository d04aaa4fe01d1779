/*
 * Runs one quiz round for one of three literacy stages. On start it makes sure a stage is
 * selected, falling back to Stage_3_4 at the Addition level when none is set, and builds that
 * stage's question bank with GetQuestion. ShuffleQuestion then draws a random subset from that
 * bank, hands it to the UI controller, and leaves the undrawn rest in the pool field, so Init has
 * to fill the field before the draw. Retry and finish both go through the same half-second delayed
 * callback. Finishing picks the Ending scene or StageSelect from the pass result and the stored
 * status of the other two stages, then clears the stage ID before loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Literacy
{
    /// <summary>
    /// Unity component for the quiz scene. It reads and writes the static StageIdManager state
    /// (current stage ID, level and stored statuses) and asks the UI controller whether the round
    /// was passed. The only state it keeps itself is the question pool, which is rebuilt on every
    /// start and retry.
    /// </summary>
    public class LiteracyCtrl : MonoBehaviour
    {
        /// <summary>
        /// Inspector reference that Init uses to reset the scene objects, and that both animation
        /// methods forward to. It must be assigned before Start runs, because Init calls it without
        /// a null check, and a missing reference throws a NullReferenceException there.
        /// </summary>
        public LiteracyObjectsCtrl literacyObjectsCtrl;
        /// <summary>
        /// Inspector reference that receives the drawn questions through SetQuestion, is reset by
        /// Init, and is asked IsPass when the round finishes. Like the objects controller, it is
        /// used without a null check on the path from Start.
        /// </summary>
        public LiteracyUICtrl literacyUICtrl;

        /// <summary>
        /// Unity calls Start once, before the first frame update after the component is enabled.
        /// This method only makes sure the stage ID is usable and then runs the same setup that a
        /// retry repeats later.
        /// </summary>
        private void Start()
        {
            // Logged as a warning on every Start, whether or not the fallback below is taken, so
            // it appears in the console each time the component starts.
            Debug.LogWarning("デバッグ実行用");
            // None is the value OnFinish writes just before leaving the scene. With None,
            // GetQuestion matches no case and returns an empty list, and ShuffleQuestion would
            // then fail on its first draw. The fallback replaces None with a fixed stage and level
            // so the round can still be built.
            if (StageIdManager.NowStageId == StageIdManager.StageIdEnum.None)
            {
                // Stage_3_4 is the bank with four choices per question; the level set on the next
                // line decides how many of its 20 questions are drawn.
                StageIdManager.NowStageId = StageIdManager.StageIdEnum.Stage_3_4;
                // With Addition, ShuffleQuestion draws 20 questions. That equals the size of the
                // Stage_3_4 bank, so a fallback round uses every question of that stage exactly
                // once, in random order.
                StageIdManager.NowStageLevel = StageIdManager.StageLevelEnum.Addition;
            }
            // Init runs after the fallback so that GetQuestion and ShuffleQuestion read the final
            // stage ID and level rather than None.
            Init();
        }

        /// <summary>
        /// Rebuilds the whole round: a new question pool, a new random draw handed to the UI, then
        /// resets of the objects and UI controllers. It is called from Start and, after a delay,
        /// from OnRetry, so every retry produces a fresh random selection instead of replaying the
        /// previous one.
        /// </summary>
        private void Init()
        {
            // Empties the list the field currently points to, before the field is pointed at the
            // list GetQuestion returns. Because GetQuestion always allocates a new list, the
            // cleared list is not reused afterwards.
            _questionDataList.Clear();
	        // The pool must be filled before ShuffleQuestion runs, because that method reads and
	        // shrinks this field instead of taking a parameter. If the stage ID matches none of
	        // the three cases, the pool is empty at this point.
	        _questionDataList = GetQuestion(StageIdManager.NowStageId);
            // ShuffleQuestion also pushes its selection to the UI through SetQuestion. The UI
            // therefore receives the new questions before literacyUICtrl.Init below is called, and
            // reordering these lines would change that sequence.
            ShuffleQuestion();
            // Resets the scene objects for the new round. It runs after the questions have been
            // chosen, but nothing passed to it depends on them.
            literacyObjectsCtrl.InitLiteracy();
            // The UI reset comes last, after SetQuestion has already delivered the new questions
            // to the same controller.
            literacyUICtrl.Init();
        }

        /// <summary>
        /// ﾘﾄﾗｲﾎﾞﾀﾝ押下(文字表示だけ先に実行してしまっているので待ちが必要)
        /// </summary>
        public void OnRetry()
        {
            // The delay uses the same Coroutine helper as OnFinish. The coroutine belongs to this
            // component, so Unity stops it if the GameObject is disabled or destroyed during the
            // half second. Pressing retry twice within that time starts two coroutines, so Init
            // runs twice and the second draw replaces the first.
            StartCoroutine(Coroutine(0.5f, () =>
            {
                // Init rebuilds the pool from GetQuestion, so the questions removed by the
                // previous draw are available again, and the next selection is drawn from the full
                // bank.
                Init();
            }));
	    }
        /// <summary>
        /// Pool for the current round. ShuffleQuestion removes each question it draws, so after a
        /// draw the pool holds only the undrawn ones. With 20 questions per stage, 10 remain after
        /// a Normal round and none after an Addition round. The initializer only matters until Init
        /// first replaces the list.
        /// </summary>
        private List<QuestionData> _questionDataList = new List<QuestionData>();

        /// <summary>
        /// 問題と回答を一元管理するため、リテラシーCtrlにまとめた
        /// </summary>
        public List<QuestionData> GetQuestion(StageIdManager.StageIdEnum stageId)
        {
            // Starts empty and stays empty for any stage ID without a case below, None included,
            // because the switch has no default branch. Callers then receive an empty list rather
            // than null.
            List<QuestionData> questionList = new List<QuestionData>();

            // Each case replaces the list with a freshly built one. Every call therefore creates
            // new QuestionData objects, and removing entries from a returned list never affects a
            // later call.
            switch (stageId)
            {
                // Stage_1_4 bank: 20 entries. Most are true-or-false statements whose two choices
                // are the circle and cross marks wrapped in size tags; a few are questions with
                // two worded options.
                case StageIdManager.StageIdEnum.Stage_1_4:
                    // Each entry is built from a question string, a list of choices and a list of
                    // explanation strings. In every entry of all three banks, the first choice is
                    // the one the explanation confirms. For a false statement the cross comes
                    // first, and for a true one the circle does. The explanation list holds one or
                    // two strings. The text mixes line breaks with size, color and r tags, which
                    // are left to whatever displays the strings.
                    questionList = new List<QuestionData> {
                        new QuestionData(
                            "＜〇✖クイズ＞\n" +
                            "<r=よ>良</r>くないと<r=わ>分</r>かっていても\n" +
                            "インターネットを<r=つか>使</r>う<r=じかん>時間</r>を\n" +
                            "<r=じぶん>自分</r>でコントロールできないことを\nネット<r=いぞん>依存</r>といいます。",
                            new List<string> { "<size=92>〇</size>", "<size=128>✖</size>" },
                            new List<string> {
                                "ネット<r=いぞん>依存</r>になると  <r=げんじつ>現実</r>より\n" +
                                "インターネットを<r=ゆうせん>優先</r>してしまうよ。\n" +
                                "<color=red><r=たいちょうめん>体調面</r>や<r=せいしんめん>精神面</r>が<r=ふあんてい>不安定</r>になって\n" +
                                "<r=びょういん>病院</r>に<r=い>行</r>かなきゃならないこともあるよ。</color>"
                            }
                        ),
                        new QuestionData(
                            "＜〇✖クイズ＞\n" +
                            "パソコンやスマートフォンを\n" +
                            "<r=ちょうじかん>長時間</r><r=み>見</r>ても<r=じぶん>自分</r>の<r=けんこう>健康</r>に\n" +
                            "<r=がい>害</r>はないので <r=やす>休</r>まずに\n" +
                            "<r=つか>使</r>っても<r=かま>構</r>いません。",
                            new List<string> { "<size=128>✖</size>", "<size=92>〇</size>" },
                            new List<string> {
                                "パソコンやスマートフォンを<r=ちょうじかん>長時間</r>\n" +
                                "<r=みつづ>見続</r>けると <r=め>目</r>の<r=ふたん>負担</r>になるよ。\n" +
                                "<r=しりょく>視力</r>が<r=お>落</r>ちる<r=げんいん>原因</r>にもなるから\n" +
                                "<color=red><r=すく>少</r>なくとも１<r=じかん>時間</r>に１<r=かい>回</r></color>は<r=め>目</r>を<r=やす>休</r>ませよう。"
                            }
                        ),
                        new QuestionData(
                            "＜〇✖クイズ＞\n" +
                            "スポーツや<r=どくしょ>読書</r>、けん<r=だま>玉</r>や<r=お>折</r>り<r=がみ>紙</r>\n" +
                            "など <r=とくぎ>特技</r>や<r=むちゅう>夢中</r>になれることが\n" +
                            "あるのは<r=よ>良</r>いことです。",
                            new List<string> { "<size=92>〇</size>", "<size=128>✖</size>" },
                            new List<string> {
                                "<r=エスエヌエス>ＳＮＳ</r>やゲーム<r=いがい>以外</r>にも<r=たの>楽</r>しいことは\n" +
                                "たくさんあるよ。\n" +
                                "インターネットを<r=じょうず>上手</r>に<r=かつよう>活用</r>して \n" +
                                "<color=red>おうちの<r=ひと>人</r>や<r=ともだち>友達</r>と いっしょに<r=たの>楽</r>しめる</color>\n" +
                                "<r=あそ>遊</r>びや<r=とくぎ>特技</r>を <r=さが>探</r>すのも<r=よ>良</r>いね！"
                            }
                        ),
                        new QuestionData(
                            "パソコンやスマートフォンを\n" +
                            "<r=つか>使</r>うときに<r=き>気</r>をつけることは\n" +
                            "<r=なん>何</r>ですか？\n" +
                            "<r=ただ>正</r>しいほうを<r=えら>選</r>びましょう。",
                            new List<string> {
                                "<r=つか>使</r>っていい<r=じかん>時間</r>を\n<r=まも>守</r>ること",
                                "<r=かぞく>家族</r>にないしょ\nで<r=つか>使</r>うこと"
                            },
                            new List<string> {
                                "みんなが <r=けんこうてき>健康的</r>に<r=す>過</r>ごすには\n" +
                                "<r=つか>使</r>う<r=じかん>時間</r>を <r=まも>守</r>ることが<r=たいせつ>大切</r>だよ。\n" +
                                "<r=よる>夜</r>おそくまで ゲームをして\n" +
                                "<r=がっこう>学校</r>で<r=いねむ>居眠</r>りしないように\n" +
                                "<color=red><r=き>決</r>められた<r=じかん>時間</r>の<r=なか>中</r>で <r=たの>楽</r>しもうね！</color>"
                            }
                        ),
                        new QuestionData(
                            "＜〇✖クイズ＞\n" +
                            "<r=ともだち>友達</r>が かわいい<r=え>絵</r>を\n" +
                            "かいていたので\n" +
                            "<r=かって>勝手</r>に<r=じぶん>自分</r>のスマートフォンの\n" +
                            "<r=かお>顔</r>アイコンに<r=つか>使</r>ってしまった。",
                            new List<string> { "<size=128>✖</size>", "<size=92>〇</size>" },
                            new List<string> {
                                "インターネットを<r=つう>通</r>じてたくさんの<r=ひと>人</r>が\n" +
                                "<r=み>見</r>るかもしれない <r=かお>顔</r>アイコンに<r=つか>使</r>うと\n" +
                                "<color=red><r=ちょさくけんしんがい>著作権侵害</r></color>となる<r=かのうせい>可能性</r>があるよ。\n" +
                                "<r=なに>何</r>より <r=ともだち>友達</r>に<r=ことわ>断</r>りなく<r=え>絵</r>を<r=つか>使</r>うのは\n" +
                                "<r=よ>良</r>い<r=おこな>行</r>いとは <r=い>言</r>えないよね。",
                                "もし<r=じぶん>自分</r>が<r=おな>同</r>じことをされたら\n" +
                                "どう<r=かん>感</r>じるのか－－\n" +
                                "<color=red><r=こうどう>行動</r>する<r=まえ>前</r>に よく<r=かんが>考</r>えることが<r=だいじ>大事</r>だよ。</color>"
                            }
                        ),
                        new QuestionData(
                            "ネット<r=いぞん>依存</r>の<r=じょうたい>状態</r>として\n" +
                            "<r=ただ>正</r>しいほうを<r=えら>選</r>びましょう。",
                            new List<string> {
                                "インターネットを\n<r=つか>使</r>うのをやめられない",
                                "インターネットを\nけじめをつけて<r=つか>使</r>える"
                            },
                            new List<string> {
                                "ネット<r=いぞん>依存</r>になると けじめをつけて\n" +
                                "インターネットを<r=つか>使</r>えなくなるんだ。 \n" +
                                "そうなると <color=red><r=ねぶそく>寝不足</r>になって<r=けんこう>健康</r>には\n" +
                                "<r=よ>良</r>くないし <r=かぞく>家族</r>や<r=ともだち>友達</r>にも<r=しんぱい>心配</r>を\n" +
                                "かけてしまうよね。</color>",
                                "<r=なにごと>何事</r>も ほどほどが<r=だいじ>大事</r>だよ。"
                            }
                        ),
                        new QuestionData(
                            "＜〇✖クイズ＞\n" +
                            "<r=エスエヌエス>ＳＮＳ</r>を<r=つか>使</r>うときは <r=ちょくせつ>直接</r><r=あ>会</r>って\n" +
                            "<r=はな>話</r>すときと ちがって\n" +
                            "<r=あいて>相手</r>を<r=おも>思</r>いやる<r=はつげん>発言</r>をする\n" +
                            "<r=ひつよう>必要</r>はありません。",
                            new List<string> { "<size=128>✖</size>", "<size=92>〇</size>" },
                            new List<string> {
                                "<r=がめん>画面</r>の<r=む>向</r>こう<r=がわ>側</r>にはたくさんの<r=ひと>人</r>がいるよ。\n" +
                                "<r=れいせい>冷静</r>に <color=red><r=おも>思</r>いやりを<r=も>持</r>った<r=かいわ>会話</r>を<r=こころ>心</r>がけて</color>\n" +
                                "みんなで<r=きも>気持</r>ちよくインターネットを\n" +
                                "<r=つか>使</r>えるようにしていこう！"
                            }
                        ),
                        new QuestionData(
                            "＜〇✖クイズ＞\n" +
                            "インターネットを<r=つか>使</r>うときは\n" +
                            "<r=あくい>悪意</r>のある<r=か>書</r>きこみや\n" +
                            "<r=ひと>人</r>を<r=きず>傷</r>つけるような\n" +
                            "<r=か>書</r>きこみを してはいけません。",
                            new List<string> { "<size=92>〇</size>", "<size=128>✖</size>" },
                            new List<string> {
                                "インターネットでの<r=かいわ>会話</r>も <r=ひと>人</r>と<r=ひと>人</r>との\n" +
                                "キャッチボールなんだよ。\n" +
                                "<r=ちょくせつ>直接</r><r=あ>会</r>って<r=はな>話</r>しているときと<r=おな>同</r>じように\n" +
                                "<color=red><r=おも>思</r>いやりのある<r=かいわ>会話</r>を <r=こころ>心</r>がけよう。</color>"
                            }
                        ),
                        new QuestionData(
                            "インターネットに<r=はっしん>発信</r>した\n" +
                            "<r=じょうほう>情報</r>について\n" +
                            "<r=ただ>正</r>しいほうを<r=えら>選</r>びましょう。",
                            new List<string> { "<r=せかいじゅう>世界中</r>の<r=ひと>人</r>が<r=み>見</r>る\nことができる", "<r=ともだち>友達</r>と<r=かぞく>家族</r>だけが\n<r=み>見</r>ることができる" },
                            new List<string> {
                                "インターネットで<r=はっしん>発信</r>した<r=じょうほう>情報</r>は\n" +
                                "<color=red><r=せかいじゅう>世界中</r>の<r=ひと>人</r>に<r=み>見</r>られてしまうよ。</color>\n" +
                                "その<r=なか>中</r>には <r=はんざい>犯罪</r>を<r=お>起</r>こす<r=わる>悪</r>い<r=ひと>人</r>も \n" +
                                "いることを <r=わす>忘</r>れないでね。"
                                }
                        ),
                        new QuestionData(
                            "＜〇✖クイズ＞\n" +
                            "インターネットでは\n" +
                            "<r=じぶん>自分</r>の<r=なまえ>名前</r>や<r=かお>顔</r>を\n" +
                            "<r=あ>明</r>かさずに<r=はつげん>発言</r>できるので\n" +
                            "<r=なに>何</r>を<r=か>書</r>いても<r=かま>構</r>いません。",
                            new List<string> { "<size=128>✖</size>", "<size=92>〇</size>" },
                            new List<string> {
                                "<r=げんじつ>現実</r>と<r=おな>同</r>じように <r=ひと>人</r>を<r=きず>傷</r>つけるような<r=はつげん>発言</r>\n" +
                                "をしてはいけないよ。\n" +
                                "インターネット<r=じょう>上</r>でも <color=red><r=じぶん>自分</r>の<r=はつげん>発言</r>に\n" +
                                "<r=せきにん>責任</r>を<r=も>持</r>とう。</color>"
                            }
                        ),
                        new QuestionData(
                            "＜〇✖クイズ＞\n" +
                            "インターネットに<r=あくい>悪意</r>のある\n" +
                            "<r=か>書</r>きこみをすると\n" +
                            "<r=けいさつ>警察</r>は<r=か>書</r>きこんだ<r=ひと>人</r>を<r=さが>探</r>して\n" +
                            "<r=み>見</r>つけ<r=だ>出</r>すことができます。",
                            new List<string> { "<size=92>〇</size>", "<size=128>✖</size>" },
                            new List<string> {
                                "インターネットでは\n" +
                                "<r=すがお>素顔</r>を<r=あ>明</r>かさずに<r=はつげん>発言</r>できるよ。\n" +
                                "でも <color=red><r=けいさつ>警察</r>が<r=しら>調</r>べれば <r=わる>悪</r>い<r=か>書</r>きこみをした<r=ひと>人</r>\n" +
                                "を<r=み>見</r>つけて つかまえることができるんだ。</color>"
                            }
                        ),
                        new QuestionData(
                            "＜〇✖クイズ＞\n" +
                            "インターネットに<r=か>書</r>きこんだ<r=じょうほう>情報</r>は\n" +
                            "<r=かんぜん>完全</r>に<r=け>消</r>すことは<r=むずか>難</r>しい。",
                            new List<string> { "<size=92>〇</size>", "<size=128>✖</size>" },
                            new List<string> {
                                "インターネットは<r=せかいじゅう>世界中</r>の<r=ひと>人</r>が<r=み>見</r>ているから\n" +
                                "<r=か>書</r>きこみを<r=け>消</r>したとしても だれかが <r=け>消</r>す<r=まえ>前</r>の\n" +
                                "<r=きみ>君</r>の<r=か>書</r>きこみを<r=ほぞん>保存</r>していて <r=さいど>再度</r> <r=とうこう>投稿</r>する\nかもしれないんだ。",
                                "だから <color=red><r=かんぜん>完全</r>に<r=な>無</r>くすのは<r=むずか>難</r>しく</color>て\n" +
                                "デジタルタトゥーとも<r=よ>呼</r>ばれているんだ。\n" +
                                "タトゥーはイレズミのことだよ。"
                            }
                        ),
                        new QuestionData(
                            "＜〇✖クイズ＞\n" +
                            "インターネットを <r=ただ>正</r>しく<r=つか>使</r>う\n" +
                            "<r=ちしき>知識</r>がないと だまされたり\n" +
                            "<r=じけん>事件</r>に<r=ま>巻</r>きこまれたりする\n" +
                            "ことがあります。",
                            new List<string> { "<size=92>〇</size>", "<size=128>✖</size>" },
                            new List<string> {
                                "インターネットは <r=べんり>便利</r>なものだけど\n" +
                                "みんなが <r=あんしん>安心</r>して <r=あんぜん>安全</r>に<r=つか>使</r>うには\n" +
                                "<r=なに>何</r>より<color=red>インターネットの<r=きけんせい>危険性</r>や<r=ただ>正</r>しい\n" +
                                "<r=つか>使</r>い<r=かた>方</r>を<r=し>知</r>る</color>ことが<r=たいせつ>大切</r>なんだ！"
                            }
                        ),
                        new QuestionData(
                            "＜〇✖クイズ＞\n" +
                            "ゲームの<r=かきん>課金</r>は\n" +
                            "ゲームの<r=せかい>世界</r>の お<r=はなし>話</r>なので\n" +
                            "<r=じっさい>実際</r>のお<r=かね>金</r>は かかりません。",
                            new List<string> { "<size=128>✖</size>", "<size=92>〇</size>" },
                            new List<string> {
                                "<color=red><r=じっさい>実際</r>にお<r=かね>金</r>を<r=つか>使</r>うことを<r=かきん>課金</r>って<r=い>言</r>うんだ。</color>\n" +
                                "<r=きみたち>君達</r>が<r=かきん>課金</r>してしまうと\n" +
                                "<r=し>知</r>らないうちに  おうちの<r=ひと>人</r>が たくさん\n" +
                                "お<r=かね>金</r>を<r=はら>払</r>わなければいけなくなるよ。\n" +
                                "だから <r=かって>勝手</r>に<r=かきん>課金</r>してはいけないよ。"
                            }
                        ),
                        new QuestionData(
                            "＜〇✖クイズ＞\n" +
                            "おうちの<r=ひと>人</r>には ないしょで\n" +
                            "ゲーム<r=ない>内</r><r=かきん>課金</r>をしても<r=だいじょうぶ>大丈夫</r>です。",
                            new List<string> { "<size=128>✖</size>", "<size=92>〇</size>" },
                            new List<string> {
                                "ゲームの<r=かきん>課金</r>では プリペイドカードや\n" +
                                "クレジットカード、スマートフォン<r=りょうきん>料金</r>との\n" +
                                "<r=がっさん>合算</r>といった<r=め>目</r>に<r=み>見</r>えないお<r=かね>金</r>を<r=つか>使</r>うんだ。\n" +
                                "そのため お<r=かね>金</r>を<r=つか>使</r>っているという<r=じっかん>実感</r>を\n" +
                                "<r=も>持</r>たずに とんでもない<r=きんがく>金額</r>を<r=かきん>課金</r>してしまう",
                                "<r=じたい>事態</r>が<r=おこ>起</r>って <r=しゃかい>社会</r><r=もんだい>問題</r>になっているよ。\n" +
                                "<r=かきん>課金</r>が<r=じっさい>実際</r>に お<r=かね>金</r>を<r=はら>払</r>う<r=こうい>行為</r>であることを\n" +
                                "<r=りかい>理解</r>してからゲームで<r=あそ>遊</r>ぼうねっ！\u3000\n" +
                                "<color=red>おうちの<r=ひと>人</r>の<r=きょか>許可</r>を<r=え>得</r>ずに \n" +
                                "<r=かって>勝手</r>に<r=かきん>課金</r>してはいけないよ。</color>"
                            }
                        ),
                        new QuestionData(
                            "＜〇✖クイズ＞\n" +
                            "<r=じてんしゃ>自転車</r>に<r=の>乗</r>りながら\n" +
                            "スマートフォンを <r=そうさ>操作</r>するのは\n" +
                            "やっても<r=よ>良</r>いことです。",
                            new List<string> { "<size=128>✖</size>", "<size=92>〇</size>" },
                            new List<string> {
                                "<r=じてんしゃ>自転車</r>で ながらスマホをして <r=ほこうしゃ>歩行者</r>を\n" +
                                "はねてしまう<r=じこ>事故</r>が<r=かこ>過去</r>に<r=お>起</r>きているよ。\n" +
                                "<r=じぶん>自分</r>が<r=かがいしゃ>加害者</r>になり <r=ひと>人</r>にケガをさせるかも\n" +
                                "しれないから やってはいけないよ。"
                            }
                        ),
                        new QuestionData(
                            "＜〇✖クイズ＞\n" +
                            "<r=じてんしゃ>自転車</r>に<r=の>乗</r>りながら\n" +
                            "スマホを<r=そうさ>操作</r>したりする\n" +
                            "ながらスマホは <r=きけん>危険</r>な<r=おこな>行</r>いです。\n" +
                            "<r=まわ>周</r>りの<r=ひと>人</r>や<r=じぶん>自分</r>が ケガをすることが\n" +
                            "あるので やってはいけません。",
                            new List<string> { "<size=92>〇</size>", "<size=128>✖</size>" },
                            new List<string> {
                                "ながらスマホをすると <r=しゅうへん>周辺</r>のようすが\n" +
                                "わかりにくくなるんだ。\n" +
                                "<color=red><r=おも>思</r>ってもいなかった<r=じこ>事故</r></color>が<r=お>起</r>こる\n" +
                                "<r=きけん>危険</r>があるから やらないようにしてね。"
                            }
                        ),
                        new QuestionData(
                            "＜〇✖クイズ＞\n" +
                            "<r=ある>歩</r>きながらスマートフォンを<r=そうさ>操作</r>すると\n" +
                            "<r=ほか>他</r>の<r=ひと>人</r>のじゃまになるので\n" +
                            "<r=ひと>人</r>にぶつからない<r=ばしょ>場所</r>に\n" +
                            "<r=た>立</r>って<r=そうさ>操作</r>した。",
                            new List<string> { "<size=92>〇</size>", "<size=128>✖</size>" },
                            new List<string> {
                                "<color=red>ながらスマホをしないことは<r=よ>良</r>いことだね。</color>\n" +
                                "ただし <r=ある>歩</r>いている<r=さいちゅう>最中</r>に\n" +
                                "<r=きゅう>急</r>に<r=た>立</r>ち<r=ど>止</r>まったり じゃまになる<r=ばしょ>場所</r>に\n" +
                                "<r=た>立</r>ちふさがったりするのは\n" +
                                "<r=まわ>周</r>りの<r=ひと>人</r>が<r=こま>困</r>るから <r=ちゅうい>注意</r>してね。"
                            }
                        ),
                        new QuestionData(
                            "＜〇✖クイズ＞\n" +
                            "<r=ともだち>友達</r>と<r=エスエヌエス>ＳＮＳ</r>でやり<r=と>取</r>りをするときは\n" +
                            "<r=ともだち>友達</r>といっしょに <r=つか>使</r>う<r=じかん>時間</r>などの\n" +
                            "ルールを<r=き>決</r>めると<r=よ>良</r>い。",
                            new List<string> { "<size=92>〇</size>", "<size=128>✖</size>" },
                            new List<string> {
                                "おうちの<r=ひと>人</r>との<r=じかん>時間</r>や <r=じぶん>自分</r>の<r=けんこう>健康</r>を<r=たいせつ>大切</r>に\n" +
                                "するためにも <color=red>みんなでルールを<r=まも>守</r>って\n" +
                                "<r=つか>使</r>うことが<r=たいせつ>大切</r></color>だよ！\n" +
                                "ルールを<r=まも>守</r>って<r=きも>気持</r>ちよく<r=す>過</r>ごそう！"
                            }
                        ),
                        new QuestionData(
                            "＜〇✖クイズ＞\n" +
                            "ヘッドホンを<r=つか>使</r>っていれば\n" +
                            "<r=でんしゃ>電車</r>の<r=なか>中</r>では どんな<r=おんりょう>音量</r>で\n" +
                            "<r=おんがく>音楽</r>をきいても<r=かま>構</r>いません。",
                            new List<string> { "<size=128>✖</size>", "<size=92>〇</size>" },
                            new List<string> {
                                "<r=おんりょう>音量</r>を<r=あ>上</r>げすぎると ヘッドホンの<r=おと>音</r>が\n" +
                                "<r=まわ>周</r>りの<r=ひと>人</r>にも きこえるから <r=めいわく>迷惑</r>になるよ。\n" +
                                "そればかりか <r=そと>外</r>の<r=おと>音</r>がきこえない<r=じょうたい>状態</r>に\n" +
                                "なるので <color=red><r=み>身</r>の<r=きけん>危険</r>に<r=き>気</r>づきにくいんだ。</color>\n" +
                                "くれぐれも<r=てきせつ>適切</r>な<r=おんりょう>音量</r>を<r=こころ>心</r>がけてね。"
                            }
                        )
                    };
                    // The break is required because C# does not allow a non-empty case to fall
                    // through into the next one. The method only returns after the switch.
                    break;

                case StageIdManager.StageIdEnum.Stage_2_4:
                    // The first-choice rule holds here too, including the two questions that ask
                    // for the incorrect statement: there the incorrect statement, being the
                    // answer, is listed first. Some choice strings are joined with plus across
                    // lines, so a single choice can contain an embedded line break. The commas
                    // between list items, not the plus signs, decide how many choices an entry
                    // has.
                    questionList = new List<QuestionData> {
                        new QuestionData(
                            "パソコンやスマートフォンで\n" +
                            "インターネットを<r=ただ>正</r>しく\n" +
                            "<r=りかつよう>利活用</r>するための<r=ちしき>知識</r>や<r=たにん>他人</r>を\n" +
                            "<r=ふかい>不快</r>にさせないためのマナーのことを\n" +
                            "<r=なん>何</r>といいますか？",
                            new List<string> { "<r=じょうほう>情報</r>モラル", "<r=じょうほう>情報</r>ネットワーク", "<r=じょうほう>情報</r>セキュリティ" },
                            new List<string> {
                                "<color=red><r=じょうほう>情報</r>モラル</color>が<r=せいかい>正解</r>だね。\n" +
                                "インターネットを<r=とお>通</r>して<r=じょうほう>情報</r>をやりとり\n" +
                                "するときは <r=きけん>危険</r>をさける<r=ちしき>知識</r>や<r=ひと>人</r>を<r=ふかい>不快</r>に\n" +
                                "させないきちんとした<r=たいど>態度</r>が<r=ひつよう>必要</r>だよ。"
                            }
                        ),
                        new QuestionData(
                            "インターネット<r=じょう>上</r>の<r=じょうほう>情報</r>として\n" +
                            "まちがっているものを<r=えら>選</r>びましょう。",
                            new List<string> { "すべて<r=ただ>正</r>しい\n<r=じょうほう>情報</r>である","<r=なか>中</r>にはまちがった\n<r=じょうほう>情報</r>もある", "<r=じつ>実</r>は<r=はんざい>犯罪</r>に<r=つか>使</r>われる\nこともある" },
                            new List<string> {
                                "インターネットは<r=べんり>便利</r>だけど <r=なか>中</r>には\n" +
                                "<color=red>まちがった<r=じょうほう>情報</r>や <r=はんざい>犯罪</r>に<r=ま>巻</r>きこむための\n" +
                                "<r=あくい>悪意</r>を<r=も>持</r>った<r=じょうほう>情報</r></color>もあるよ。だから <r=じょうほう>情報</r>を\n" +
                                "<r=みきわ>見極</r>めることが <r=たいせつ>大切</r>なんだ。"
                            }
                        ),
                        new QuestionData(
                            "インターネットを<r=つか>使</r>う<r=ひと>人</r>の<r=なか>中</r>には\n" +
                            "ウソやでたらめな<r=じょうほう>情報</r>を<r=なが>流</r>して\n" +
                            "<r=しゃかい>社会</r>を<r=こんらん>混乱</r>させる<r=ひと>人</r>がいます。\n" +
                            "ウソの<r=じょうほう>情報</r>を\n" +
                            "<r=なに>何</r>ニュースといいますか？",
                            new List<string> { "フェイクニュース", "シェイプニュース", "シェイクニュース" },
                            new List<string> {
                                "ウソの<r=じょうほう>情報</r>は <color=red>フェイクニュース</color>というよ。\n" +
                                "<r=とき>時</r>には <r=エスエヌエス>ＳＮＳ</r><r=じょう>上</r>で たくさんの<r=ひと>人</r>が\n" +
                                "だまされて <r=じょうほう>情報</r>を<r=かくさん>拡散</r>してしまい\n" +
                                "<r=しゃかいもんだい>社会問題</r>に<r=はってん>発展</r>することもあるよ。"
                            }
                        ),
                        new QuestionData(
                            "<r=エスエヌエス>ＳＮＳ</r>を<r=み>見</r>ていると こんな<r=か>書</r>きこみが。\n" +
                            "「<r=エスエヌエス>ＳＮＳ</r>のフォロワーが100<r=にん>人</r>を\n" +
                            "こえると、<r=ひとつき>一月</r>で100<r=まん>万</r><r=えん>円</r><r=た>貯</r>まります。\n" +
                            "コツを<r=し>知</r>りたい<r=かた>方</r>は<r=いま>今</r>すぐ<r=にゅうかい>入会</r>！」\n" +
                            "あなたはどうしますか？",
                            new List<string> { "あやしいので<r=むし>無視</r>する", "あやしいと<r=おも>思</r>ったが\n<r=にゅうかい>入会</r>する", "お<r=かね>金</r>が<r=ほ>欲</r>しいので\n<r=にゅうかい>入会</r>する" },
                            new List<string> {
                                "うまい<r=はなし>話</r>には<r=うら>裏</r>があるよ。ネット<r=じょう>上</r>には\n" +
                                "<r=きみたち>君達</r>から <r=じょうほう>情報</r>をだまし<r=と>取</r>ろうとする\n" +
                                "<r=わる>悪</r>い<r=ひと>人</r>がいるんだ。\n" +
                                "むやみにネットの<r=じょうほう>情報</r>を<r=しんよう>信用</r>せず\n" +
                                "<color=red>あやしいと<r=かん>感</r>じたら<r=むし>無視</r>してね。</color>"
                                }
                        ),
                        new QuestionData(
                            "<r=たにん>他人</r>のふりをして\n" +
                            "インターネット<r=じょう>上</r>で\n" +
                            "<r=あくじ>悪事</r>を<r=はたら>働</r>くことを\n" +
                            "<r=なん>何</r>といいますか？",
                            new List<string> { "なりすまし", "ごまかし", "いなりずし" },
                            new List<string> {
                                "<color=red>なりすまし</color>というよ。ネット<r=じょう>上</r>では\n" +
                                "<r=ほんみょう>本名</r>や<r=せいべつ>性別</r>を ごまかすことができるんだ。\n" +
                                "<r=き>聞</r>かれても <r=じぶん>自分</r>や<r=ともだち>友達</r>の<r=じょうほう>情報</r>は<r=おし>教</r>えないで！\n" +
                                "<r=ちょくせつ>直接</r><r=あ>会</r>う<r=やくそく>約束</r>をするのもダメだよ。"
                            }
                        ),
                        new QuestionData(
                            "<r=こじんじょうほう>個人情報</r>を<r=りゅうしゅつ>流出</r>させてはいけない\n" +
                            "<r=りゆう>理由</r>は<r=なん>何</r>でしょう。",
                            new List<string> { "<r=はんざい>犯罪</r>に<r=ま>巻</r>きこまれる\nかもしれないから", "<r=こじん>個人</r>が<r=とくてい>特定</r>されても\n<r=もんだい>問題</r>ないから", "<r=なかよ>仲良</r>くなるために\n<r=ひつよう>必要</r>だから" },
                            new List<string> {
                                "<r=こじん>個人</r>が<r=とくてい>特定</r>されると <color=red>ストーカーや<r=ゆうかい>誘拐</r>など\n" +
                                "の<r=はんざい>犯罪</r>に<r=ま>巻</r>きこまれるかもしれない</color>んだ。\n" +
                                "むやみに<r=こじんじょうほう>個人情報</r>を<r=か>書</r>きこんだり <r=おし>教</r>えたり\n" +
                                "しないでね。"
                                }
                        ),
                        new QuestionData(
                            "<r=エスエヌエス>ＳＮＳ</r>に<r=とうこう>投稿</r>しても <r=こじん>個人</r>が<r=とくてい>特定</r>\n" +
                            "されにくい<r=じょうほう>情報</r>を <r=えら>選</r>びましょう。",
                            new List<string> { "ペットの<r=にくきゅう>肉球</r>をアップで\n<r=と>撮</r>った<r=しゃしん>写真</r>", "<r=ともだち>友達</r>と<r=せいふくすがた>制服姿</r>で\n<r=と>撮</r>った<r=しゃしん>写真</r>", "<r=いえ>家</r>の<r=まど>窓</r>から<r=み>見</r>た<r=けしき>景色</r>を\n<r=と>撮</r>った<r=しゃしん>写真</r>" },
                            new List<string> {
                                "<r=せいふく>制服</r>からは<r=がっこう>学校</r>が<r=とくてい>特定</r>できるよ。<r=まど>窓</r>の<r=そと>外</r>の \n<r=けしき>景色</r>から <r=いえ>家</r>が<r=とくてい>特定</r>されることもあるんだ。\n" +
                                "<r=エスエヌエス>ＳＮＳ</r>に<r=とうこう>投稿</r>する<r=まえ>前</r>に <color=red><r=こじん>個人</r><r=じょうほう>情報</r>に<r=かか>関</r>わる\n" +
                                "<r=じょうほう>情報</r>がないか <r=じゅうぶん>十分</r>に<r=かくにん>確認</r>してね。</color>"
                                }
                        ),
                        new QuestionData(
                            "インターネット<r=じょう>上</r>で<r=し>知</r>り<r=あ>合</r>った<r=ひと>人</r>と\n" +
                            "<r=かか>関</r>わるときに <r=き>気</r>をつけないと\n" +
                            "いけないことは<r=なん>何</r>でしょう。\n" +
                            "まちがいを<r=えら>選</r>びましょう。",
                            new List<string> { "<r=き>聞</r>かれた<r=しつもん>質問</r>には\nなんでも<r=こた>答</r>える", "ネットで<r=し>知</r>り<r=あ>合</r>った<r=ひと>人</r>\nとは<r=あ>会</r>わない", "<r=こじんじょうほう>個人情報</r>は\n<r=おし>教</r>えないこと" },
                            new List<string> {
                                "ネット<r=じょう>上</r>で <r=であ>出会</r>った<r=ひと>人</r>に <r=じぶん>自分</r>の<r=かおじゃしん>顔写真</r>を\n" +
                                "<r=み>見</r>せたり <r=ほんみょう>本名</r>や<r=ねんれい>年齢</r>などの<color=red><r=こじんじょうほう>個人情報</r>を\n" +
                                "<r=おし>教</r>えたりするのは<r=きけん>危険</r></color>だよ。\n" +
                                "もしかすると <r=きみ>君</r>からの<r=じょうほう>情報</r>を<r=あくよう>悪用</r>して\n" +
                                "つきまとったり いやがらせしてきたり",
                                "するかもしれないんだ。\n" +
                                "もし<r=あ>会</r>いたいと<r=い>言</r>われても <color=red><r=かなら>必</r>ずおうちの<r=ひと>人</r>に\n" +
                                "<r=そうだん>相談</r>して<r=あ>会</r>わないようにしよう。</color>"
                                }
                        ),
                        new QuestionData(
                            "<r=エスエヌエス>ＳＮＳ</r><r=じょう>上</r>で<r=たにん>他人</r>のことを<r=わる>悪</r>く<r=い>言</r>ったり\n" +
                            "<r=じじつ>事実</r>でない<r=じょうほう>情報</r>を\n" +
                            "<r=か>書</r>きこんだりすることは\n" +
                            "なぜいけないのでしょうか？",
                            new List<string> { "<r=げんじつ>現実</r>と<r=おな>同</r>じように\n<r=あいて>相手</r>を<r=きず>傷</r>つけるから", "<r=げんじつ>現実</r>とは<r=かんけい>関係</r>ないから", "<r=じぶん>自分</r>が<r=か>書</r>いたことが\nばれないから" },
                            new List<string> {
                                "<color=red><r=げんじつ>現実</r>と<r=どうよう>同様</r>に <r=あいて>相手</r>を<r=きず>傷</r>つけたり だましたり\n" +
                                "してはいけない</color>よ。たとえいたずらでも\n" +
                                "<r=きょうはくざい>脅迫罪</r>や <r=めいよきそんざい>名誉棄損罪</r>、<r=ぶじょくざい>侮辱罪</r>といった\n" +
                                "<r=つみ>罪</r>に<r=と>問</r>われることもあるんだ。"
                                }
                        ),
                        new QuestionData(
                            "<r=エスエヌエス>ＳＮＳ</r>などの<r=もじ>文字</r>を<r=つか>使</r>ったやりとりで\n" +
                            "<r=き>気</r>をつけないといけないことは\n" +
                            "<r=なん>何</r>でしょう。\n" +
                            "<r=ただ>正</r>しいものを<r=えら>選</r>びましょう。",
                            new List<string> { "<r=よ>読</r>んだ<r=あいて>相手</r>の<r=きも>気持</r>ちを\n" +
                            "<r=かんが>考</r>えること", "<r=かお>顔</r>が<r=み>見</r>えないから<r=なに>何</r>を\n" +
                            "<r=い>言</r>っても<r=よ>良</r>いこと", "<r=もじ>文字</r>だけでもふだん\n" +
                            "<r=どお>通</r>り<r=かいわ>会話</r>できること" },
                            new List<string> {
                                "<r=ぶんしょう>文章</r>では <r=かんじょう>感情</r>を<r=つた>伝</r>えにくいんだ。\n" +
                                "メッセージを<r=う>受</r>け<r=と>取</r>った<r=あいて>相手</r>が どう<r=おも>思</r>うか\n" +
                                "よくよく<r=そうぞうりょく>想像力</r>を<r=はたら>働</r>かせて\n" +
                                "<color=red><r=おも>思</r>いやりのある<r=かいわ>会話</r></color>をしようね。"
                                }
                        ),
                        new QuestionData(
                            "インターネット<r=じょう>上</r>の<r=けいじばん>掲示板</r>に\n" +
                            "<r=か>書</r>きこんでも<r=よ>良</r>い<r=じょうほう>情報</r>は\n" +
                            "<r=なん>何</r>でしょうか。",
                            new List<string> { "<r=たにん>他人</r>を<r=きず>傷</r>つけない\n<r=か>書</r>きこみ", "<r=あいて>相手</r>を<r=きょうはく>脅迫</r>する\n<r=か>書</r>きこみ", "<r=あいて>相手</r>を<r=ぶじょく>侮辱</r>する\n<r=か>書</r>きこみ" },
                            new List<string> {
                                "<color=red><r=たにん>他人</r>を<r=こま>困</r>らせたり <r=きず>傷</r>つけたりする\n<r=か>書</r>きこみを するべきではない</color>よね。\n" +
                                "<r=み>見</r>た<r=ひと>人</r>はどう<r=おも>思</r>うか <r=そうぞうりょく>想像力</r>を<r=はたら>働</r>かせて\n" +
                                "よく<r=かんが>考</r>えてから <r=とうこう>投稿</r>しよう。"
                                }
                        ),
                        new QuestionData(
                            "だれもが <r=たにん>他人</r>に<r=し>知</r>られたくないような\n" +
                            "<r=じょうほう>情報</r>を<r=かって>勝手</r>に<r=エスエヌエス>ＳＮＳ</r>に<r=とうこう>投稿</r>されたり\n" +
                            "<r=さぐ>探</r>られたりしない<r=けんり>権利</r>で\n" +
                            "<r=まも>守</r>られています。\n" +
                            "この<r=けんり>権利</r>を<r=なん>何</r>といいますか？",
                            new List<string> { "プライバシーの<r=けんり>権利</r>", "プライベートの<r=けんり>権利</r>", "プリンセスの<r=けんり>権利</r>" },
                            new List<string> {
                                "<color=red>プライバシーの<r=けんり>権利</r></color>と<r=い>言</r>うんだよ。\n" +
                                "インターネットには <r=ふとくてい>不特定</r><r=たすう>多数</r>の<r=ひと>人</r>が<r=さんか>参加</r>\n" +
                                "しているから <r=こじん>個人</r>に<r=かん>関</r>する<r=じょうほう>情報</r>は とくに\n" +
                                "<r=よ>読</r>み<r=と>取</r>られないように <r=ちゅうい>注意</r>してね。"
                                }
                        ),
                        new QuestionData(
                            "<r=し>知</r>らない<r=ひと>人</r>にカメラを<r=む>向</r>けて <r=かって>勝手</r>に\n" +
                            "<r=うつ>写</r>してはいけません。\n" +
                            "なぜでしょうか？",
                            new List<string> { "<r=しょうぞうけん>肖像権</r>の<r=しんがい>侵害</r>に\nなるから", "<r=ちょさくけん>著作権</r>の<r=しんがい>侵害</r>に\nなるから", "みんなが<r=おもしろ>面白</r>いと\n<r=おも>思</r>ってくれるから" },
                            new List<string> {
                                "<r=かって>勝手</r>に<r=しゃしん>写真</r>を<r=と>撮</r>られたり <r=こうかい>公開</r>されたり\n" +
                                "しない<r=けんり>権利</r>を<color=red><r=しょうぞうけん>肖像権</r></color>って<r=い>言</r>うんだ。\n" +
                                "だれもがこの<r=けんり>権利</r>で<r=まも>守</r>られているので\n" +
                                "<r=きょか>許可</r>なくカメラを<r=む>向</r>けては いけないよ。"
                                }
                        ),
                        new QuestionData(
                            "<r=がっこう>学校</r>に<r=い>行</r>くとちゅうで\n" +
                            "きれいなお<r=ねえ>姉</r>さんや\n" +
                            "かっこいいお<r=にい>兄</r>さんを<r=み>見</r>かけても\n" +
                            "<r=かって>勝手</r>に<r=しゃしん>写真</r>を<r=と>撮</r>ってはいけません。\n" +
                            "なぜでしょうか？",
                            new List<string> { "<r=かって>勝手</r>に<r=さつえい>撮影</r>されない\n<r=けんり>権利</r>があるから", "カメラのシャッター<r=おん>音</r>\nがうるさいから", "<r=こうきゅう>高級</r>なカメラでは\nないから" },
                            new List<string> {
                                "<r=ひと>人</r>はだれでも <r=かって>勝手</r>に<r=しゃしん>写真</r>を<r=と>撮</r>られたり\n" +
                                " <r=こうかい>公開</r>されたりしない<r=けんり>権利</r>を<r=も>持</r>っているよ。\n" +
                                "<color=red><r=うつ>写</r>すときは<r=ほんにん> 本人</r>にきちんと<r=きょか>許可</r>を<r=え>得</r>てね。</color>"
                                }
                        ),
                        new QuestionData(
                            "<r=しょうせつ>小説</r>や<r=かいが>絵画</r>、<r=おんがく>音楽</r>、<r=えいが>映画</r>などは\n" +
                            "<r=なん>何</r>という<r=けんり>権利</r>で<r=まも>守</r>られていますか？",
                            new List<string> { "<r=ちょさくけん>著作権</r>", "<r=しょうぞうけん>肖像権</r>", "<r=めいよ>名誉</r><r=きそん>棄損</r>" },
                            new List<string> {
                                "<color=red><r=ちょさくけん>著作権</r></color>という<r=けんり>権利</r>で <r=まも>守</r>られているよ。\n" +
                                "<r=さくひん>作品</r>の<r=せいさくしゃ>制作者</r>が<r=も>持</r>っているんだ。\n" +
                                "だから <r=かって>勝手</r>に<r=たにん>他人</r>の<r=さくひん>作品</r>を コピーしては\n" +
                                "いけないよ。"
                                }
                        ),
                        new QuestionData(
                            "<r=ちょさくぶつ>著作物</r>をコピーしても<r=よ>良</r>い<r=はんい>範囲</r>は\n" +
                            "<r=つぎ>次</r>のうちどれですか？",
                            new List<string> { "<r=してき>私的</r>な<r=りよう>利用</r>", "あたかも<r=じぶん>自分</r>が<r=さくせい>作成</r>した\nかのような<r=りよう>利用</r>", "お<r=かね>金</r>もうけのため\nの<r=りよう>利用</r>" },
                            new List<string> {
                                "<r=こじん>個人</r>や<r=かぞく>家族</r>などが<color=red><r=してき>私的</r>に<r=りよう>利用</r>するので\n" +
                                "あれば <r=ちょさくぶつ>著作物</r>をコピーできる</color>よ。\n" +
                                "ただし<r=してき>私的</r>な<r=りよう>利用</r>だとしてもコピーが\n" +
                                "<r=きんし>禁止</r>されているものがあるんだ。\n" +
                                "<r=たと>例</r>えばコピーガードがついている<r=シーディー>ＣＤ</r>などを",
                                "<r=むり>無理</r>やりコピーするのは <r=きんし>禁止</r>されているよ。\n" +
                                "またコピーしたものでお<r=かね>金</r>もうけをしたり\n" +
                                "<r=かって>勝手</r>にインターネットにアップロードすることは<r=いほう>違法</r>な<r=おこな>行</r>いだよ。"
                                }
                        ),
                        new QuestionData(
                            "インターネットで<r=み>見</r>つけた\n" +
                            "フリー<r=そざい>素材</r>のイラストや\n" +
                            "<r=おんがく>音楽</r>を<r=しよう>使用</r>するときに\n" +
                            "<r=き>気</r>をつけることは<r=なん>何</r>ですか？",
                            new List<string> { "ルールを<r=まも>守</r>ること", "<r=じぶん>自分</r>の<r=もの>物</r>のように\n" +
                            "<r=じゆう>自由</r>に<r=つか>使</r>うこと", "おうちの<r=ひと>人</r>にないしょ\n" +
                            "にすること" },
                            new List<string> {
                                "<r=ちょさくけんしゃ>著作権者</r>は <r=つか>使</r>い<r=かた>方</r>のルールを<r=き>決</r>めることが\n" +
                                "できるよ。<r=りよう>利用</r><r=きやく>規約</r>として<r=か>書</r>かれている\n" +
                                "ことが<r=おお>多</r>いので おうちの<r=ひと>人</r>や<r=せんせい>先生</r>とよく\n" +
                                "<r=よ>読</r>んで <color=red>ルールを<r=まも>守</r>りながら<r=つか>使</r>って</color>ね。"
                                }
                        ),
                        new QuestionData(
                            "<r=いほう>違法</r>に<r=はいしん>配信</r>されている<r=どうが>動画</r>や\n" +
                            "<r=まんが>漫画</r>だと<r=し>知</r>りながら\n" +
                            "<r=じぶん>自分</r>のスマートフォンなどに\n" +
                            "<r=ほぞん>保存</r>することを<r=なん>何</r>といいますか？",
                            new List<string> { "<r=いほう>違法</r>ダウンロード", "<r=いほう>違法</r>アップロード", "<r=いほう>違法</r>サイト" },
                            new List<string> { "<r=いほう>違法</r>だと<r=し>知</r>っていながら ダウンロードする\n" +
                            "ことを <color=red><r=いほう>違法</r>ダウンロード</color>というよ。 \n" +
                            "<r=ほうりつ>法律</r>で<r=きんし>禁止</r>されているんだ。"
                                }
                        ),
                        new QuestionData(
                            "<r=まんが>漫画</r>や<r=おんがく>音楽</r>などを\n" +
                            "<r=かって>勝手</r>にアップロードすることは\n" +
                            "どうしてやってはいけないので\n" +
                            "しょうか。\n" +
                            "まちがっているものを<r=えら>選</r>びましょう。",
                            new List<string> { "<r=じぶんかって>自分勝手</r>に<r=たの>楽</r>しむ\n<r=けんり>権利</r>があるから",
                            "<r=せいさくしゃ>製作者</r>の<r=しゅうにゅう>収入</r>が\nなくなってしまうから",
                            "<r=ほうりつ>法律</r>で<r=きんし>禁止</r>されて\nいるから" },
                            new List<string> { "みんなが<r=むりょう>無料</r>で<r=たの>楽</r>しむと\n" +
                            "その<r=ぶん>分</r> <color=red><r=せいさくしゃ>制作者</r>の<r=しゅうにゅう>収入</r>がなくなるよ。\n" +
                            "だから、<r=かって>勝手</r>にアップロードするのは\n" +
                            "<r=ほうりつ>法律</r>で<r=きんし>禁止</r>されてる</color>んだ。\n" +
                            "きちんとお<r=かね>金</r>を<r=つか>使</r>って <r=さくひん>作品</r>を<r=たの>楽</r>しもうね。"
                                }
                        ),
                        new QuestionData(
                            "<r=いほう>違法</r>にアニメや<r=まんが>漫画</r>などの<r=さくひん>作品</r>を\n" +
                            "<r=こうかい>公開</r>するサイトのことを\n" +
                            "<r=なん>何</r>といいますか？",
                            new List<string> { "<r=かいぞくばん>海賊版</r>サイト", "<r=とうぞくだん>盗賊団</r>サイト", "<r=さんぞくばん>山賊版</r>サイト" },
                            new List<string> { "<color=red><r=かいぞくばん>海賊版</r>サイト</color>が<r=せいかい>正解</r>だよ。サイト<r=うんえいしゃ>運営者</r>は\n" +
                            "<r=こうこく>広告</r>を<r=み>見</r>せることでお<r=かね>金</r>をもうけているから\n" +
                            "<r=おお>多</r>くの<r=ひと>人</r>に<r=こうこく>広告</r>を<r=み>見</r>てもらうために <r=にんき>人気</r>の\n" +
                            "アニメや<r=まんが>漫画</r>を<r=いほう>違法</r>に<r=こうかい>公開</r>しているんだ。"
                                }
                        )
                    };
                    // Ends the Stage_2_4 case; the following case builds its own list from
                    // scratch.
                    break;

                // Stage_3_4 bank: 20 entries with four choices each, about security terms such as
                // login attacks, malware, phishing, updates and vulnerabilities. This is also the
                // stage Start selects when no stage is set.
                case StageIdManager.StageIdEnum.Stage_3_4:
                    questionList = new List<QuestionData> {
                        new QuestionData(
                            "インターネットを<r=あんぜん>安全</r>に\n" +
                            "<r=かつよう>活用</r>するために\n" +
                            "コンピュータウイルスや\n" +
                            "<r=こじんじょうほう>個人情報</r>の<r=りゅうしゅつ>流出</r>に\n" +
                            "<r=たいさく>対策</r>をとることを <r=なん>何</r>といいますか？",
                            new List<string> { "<r=じょうほう>情報</r>セキュリティ", "<r=じょうほう>情報</r>モラル", "ネット<r=はんざい>犯罪</r>", "<r=じょうほう>情報</r><r=つうしん>通信</r><r=ぎじゅつ>技術</r>" },
                            new List<string> { "<color=red><r=じょうほう>情報</r>セキュリティ</color>が<r=せいかい>正解</r>だよ。\n" +
                            "<r=たいさく>対策</r>をしないと <r=こじん>個人</r><r=じょうほう>情報</r>が<r=ぬす>盗</r>まれたり\n" +
                            "<r=じぶん>自分</r>のパソコンが<r=はんざい>犯罪</r>に<r=りよう>利用</r>されたりするんだ。\n" +
                            "そういった<r=きけん>危険</r>に<r=そな>備</r>えることが <r=ひつよう>必要</r>なんだ！"
                                }
                        ),
                        new QuestionData(
                            "インターネットを<r=つか>使</r>った<r=はんざい>犯罪</r>を、\n" +
                            "<r=なにはんざい>何犯罪</r>といいますか？",
                            new List<string> { "ネット<r=はんざい>犯罪</r>", "ヨット<r=はんざい>犯罪</r>", "グッド<r=はんざい>犯罪</r>", "バット<r=はんざい>犯罪</r>" },
                            new List<string> { "<color=red>ネット<r=はんざい>犯罪</r></color>が<r=せいかい>正解</r>だよ。\n" +
                            "ネット<r=はんざい>犯罪</r>に<r=ま>巻</r>きこまれないためには\n" +
                            "<r=あいて>相手</r>の<r=てぐち>手口</r>を<r=し>知</r>り <r=たいさく>対策</r>をとることが\n" +
                            "<r=たいせつ>大切</r>なんだ。"
                                }
                        ),
                        new QuestionData(
                            "<r=あんしん>安心</r>して<r=あんぜん>安全</r>にインターネットを\n" +
                            "<r=たの>楽</r>しめるよう <r=じぜん>事前</r>に <r=ゆうがい>有害</r>サイトへの\n" +
                            "アクセスを<r=せいげん>制限</r>するサービスを\n" +
                            "<r=なん>何</r>といいますか？",
                            new List<string> { "フィルタリングサービス", "<r=たくはい>宅配</r>サービス", "サービスエース", "セルフサービス" },
                            new List<string> {
                                "<r=じけん>事件</r>や<r=じこ>事故</r>に<r=ま>巻</r>きこまれないよう\n" +
                                "<r=じぜん>事前</r>に<r=たいさく>対策</r>を<r=た>立</r>てておくことは<r=じゅうよう>重要</r>だね。\n" +
                                "<r=かぞく>家族</r>とよく<r=はな>話</r>し<r=あ>合</r>って\n" +
                                "<r=じぶん>自分</r>に<r=あ>合</r>った<color=red>フィルタリングサービス</color>を\n" +
                                "<r=せってい>設定</r>してもらうと<r=よ>良</r>いよ。"
                                }
                        ),
                        new QuestionData(
                            "<r=ほんらい>本来</r>は<r=つか>使</r>うことができない<r=ひと>人</r>が\n" +
                            "<r=ふせい>不正</r>に <r=アイディー>ＩＤ</r>やパスワードを<r=にゅうしゅ>入手</r>して\n" +
                            "ログインすることを\n" +
                            "<r=なん>何</r>といいますか？",
                            new List<string> { "<r=ふせい>不正</r>ログイン", "<r=ふせい>不正</r>コピー", "<r=ふせい>不正</r>データ", "<r=ふせい>不正</r><r=とりひき>取引</r>" },
                            new List<string> { "<color=red><r=ふせい>不正</r>ログイン</color>が<r=せいかい>正解</r>だよ。\n" +
                            "<r=ふせい>不正</r>ログインされないように パスワードを\n" +
                            "<r=ふくざつ>複雑</r>にしたり <r=ひと>人</r>に<r=おし>教</r>えたりしない\n" +
                            "ことが<r=たいせつ>大切</r>だよ！"
                                }
                        ),
                        new QuestionData(
                            "<r=たにん>他人</r>が<r=にゅうりょく>入力</r>しているようすを\n" +
                            "<r=せなか>背中</r>ごしに<r=み>見</r>て <r=アイディー>ＩＤ</r>やパスワードを\n" +
                            "<r=ふせい>不正</r>に<r=し>知</r>ろうとする\n" +
                            "<r=こうどう>行動</r>を<r=なん>何</r>といいますか？",
                            new List<string> { "ショルダーハッキング", "ピッキング", "サイクリング", "パケット\nフィルタリング" },
                            new List<string> { "<color=red>ショルダーハッキング</color>が<r=せいかい>正解</r>だよ。<r=じぶん>自分</r>が\n" +
                            "されないように<r=ちゅうい>注意</r>することはもちろん\n" +
                            "<r=たにん>他人</r>がパスワードを<r=にゅうりょく>入力</r>しているときに\n" +
                            "<r=み>見</r>ないようにすることもマナーなんだ。"
                                }
                        ),
                        new QuestionData(
                            "<r=はんざい>犯罪</r>のために <r=ウェブ>Ｗｅｂ</r>サイトを\n" +
                            "<r=かい>改</r>ざんしたり<r=たにん>他人</r>の<r=じょうほう>情報</r>を\n" +
                            "<r=ぬす>盗</r>み<r=だ>出</r>したりする<r=ひと>人</r>を\n" +
                            "<r=なん>何</r>といいますか？",
                            new List<string> { "クラッカー", "ロッカー", "パトカー", "ジョーカー" },
                            new List<string> { "<color=red>クラッカー</color>が<r=せいかい>正解</r>だよ。\n" +
                            "みんなは コンピュータの<r=ちしき>知識</r>を\n" +
                            "<r=よ>良</r>いことに<r=やくだ>役立</r>ててね。"
                                }
                        ),
                        new QuestionData(
                            "<r=す>捨</r>てられたゴミから\n" +
                            "<r=アイディー>ＩＤ</r>やパスワードを\n" +
                            "<r=ふせい>不正</r>に<r=し>知</r>ろうとする<r=こうどう>行動</r>を\n" +
                            "<r=なん>何</r>といいますか？",
                            new List<string> { "トラッシング", "トラック", "トライアスロン", "トリック" },
                            new List<string> { "<color=red>トラッシング</color>が<r=せいかい>正解</r>だよ。\n" +
                            "もし<r=アイディー>ＩＤ</r>やパスワードをメモしても \n" +
                            "そのままゴミ<r=ばこ>箱</r>に<r=す>捨</r>てるのはやめよう。"
                                }
                        ),
                        new QuestionData(
                            "ありとあらゆる<r=もじ>文字</r>の<r=く>組</r>み<r=あ>合</r>わせで\n" +
                            "<r=ふせい>不正</r>ログインを<r=ため>試</r>す<r=てぐち>手口</r>を \n" +
                            "<r=なん>何</r>といいますか？",
                            new List<string> { "<r=そうあ>総当</r>たりこうげき", "<r=ひっさつ>必殺</r>こうげき", "がむしゃらこうげき", "<r=おおあ>大当</r>たりこうげき" },
                            new List<string> {
                                "<color=red><r=そうあ>総当</r>たりこうげき</color>が<r=せいかい>正解</r>だよ。\n" +
                                "ログイン<r=しっぱい>失敗</r><r=かいすう>回数</r>を<r=せいげん>制限</r>する<r=しく>仕組</r>みは\n" +
                                "このような<r=ふせい>不正</r>ログインから\n" +
                                "<r=きみたち>君達</r>のアカウントを<r=まも>守</r>るためにあるんだ。\n" +
                                "<r=たんじゅん>単純</r>で <r=みじか>短</r>すぎるパスワードは<r=きけん>危険</r>だよ。",
                                "<r=すうじ>数字</r>や アルファベット <r=きごう>記号</r>など\n" +
                                "いろいろな <r=しゅるい>種類</r>の<r=もじ>文字</r>を<r=く>組</r>み<r=あ>合</r>わせて \n" +
                                "<r=なが>長</r>いパスワードにすることで\n" +
                                "セキュリティを<r=たか>高</r>めることができるよ。"
                                }
                        ),
                        new QuestionData(
                            "<r=みぢか>身近</r>な<r=たんご>単語</r>や<r=ひと>人</r>の<r=なまえ>名前</r>をリストにして\n" +
                            "<r=じゅんばん>順番</r>にログインを<r=ため>試</r>す\n" +
                            "<r=ふせい>不正</r>ログインの\n" +
                            "<r=てぐち>手口</r>を<r=なん>何</r>といいますか？",
                            new List<string> { "<r=じしょ>辞書</r>こうげき", "<r=まほう>魔法</r>こうげき", "<r=まんが>漫画</r>こうげき", "<r=えほん>絵本</r>こうげき" },
                            new List<string> { "<color=red><r=じしょ>辞書</r>こうげき</color>が<r=せいかい>正解</r>だよ。\n" +
                            "<r=こうりつ>効率</r>よく<r=ふせい>不正</r>ログインを<r=ため>試</r>す<r=てぐち>手口</r>で\n" +
                            "だれでも<r=し>知</r>っている<r=たんご>単語</r>を パスワードに\n" +
                            "<r=せってい>設定</r>している<r=ひと>人</r>を ねらっているんだ。"
                                }
                        ),
                        new QuestionData(
                            "<r=あくい>悪意</r>のある<r=ひと>人</r>から<r=こじんじょうほう>個人情報</r>を<r=まも>守</r>る\n" +
                            "ためには きちんと○○を<r=せってい>設定</r>して\n" +
                            "<r=まも>守</r>ることが<r=たいせつ>大切</r>です。\n" +
                            "○○に<r=はい>入</r>る<r=ことば>言葉</r>を <r=えら>選</r>びましょう。",
                            new List<string> { "パスワード", "パワーワード", "クロスワード", "キャッチワード" },
                            new List<string> { "<color=red>パスワード</color>が<r=せいかい>正解</r>だよ。\n" +
                            "<r=エスエヌエス>ＳＮＳ</r>にパスワードを<r=か>書</r>きこんだり \n" +
                            "パスワードを<r=しる>記</r>した<r=かみ>紙</r>を<r=め>目</r>につく<r=ばしょ>場所</r>に\n" +
                            "<r=ほうち>放置</r>したりしないでね。\n" +
                            "<r=おな>同</r>じパスワードを<r=つか>使</r>いまわすのもやめようね。"
                                }
                        ),
                        new QuestionData(
                            "パソコンやスマートフォンに\n" +
                            "<r=し>知</r>らず<r=し>知</r>らずのうちに<r=はい>入</r>りこみ\n" +
                            "<r=こじん>個人</r><r=じょうほう>情報</r>を<r=ひ>引</r>き<r=だ>出</r>したり\n" +
                            "いたずらしたりするものを\n" +
                            "<r=なん>何</r>といいますか？",
                            new List<string> { "コンピュータウイルス", "コンピュータ<r=びょういん>病院</r>", "コンピュータワクチン", "コンピュータドラッグ" },
                            new List<string> { "<color=red>コンピュータウイルス</color>が<r=せいかい>正解</r>だよ。\n" +
                            "メールの<r=てんぷ>添付</r>ファイルや <r=むりょう>無料</r>アプリから\n" +
                            "<r=かんせん>感染</r>するよ。あやしいファイルやアプリは\n" +
                            "<r=ひら>開</r>いたり インストールしたりしないでね。"
                                }
                        ),
                        new QuestionData(
                            "ふだんは ふつうのアプリの\n" +
                            "ふりをしていて\n" +
                            "<r=うら>裏</r>で<r=こじんじょうほう>個人情報</r>を<r=りゅうしゅつ>流出</r>させたり\n" +
                            "ネットを<r=とお>通</r>してパソコンを<r=たにん>他人</r>に<r=そうさ>操作</r>\n" +
                            "させたりする\n" +
                            "<r=あくしつ>悪質</r>なソフトウェアを <r=なん>何</r>という？",
                            new List<string> { "トロイの<r=もくば>木馬</r>", "<r=はくば>白馬</r>の<r=おうじさま>王子様</r>", "<r=うま>馬</r>の<r=みみ>耳</r>に<r=ねんぶつ>念仏</r>", "<r=うま>馬</r>の<r=みみ>耳</r>に<r=かぜ>風</r>" },
                            new List<string> { "<color=red>トロイの<r=もくば>木馬</r></color>が<r=せいかい>正解</r>だよ。アプリを\n" +
                            "ダウンロードするときは <r=せいさくがいしゃ>制作会社</r>や\n" +
                            "レビューを<r=み>見</r>て <r=あんぜん>安全</r>かどうか<r=みきわ>見極</r>めてから\n" +
                            "インストールしてね。<r=せいき>正規</r>のストア<r=いがい>以外</r>\n" +
                            "からの ダウンロードには<r=き>気</r>をつけてね。"
                                }
                        ),
                        new QuestionData(
                            "ウイルスから パソコンや \n" +
                            "スマートフォンを<r=まも>守</r>り <r=あんぜんせい>安全性</r>を\n" +
                            "<r=たか>高</r>めてくれるソフトウェアを\n" +
                            "<r=なん>何</r>という？",
                            new List<string> { "ウイルス<r=たいさく>対策</r>ソフト", "ゲームソフト", "お<r=え>絵</r>かきソフト", "<r=しゃしん>写真</r><r=かこう>加工</r>ソフト" },
                            new List<string> {
                                "<color=red>ウイルス<r=たいさく>対策</r>ソフト</color>が<r=せいかい>正解</r>だよ。\n" +
                                "ウイルスに<r=かん>関</r>するデータをもとに <r=きみたち>君達</r>の\n" +
                                "パソコンからウイルスを<r=み>見</r>つけたり <r=むりょくか>無力化</r>\n" +
                                "したりすることができるんだ。"
                                }
                        ),
                        new QuestionData(
                            "<r=きょうみ>興味</r>をそそる<r=ないよう>内容</r>で <r=ほんもの>本物</r>にそっくりな\n" +
                            "ニセのサイトを<r=み>見</r>せたうえで\n" +
                            "<r=ひと>人</r>をだまし\n" +
                            "<r=こじんじょうほう>個人情報</r>を<r=ぬす>盗</r>み<r=だ>出</r>す\n" +
                            "<r=さぎ>詐欺</r>を <r=なん>何</r>といいますか？",
                            new List<string> { "フィッシング<r=さぎ>詐欺</r>", "ショッピング<r=さぎ>詐欺</r>", "サイクリング<r=さぎ>詐欺</r>", "ダイビング<r=さぎ>詐欺</r>" },
                            new List<string> {
                                "<color=red>フィッシング<r=さぎ>詐欺</r></color>が<r=せいかい>正解</r>だよ。\n" +
                                "<r=あくい>悪意</r>のある<r=ひと>人</r>は、いろいろな<r=しゅだん>手段</r>でみんなを\n" +
                                "だまそうとたくらんでいるんだ。\n" +
                                "メールなどで<r=じつざい>実在</r>しないキャンペーンを<r=よそお>装</r>い\n" +  
                                "ニセサイトの<r=ユーアールエル>ＵＲＬ</r>に<r=ゆうどう>誘導</r>して",
                                "<r=こじんじょうほう>個人情報</r>を<r=ぬす>盗</r>んだりもするんだ。\n" +
                                "だまされないように <r=ちゅうい>注意</r>が<r=ひつよう>必要</r>だよ。"
                                }
                        ),
                        new QuestionData(
                            "<r=かいとう>回答</r>したらプレゼントをもらえる\n" +
                            "というアンケートを<r=よそお>装</r>って\n" +
                            "ニセのサイトに<r=ゆうどう>誘導</r>し\n" +
                            "<r=こじんじょうほう>個人情報</r>を<r=にゅうりょく>入力</r>させて\n" +
                            "だまし<r=と>取</r>る<r=さぎ>詐欺</r>を\n" +
                            "<r=なん>何</r>といいますか？",
                            new List<string> { "アンケート<r=さぎ>詐欺</r>", "スケート<r=さぎ>詐欺</r>", "スケット<r=さぎ>詐欺</r>", "バケット<r=さぎ>詐欺</r>" },
                            new List<string>
                            {
                                "<color=red>アンケート<r=さぎ>詐欺</r></color>が<r=せいかい>正解</r>だよ。\n" +
                                "フィッシング<r=さぎ>詐欺</r>の<r=いっしゅ>一種</r>で「アンケートに\n" +
                                "<r=こた>答</r>えたら<r=さいしん>最新</r>ゲーム<r=き>機</r>プレゼント」といった\n" +
                                "おいしい<r=はなし>話</r>で <r=きみたち>君達</r>をだまして\n" +
                                "<r=こじんじょうほう>個人情報</r>を<r=ぬす>盗</r>む<r=てぐち>手口</r>だよ。",
                                "<r=ウェブ>Ｗｅｂ</r>サイトを<r=み>見</r>ていたら<r=きゅう>急</r>に<r=ちい>小</r>さな<r=がめん>画面</r>で\n" +
                                "<r=さぎ>詐欺</r>のメッセージが<r=ひょうじ>表示</r>されることもあるよ。\n" +
                                "<r=きみ>君</r>はだまされないでね。"
                            }
                        ),
                        new QuestionData(
                            "ブラウザの<r=うえ>上</r>に<r=ひょうじ>表示</r>される\n" +
                            " <r=スラッシュ>「/」</r> で<r=くぎ>区切</r>られた<r=もじれつ>文字列</r>のことを\n" +
                            "<r=なん>何</r>といいますか？",
                            new List<string> { "<r=ユーアールエル>ＵＲＬ</r>","<r=ドッグ>ＤＯＧ</r>", "<r=キャット>ＣＡＴ</r>", "<r=ユーエスエー>ＵＳＡ</r>" },
                            new List<string> {
                                "<color=red><r=ユーアールエル>ＵＲＬ</r></color>が<r=せいかい>正解</r>だよ。<r=ユーアールエル>ＵＲＬ</r>はインターネット\n" +
                                "の<r=せかい>世界</r>の<r=じゅうしょ>住所</r>なんだ。\n" +
                                "あやしいサイトは<r=ユーアールエル>ＵＲＬ</r>を<r=よ>良</r>く<r=み>見</r>ることで\n" +
                                "ニセモノだと<r=き>気</r>づけることもあるよ！"
                            }
                        ),
                        new QuestionData(
                            "<r=ことわ>断</r>りなく<r=でんぱ>電波</r>を<r=じゅしん>受信</r>し\n" +
                            "ログイン<r=じょうほう>情報</r>などを\n" +
                            "<r=ぬす>盗</r>み<r=み>見</r>る<r=はんざい>犯罪</r>を <r=なん>何</r>といいますか？",
                            new List<string> { "<r=とうちょう>盗聴</r>", "モンシロチョウ", "<r=しんちょう>身長</r>", "<r=ちょうちょう>町長</r>" },
                            new List<string> {
                                "<color=red><r=とうちょう>盗聴</r></color>が<r=せいかい>正解</r>だよ。\n" +
                                "<r=とく>特</r>に <r=\u3000\u3000\u3000\u3000\u3000こうきょう\u3000 ワイファイ>公共のWi-Fi</r>  はセキュリティが\n" +
                                "<r=よわ>弱</r>くて <r=かんたん>簡単</r>に<r=とうちょう>盗聴</r>できてしまうんだ。\n" +
                                "<r=とうちょう>盗聴</r>されると <r=こじんじょうほう>個人情報</r>を<r=し>知</r>られて\n" +
                                "<r=あくよう>悪用</r>されてしまうことがあるんだ。"
                            }
                        ),
                        new QuestionData(
                            "パソコンやスマートフォンの<r=あんぜんせい>安全性</r>を\n" +
                            "<r=こうじょう>向上</r>させるために <r=ていきてき>定期的</r>に\n" +
                            "アップデートするものを\n" +
                            "<r=なん>何</r>といいますか？",
                            new List<string> { "<r=こうしん>更新</r>プログラム", "<r=さいせい>再生</r>プログラム", "<r=へんこう>変更</r>プログラム", "<r=けいぞく>継続</r>プログラム" },
                            new List<string> {
                                "<color=red><r=こうしん>更新</r>プログラム</color>が<r=せいかい>正解</r>だよ。\n" +
                                "パソコンやスマートフォンを <r=つね>常</r>に<r=さいしん>最新</r>の\n" +
                                "バージョンに<r=たも>保</r>つことで セキュリティが\n" +
                                "<r=たも>保</r>たれるんだ。<r=わす>忘</r>れずに<r=こうしん>更新</r>してね！"
                            }
                        ),
                        new QuestionData(
                            "<r=あくい>悪意</r>のある<r=ひと>人</r>が<r=たにん>他人</r>のコンピュータ\n" +
                            "から<r=じょうほう>情報</r>を<r=ぬす>盗</r>んだり<r=はんざい>犯罪</r>に<r=つか>使</r>ったり\n" +
                            "できるようなコンピュータの\n" +
                            "<r=ふぐあい>不具合</r>を<r=なん>何</r>といいますか？",
                            new List<string> { "<r=ぜいじゃくせい>脆弱性</r>", "<r=しんぱいしょう>心配性</r>", "<r=きんぞくせい>金属性</r>", "<r=ほっきょくせい>北極星</r>" },
                            new List<string> { "<color=red><r=ぜいじゃくせい>脆弱性</r></color>が<r=せいかい>正解</r>だよ。<r=あくい>悪意</r>のある<r=ひと>人</r>は \n" +
                            "システムの<r=ぜいじゃくせい>脆弱性</r>に<r=め>目</r>をつけてこうげきする\n" +
                            "んだ。<r=ぜいじゃくせい>脆弱性</r>を<r=おぎな>補</r>うために <r=オーエス>ＯＳ</r>やアプリを\n" +
                            "<r=さいしん>最新</r>の<r=じょうたい>状態</r>にすることを <r=わす>忘</r>れないでね！"
                            }
                        ),
                        new QuestionData(
                            "「<r=ふこう>不幸</r>になる」\n" +
                            "「<r=ばんぐみ>番組</r>の<r=せいさく>制作</r>で<r=おこな>行</r>ってる」\n" +
                            "といった<r=ないよう>内容</r>で <r=ひと>人</r>の<r=ふあんかん>不安感</r>や\n" +
                            "<r=ぜんい>善意</r>を<r=りよう>利用</r>した<r=じょうほう>情報</r>を たくさんの<r=ひと>人</r>に\n" +
                            "<r=てんそう>転送</r>させようとする\n" +
                            "メールを<r=なん>何</r>といいますか？",
                            new List<string> { "チェーンメール", "チェックメール", "チェリーメール", "チュニックメール" },
                            new List<string> { "<color=red>チェーンメール</color>が<r=せいかい>正解</r>だよ。<r=なか>中</r>には <r=きけん>危険</r>な\n" +
                            "サイトの<r=ユーアールエル>ＵＲＬ</r>が<r=か>書</r>いてあることもあるんだ。\n" +
                            "<r=ふあん>不安</r>ならおうちの<r=ひと>人</r>に<r=そうだん>相談</r>して \n" +
                            "<r=てんそう>転送</r>しないようにしてね。"
                                }
                        ),
                    };
                    // C# accepts a trailing comma after the last item of a collection initializer,
                    // so adding or removing an entry at the end of this list needs no comma
                    // change.
                    break;
            }
            // Returns the newly built list, or the initial empty list when no case matched. Init
            // stores the result in the pool field, where ShuffleQuestion modifies it in place.
            return questionList;
        }

        /// <summary>
        /// 問題をシャッフルして渡す
        /// 渡した後はリストに残らない
        /// </summary>
        private void ShuffleQuestion()
        {
            // Collects the drawn questions in draw order. This list, not the pool, is what the UI
            // receives.
            List<QuestionData> questionList = new List<QuestionData>();

            // Round size for any level other than Addition.
            int count = 10;

	    //デバッグ
	    Debug.LogWarning("####テスト用問題数");

            // Addition doubles the round to 20, which equals the size of each bank, so such a
            // round draws every question of the stage once, in random order.
            if (StageIdManager.NowStageLevel == StageIdManager.StageLevelEnum.Addition)
            {
                count = 20;
            }

            // Precondition: the pool must hold at least count questions. Random.Range with equal
            // bounds returns that bound, so on an empty pool the index is 0 and the indexer throws
            // ArgumentOutOfRangeException. With 20 questions per bank, both 10 and 20 draws stay
            // in range.
            for (int i = 0; i < count; i++)
            {
                // The integer overload of Random.Range excludes its upper bound, so the index is
                // always a valid position in the current pool. Example: with 20 questions the
                // first draw picks from 0 to 19; after one removal the second picks from 0 to 18,
                // and the tenth picks from 0 to 10.
                int index = Random.Range(0, _questionDataList.Count);
                // The entry is copied into the round before it is removed. Reversing these two
                // lines would add the question that slid into this index instead, and on the last
                // position would throw.
                questionList.Add(_questionDataList[index]);
                // Removing the drawn entry makes this a draw without repetition: no question can
                // appear twice in one round, and each remaining question has the same chance at
                // every step. RemoveAt shifts later entries down, which is why the next range is
                // one smaller.
                _questionDataList.RemoveAt(index);
            }
            // Hands the drawn list to the UI. The pool field keeps only what was not drawn.
            literacyUICtrl.SetQuestion(questionList);
        }

        /// <summary>
        /// 終了ボタンからエンディング
        /// </summary>
        public void OnFinish()
        {
            // Default destination; only the three checks below can change it to Ending.
            string sceneName = "StageSelect";
            // All three statuses are requested for the Normal level, regardless of NowStageLevel.
            // A round played at Addition is still judged against the stored Normal statuses of the
            // other two stages.
            StageIdManager.StageStatusType stageStatus1_4 = StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_1_4, StageIdManager.StageLevelEnum.Normal);
            StageIdManager.StageStatusType stageStatus2_4 = StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_2_4, StageIdManager.StageLevelEnum.Normal);
            // The status of the stage just played is fetched as well, but no branch compares it.
            // For that stage each branch relies on IsPass for the current round instead.
            StageIdManager.StageStatusType stageStatus3_4 = StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_3_4, StageIdManager.StageLevelEnum.Normal);

            // Each branch applies the same rule: the stage just played must pass according to the
            // UI controller, and the other two stages must already be Cleared. Example: finishing
            // Stage_1_4 with a pass while Stage_2_4 is Cleared and Stage_3_4 is not leads to
            // StageSelect; with both Cleared it leads to Ending. Any other stage ID, including
            // None, skips all three branches and goes to StageSelect.
            if (StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_1_4)
            {
                // IsPass is evaluated first. Because && short-circuits, the status comparisons are
                // skipped when it returns false, although the statuses were already read above.
                if (literacyUICtrl.IsPass() && ((stageStatus2_4 == StageIdManager.StageStatusType.Cleared 
                    && stageStatus3_4 == StageIdManager.StageStatusType.Cleared))){
                    // Ending is chosen only when this pass completes the last of the three stages.
                    sceneName = "Ending";
                }
            }
            else if (StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_2_4)
            {
                // Same rule, with Stage_1_4 and Stage_3_4 as the stages that must already be
                // Cleared.
                if (literacyUICtrl.IsPass() && ((stageStatus1_4 == StageIdManager.StageStatusType.Cleared
                    && stageStatus3_4 == StageIdManager.StageStatusType.Cleared))) {
                    // Reached only when Stage_2_4 passes and both other stages are Cleared at the
                    // Normal level.
                    sceneName = "Ending";
                }
            }
            else if (StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_3_4)
            {
                // Same rule, with Stage_1_4 and Stage_2_4 as the stages that must already be
                // Cleared.
                if (literacyUICtrl.IsPass() && (stageStatus1_4 == StageIdManager.StageStatusType.Cleared 
                    && stageStatus2_4 == StageIdManager.StageStatusType.Cleared))
                {
                    // Reached only when Stage_3_4 passes and both other stages are Cleared at the
                    // Normal level.
                    sceneName = "Ending";
                }
            }


            // The scene change waits half a second through the same helper as OnRetry. The
            // destination is already decided in sceneName when the lambda is created, so status
            // changes during the wait do not alter it. Calling OnFinish again within the delay
            // starts a second delayed load.
            StartCoroutine(Coroutine(0.5f, () =>
            {
                // The stage ID is cleared before the scene changes. A later Start in this scene
                // then sees None and applies its fallback, unless the stage ID is set again first;
                // the level is left unchanged.
                StageIdManager.NowStageId = StageIdManager.StageIdEnum.None;
                // LoadScene by name needs the scene to be in the build settings. The default
                // single mode replaces the current scene, and this component is destroyed with it.
                SceneManager.LoadScene(sceneName);
            }));
        }

        /// <summary>
        /// 正解演出
        /// </summary>
        public void PlayAnimationRightAnswer()
        {
            // Both calls run one after the other in the same frame; any timing between the two
            // effects is up to the objects controller.
            literacyObjectsCtrl.AttackLinkle();
            // Called after AttackLinkle on every right-answer effect. No quiz state in this class
            // changes here.
            literacyObjectsCtrl.KillVirus();
        }

        /// <summary>
        /// 不正解演出
        /// </summary>
        public void PlayAnimationLinkleHeadShake()
        {
            // Only forwards to the objects controller; the wrong-answer effect changes nothing in
            // this class.
            literacyObjectsCtrl.PlayLinkleHeadShake();
        }

        /// <summary>
        /// Shared delay helper for OnRetry and OnFinish: it yields once for waitTime seconds, then
        /// invokes the action. It must be started with StartCoroutine; calling it directly only
        /// creates the iterator and runs nothing.
        /// </summary>
        private IEnumerator Coroutine(float waitTime, System.Action action)
        {
            // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the wait never ends and
            // the action never runs.
            yield return new WaitForSeconds(waitTime);
            // A null action would throw a NullReferenceException here, after the wait has elapsed
            // rather than at the call site.
            action();
        }
    }
}
