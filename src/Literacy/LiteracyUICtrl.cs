/*
 * Runs one quiz round. Init resets the screen and builds the start text, and SetQuestion supplies
 * the question list and one right/wrong slot per question. The start button then steps through the
 * questions with ShowNextQuestion. OnAnswerButton scores each tap, shows the O/X marks and the
 * explanation balloon, and shows the next button after a delay. Once the index passes the last
 * question, the result panel appears, and the mission is marked succeeded if the score reaches
 * GetPassingScore. Delayed steps share one wait-then-act coroutine. SetQuestion should run before
 * any answer so that _isRightAnswers has a slot for every index.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;
using TMPro;
using TELRIRIX.ProgLink.Common;
using Ricimi;

namespace TELRIRIX.ProgLink.Literacy {
    public class LiteracyUICtrl : MonoBehaviour
    {
        public List<QuestionData> _questionDataList;
        /// <summary>
        /// Stays -1 until Init sets it to 0. OnStartButton puts it back to -1 so that the first
        /// ShowNextQuestion increments it to question 0.
        /// </summary>
        private int _questionIndex = -1;
        public TextMeshProRuby textMeshProRubyVirusBalloon;
        public LinkleBalloonCtrl linkleBalloonCtrl;
        public GameObject objVirusBalloon;
        public GameObject objLinkleBalloon;
        public GameObject objStartButton;
        [SerializeField] private AnimatedButton animatedButtonStartButton;

        public GameObject objNextButton;
        [SerializeField] private AnimatedButton animatedButtonNextButton;
        public Animator animatorFade;
        public PanelAnswerCtrl panelAnswerCtrl;
        public AudioClip clipO;
        public AudioClip clipX;
        public AudioClip clipEnd;
        [SerializeField] private TextMeshProRuby tmprCounter;
        public PanelResultCtrl panelResultCtrl;
        /// <summary>
        /// Number of correct answers. Init resets it, OnAnswerButton increments it, and IsPass
        /// compares it with GetPassingScore.
        /// </summary>
        private int _score = 0;
        /// <summary>
        /// 各問題の正誤（OnAnswerButtonで判定した結果）
        /// </summary>
        private bool[] _isRightAnswers = new bool[0];

        public LiteracyCtrl literacyCtrl;
        public TMPJudgmentCtrl tmpJudgmentCtrl;

        public GameObject prefabAlertCanvas;

        /// <summary>
        /// True while the Linkle balloon is open large. ShowLinkleBalloon sets it to its argument
        /// and SmallLinkleBalloon clears it, so the tap handlers can tell which balloon action
        /// applies.
        /// </summary>
        private bool _isBigBalloon = false;

        [SerializeField] private TextMeshProRuby tmprStart;
        [SerializeField] private GameObject prefabSceneSwitchFader;

        [HideInInspector]
        public static LiteracyUICtrl instance;

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        public void Init() {
            // The fader goes under the first child and keeps its x and y, with local z set to
            // -1800. It then runs a 0.5 second fade-in.
            var faderInstance =  Instantiate(prefabSceneSwitchFader, transform.GetChild(0));
            faderInstance.transform.localPosition = new Vector3(faderInstance.transform.localPosition.x, faderInstance.transform.localPosition.y, -1800);
            faderInstance.GetComponent<SceneSwitchFaderCtrl>().StartFadeIn(0.5f, "");

            panelAnswerCtrl.ShowAnswerButtons(false);
            panelAnswerCtrl.gameObject.SetActive(false);
            _questionIndex = 0;
            _score = 0;
            objVirusBalloon.SetActive(false);
            ShowLinkleBalloon(false);
            panelResultCtrl.gameObject.SetActive(false);
            tmprCounter.transform.parent.gameObject.SetActive(false);
            objStartButton.SetActive(true);
            SetInteractableStartButton(true);
            objNextButton.SetActive(false);
            panelAnswerCtrl.HideAnswerOX();
            // A count of 0 clears the counter text and hides its parent, so no question number
            // shows before the start.
            SetTextCounter(0);

            // This clip keeps playing during the round; ShowNextQuestion stops it before the end
            // sound.
            GetComponent<AudioSource>().Play();

            // 正誤アイコン
            tmpJudgmentCtrl.Init();

            // テキスト
            tmprStart.Text = "クイズで ウィルスを たおそう！\n<r=せいかい>正解</r>すると リテラシーパワーで\nウィルスを <r=こうげき>攻撃</r>するよ！\n" + GetPassingScore().ToString() + " <r=もん>問</r><r=いじょう>以上</r><r=せいかい>正解</r>で、ステージクリアだよ！";
        }

        public void SetQuestion(List<QuestionData> questionDataList) {
            _questionDataList = questionDataList;
            // The array starts all false, and only correct answers set an entry to true. A wrong
            // answer leaves its entry false.
            _isRightAnswers = new bool[questionDataList.Count];
        }

        public List<QuestionData> GetQuestion() {
            return _questionDataList;
        }

        public bool IsRightAnswer(int index) {
            // Throws if index is outside the size set by the last SetQuestion call.
            return _isRightAnswers[index];
        }

        // 開始ボタンが押された時
        public void OnStartButton() {
            // After 0.5 seconds the index goes back to -1, so ShowNextQuestion moves to question 0
            // no matter what state the round was in.
            StartCoroutine(
                Coroutine(0.5f, () => {
                    _questionIndex = -1;
                    ShowNextQuestion();
                })
            );
        }

        // 回答ボタンが押された時
        public void OnAnswerButton(int index) {

            // The panel is locked first so the question can't be answered twice. ShowNextQuestion
            // unlocks it for the next question.
            panelAnswerCtrl.LockAnswerPanel(true);

                    // 正誤判定後、吹き出しにワンポイントアドバイスの提示
                    linkleBalloonCtrl.SetText(_questionDataList[_questionIndex].explanation);

                    // After 2.5 seconds the next button becomes usable and the balloon opens,
                    // showing the explanation set just above.
                    StartCoroutine(
                        Coroutine(2.5f, () => {
                            // 正誤判定後、しばらくしてから表示
                            objNextButton.SetActive(true);
                            SetInteractableNextButton(true);
                            ShowLinkleBalloon(true);
                        })
                    );


            // The name returned for the tapped button must match rightAnswer exactly as a string
            // to count as correct.
            if (panelAnswerCtrl.GetButtonName(index) == _questionDataList[_questionIndex].rightAnswer)
            {
                panelAnswerCtrl.ShowAnswerO(_questionDataList[_questionIndex].rightAnswer);
                GetComponent<AudioSource>().PlayOneShot(clipO);
                // The score and the right-answer flag change only on this branch.
                _score++;
                _isRightAnswers[_questionIndex] = true;
                literacyCtrl.PlayAnimationRightAnswer();
                tmpJudgmentCtrl.ShowCorrectAnswer(true);
            }
            else {
                //答えを表示
                panelAnswerCtrl.ShowAnswerO(_questionDataList[_questionIndex].rightAnswer);
                // On a wrong answer the correct choice is still marked O, and the tapped choice
                // gets an X.
                panelAnswerCtrl.ShowAnswerX(panelAnswerCtrl.GetButtonName(index));
                GetComponent<AudioSource>().PlayOneShot(clipX);

                literacyCtrl.PlayAnimationLinkleHeadShake();
    
                 // 不正解の判定画像
                tmpJudgmentCtrl.ShowCorrectAnswer(false);
            }
        }

        public void SetInteractableStartButton(bool interactable) {
            animatedButtonStartButton.interactable = interactable;
        }

        public void SetInteractableNextButton(bool interactable) {
            animatedButtonNextButton.interactable = interactable;
        }

        // 次へボタンが押された時
        public void OnNextButton() {
            ShowNextQuestion();
        }

        private void ShowNextQuestion() {
            _questionIndex++;
            // For example, with 10 questions the index reaches 10 after the last Next tap, and the
            // round ends here instead of loading a question.
            if (_questionDataList.Count <= _questionIndex) {
                GetComponent<AudioSource>().Stop();
                GetComponent<AudioSource>().PlayOneShot(clipEnd);
                // リザルト表示
                panelResultCtrl.gameObject.SetActive(true);
                panelResultCtrl.SetResultText(_questionDataList.Count, _score);
                StageIdManager.GetStageStatus(StageIdManager.NowStageId, StageIdManager.StageLevelEnum.Normal);
                // For example, on the Normal level a score of 7 out of 10 passes, because the
                // threshold is 7.
                if (IsPass())
                {
                    StageIdManager.SetMissionSucceeded();
                }
                // Returning here skips the fade and the question reload, so the result panel stays
                // on screen.
                return;
            }

            // The fade starts first, and the content swap below runs 0.5 seconds later.
            animatorFade.SetTrigger("Fade");

            objStartButton.SetActive(false);
            ShowLinkleBalloon(false);

            //waitTime秒後にアクションを起こイベントを起動する
            StartCoroutine(
                Coroutine(0.5f, () => {
                    panelAnswerCtrl.gameObject.SetActive(true);
                    panelAnswerCtrl.LockAnswerPanel(false);

                    // The counter shows the 1-based number, so index 0 appears as question 1.
                    SetTextCounter(_questionIndex + 1);
                    panelAnswerCtrl.SetAnswers(_questionDataList[_questionIndex].choices);
                    panelAnswerCtrl.ShowAnswerButtons(true);
                    panelAnswerCtrl.HideAnswerOX();

                    objNextButton.SetActive(false);

                    textMeshProRubyVirusBalloon.Text = _questionDataList[_questionIndex].question;
                    objVirusBalloon.SetActive(true);
                    ShowLinkleBalloon(false);
                })
            );
        }

        /// <summary>
        /// Waits waitTime seconds and then runs action. Nothing cancels a pending call once it has
        /// started.
        /// </summary>
        IEnumerator Coroutine(float waitTime, Action action) {
            yield return new WaitForSeconds(waitTime);
            action();
        }

        public void OnTapVirusBalloon() {
            // Tapping the question balloon only shrinks the Linkle balloon while it is large.
            if (_isBigBalloon ) {
                SmallLinkleBalloon();
            }
        }

        public void OnTapLinkleBalloon() {
            if (!_isBigBalloon) {
                ShowLinkleBalloon(true);
            }
        }

        private void SmallLinkleBalloon() {
            _isBigBalloon = false;
            // Uses BalloonClose, which differs from the BalloonHide trigger that
            // ShowLinkleBalloon(false) uses.
            objLinkleBalloon.GetComponent<Animator>().SetTrigger("BalloonClose");
        }

        /// <summary>
        /// Showing a balloon that is already large does not fire BalloonOpen again. Hiding always
        /// fires BalloonHide, and either way the flag ends up equal to isShow.
        /// </summary>
        public void ShowLinkleBalloon(bool isShow) {
            if (isShow) {
                if (!_isBigBalloon) {
                    objLinkleBalloon.GetComponent<Animator>().SetTrigger("BalloonOpen");
                }
            } else {
                objLinkleBalloon.GetComponent<Animator>().SetTrigger("BalloonHide");
            }
            _isBigBalloon = isShow;
        }

        private void SetTextCounter(int count) {
            if (count == 0) {
                tmprCounter.Text = "";
                tmprCounter.transform.parent.gameObject.SetActive(false);
                return;
            }
            tmprCounter.transform.parent.gameObject.SetActive(true);
            // Builds the counter text "第 n 問" with ruby tags on both kanji and the number at size
            // 32.
            tmprCounter.Text = "<r=だい>第</r> <size=32>" + count.ToString() + "</size> <r=もん>問</r>";
        }

        public bool IsPass()
        {
            // A score equal to the passing score counts as a pass.
            return GetPassingScore() <= _score;
        }

        private int GetPassingScore()
        {
            // Any level other than Normal needs 14 correct and Normal needs 7. Init's start text
            // shows this same value.
            if (StageIdManager.NowStageLevel != StageIdManager.StageLevelEnum.Normal)
            {
                return 14;
            }
            return 7;
        }

        public void OnTapBackButton() {
            var alert = Instantiate(prefabAlertCanvas, transform.parent);
            alert.name = "BackAlertCanvas";
            AlertCanvasCtrl alertCanvasCtrl = alert.GetComponent<AlertCanvasCtrl>();
            alertCanvasCtrl.PopupMode = AlertCanvasCtrl.PopupModeType.GoToStageSelectFromLiteracy;
            alertCanvasCtrl.SetInfoText("ステージセレクトへ\nもどります。\nよろしいですか？");
        }

        public void BackStageSelect() {
            Debug.Log("シーン切替フェーダーStartLoadScene");
            // The current stage ID is cleared before StageSelect loads.
            StageIdManager.NowStageId = StageIdManager.StageIdEnum.None;
            var faderInstance =  Instantiate(prefabSceneSwitchFader, transform.GetChild(0));
            faderInstance.transform.localPosition = new Vector3(faderInstance.transform.localPosition.x, faderInstance.transform.localPosition.y, -1800);
            // Loads the StageSelect scene through a fader placed the same way as in Init, with a
            // 0.5 second transition.
            faderInstance.GetComponent<SceneSwitchFaderCtrl>().StartLoadScene("StageSelect", 0.5f, "");
        }

    }
}
