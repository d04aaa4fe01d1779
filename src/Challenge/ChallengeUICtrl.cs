/*
 * UI layer for the challenge stage. It forwards card, janken, attack/defense and balloon requests
 * to the card canvas, Linkle and janken-result controllers. It also answers questions about the
 * player's program by walking the step list that the inherited stageUICtrl returns for a parent
 * kotonoha. Start calls Init, which sets up the stage UI and the card canvas and hides any janken
 * result.
 */
using TELRIRIX.ProgLink.Common;
using System.Collections.Generic;

namespace TELRIRIX.ProgLink.Challenge
{
    public class ChallengeUICtrl : StageUIBaseCtrl
    {
        public CardCanvasCtrl       cardCanvasCtrl;
        public LinkleUICtrl         linkleUICtrl;
        public JankenResultCanvasCtrl	jankenResultCanvasCtrl;

        private void Start()
        {
            Init();
        }

        public void Init()
        {
            stageUICtrl.Init();
            cardCanvasCtrl.Init();
            HideJankenResult();
        }

        public void ResetCard()
        {
            cardCanvasCtrl.ResetCard();
        }

        public void SetTextNextEnemyAction(string actionName)
        {
            cardCanvasCtrl.SetTextNextEnemyAction(actionName);
        }

        public int GetStepDataCount(KotonohaIdManager.KotonohaId stepDataID)
        {
            return stageUICtrl.GetStepDataCount(stepDataID);
        }

        public List<ProgramForm.StepData> GetChildStepDatas(KotonohaIdManager.KotonohaId stepDataID)
        {
            return stageUICtrl.GetChildStepDatas(stepDataID);
        }

        /// <summary>
        /// カードパネルを表示
        /// </summary>
        public void SlideInCardPanel()
        {
            cardCanvasCtrl.SlideInCardPanel();
        }

        /// <summary>
        /// じゃんけんパネルを表示
        /// </summary>
        public void SlideInSelectJankenPanel()
        {
            cardCanvasCtrl.SlideInSelectJankenPanel();
        }

        /// <summary>
        /// じゃんけんパネルを操作可
        /// </summary>
        public void SetInteractableJankenPanel(bool isInteractable)
        {
            cardCanvasCtrl.SetInteractableJankenPanel(isInteractable);
        }

        /// <summary>
        /// じゃんけんパネルが出現しているかどうか
        /// </summary>
        public bool IsShowJankenPanel()
        {
            return cardCanvasCtrl.IsShowJankenPanel();
        }

        /// <summary>
        /// [アタック]/[ディフェンス]コマンドのボタンを表示
        /// </summary>
        public void SlideInAtkDefButtonsPanel(PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType tapAtkDefButtonType)
        {
            cardCanvasCtrl.SlideInAtkDefButtonsPanel(tapAtkDefButtonType);
        }

        /// <summary>
        /// プロコンリンクルのメッセージを設定
        /// </summary>
        public void SetLinkleUIMessage(LinkleUICtrl.MessageType messageType)
        {
            linkleUICtrl.SetMessage(messageType);
        }

        /// <summary>
        /// 親要素の直下にある子要素の数を取得
        /// </summary>
        public int GetChildCount(KotonohaIdManager.KotonohaId kotonohaIdParent, KotonohaIdManager.KotonohaId kotonohaIdChild)
        {
            // Counts entries whose id equals kotonohaIdChild while outside every if/loop block.
            // Blocks are tracked with a depth counter: a start marker adds 1 and an end marker
            // subtracts 1. The depth is tested before it is updated, so a matching start marker at
            // depth 0 still counts. For example, [A, If, A, EndIf, A] with child A gives 2.
            int count = 0;
            int blockNestCount = 0;

            foreach (var child in stageUICtrl.GetChildStepDatas(kotonohaIdParent))
            {
                // if・LOOP文のブロック内の要素であればカウントしない、ブロックを見つけた時に考慮する
                if (child.kotonohaId == kotonohaIdChild && blockNestCount == 0)
                {
                    count += 1;
                }

                // if・LOOP文のブロック数カウンタ
                if (child.kotonohaType == KotonohaIdManager.KotonohaType.If ||
                    child.kotonohaType == KotonohaIdManager.KotonohaType.Loop)
                {
                    blockNestCount += !child.isEndBlock ? 1 : -1;
                }
            }

            return count;
        }

        /// <summary>
        /// 親要素の直下にある子要素の数を取得
        /// </summary>
        public int GetChildCount(KotonohaIdManager.KotonohaId kotonohaIdParent)
        {
            // Counts entries at block depth exactly 1, whatever their id. Here the depth is
            // updated before the test, so a top-level block's start marker is counted and its end
            // marker is not. A nested block adds only its own end marker, which brings the depth
            // back to 1. For example, [X, If, Y, Z, EndIf, W] gives 3 (If, Y and Z).
            int count = 0;
            int blockNestCount = 0;

            foreach (var child in stageUICtrl.GetChildStepDatas(kotonohaIdParent))
            {
                // if・LOOP文のブロック数カウンタ
                if (child.kotonohaType == KotonohaIdManager.KotonohaType.If ||
                    child.kotonohaType == KotonohaIdManager.KotonohaType.Loop)
                {
                    blockNestCount += !child.isEndBlock ? 1 : -1;
                }

                // if・LOOP文のブロック内の要素であればカウントしない
                if (blockNestCount == 1)
                {
                    count += 1;
                }
            }

            return count;
        }

        /// <summary>
        /// 親要素の直下にある子要素のうち、先頭となるKotonohaを取得
        /// </summary>
        public KotonohaIdManager.KotonohaId GetTopChildKotonohaId(KotonohaIdManager.KotonohaId kotonohaIdParent)
        {
            // Returns the first entry's id, or None when the parent has no child steps.
            KotonohaIdManager.KotonohaId kotonohaId = KotonohaIdManager.KotonohaId.None;
            var childStepDatas = stageUICtrl.GetChildStepDatas(kotonohaIdParent);

            if (1 <= childStepDatas.Count)
            {
                kotonohaId = childStepDatas[0].kotonohaId;
            }

            return kotonohaId;
        }

		public void ShowJankenResultPanel(ChallengeCtrl.JankenType itto, ChallengeCtrl.EnemyActionType penguin)
		{
			jankenResultCanvasCtrl.ShowJankenResult(itto, penguin);
		}

		public void HideJankenResult()
		{
			jankenResultCanvasCtrl.HideJankenResult();
		}

		/// <summary>
		/// じゃんけんパネルを消す
		/// </summary>
		public void CloseJankenPanel()
		{
			cardCanvasCtrl.CloseJankenPanel();
		}

		/// <summary>
		/// message and isUseBackground are used only when showing; hiding ignores them.
		/// </summary>
		public void ShowLinkleBalloon(bool isShow, string message = "", bool isUseBackground = true)
		{
			if (isShow)
			{
				cardCanvasCtrl.ShowBalloon(message, isUseBackground);
			}
			else
			{
				cardCanvasCtrl.HideBalloon();
			}
		}
	}
}
