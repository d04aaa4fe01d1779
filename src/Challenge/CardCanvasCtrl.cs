/*
 * Drives the canvas that slides in the player's input panel for a challenge turn, choosing card
 * selection, a janken hand picker, or attack and defense buttons from the current stage id. Init
 * sets panel visibility and resets the child controllers, and the SlideIn methods reset selections
 * before firing animator triggers. ShowBalloon and HideBalloon toggle a speech balloon together
 * with a full-screen fade image. The balloon title text is shared: SetTextNextEnemyAction,
 * SlideInAtkDefButtonsPanel and a non-empty ShowBalloon message all overwrite it, so whichever
 * writes last decides what shows.
 */
using TELRIRIX.ProgLink.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using StageIdEnum = TELRIRIX.ProgLink.Common.StageIdManager.StageIdEnum;

namespace TELRIRIX.ProgLink.Challenge
{
    public class CardCanvasCtrl : MonoBehaviour
    {
        public CardCtrl cardCtrl;
        public PanelSelectJankenCtrl panelSelectJankenCtrl;
        [SerializeField] private TextMeshProRuby tmprNextEnemyActionTitle;
        [SerializeField] private TextMeshProRuby tmprNextEnemyAction;
        public GameObject objNextEnemyActionBalloon;
        public Image imageFade;
        public PanelAttackDefenseButtonsCtrl panelAttackDefenseButtonsCtrl;

        /// <summary>
        /// Handle of a running delayed action, which Init stops and clears so a stale action cannot
        /// fire after a reset.
        /// </summary>
        private Coroutine _coroutine;

        public void Init()
        {
            // コルーチン実行中のコルーチンがあれば止める
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
                _coroutine = null;
            }

            // ステージ番号によって出し分ける
            switch (StageIdManager.NowStageId)
            {
                case StageIdEnum.Stage_2_3: // サタンによるあてまタフェアリーのジャンケン勝負
                    cardCtrl.gameObject.SetActive(false);
                    panelSelectJankenCtrl.gameObject.SetActive(true);
                    panelAttackDefenseButtonsCtrl.gameObject.SetActive(true);
                    panelAttackDefenseButtonsCtrl.Init();
                    break;
                case StageIdEnum.Stage_3_3: // タコ船長とのバルコニー奪還バトル勝負
                    cardCtrl.gameObject.SetActive(true);
                    panelSelectJankenCtrl.gameObject.SetActive(false);
                    panelAttackDefenseButtonsCtrl.gameObject.SetActive(false);
                    break;
                case StageIdEnum.Stage_1_3: // バイオリンを弾くモンスターの演奏攻撃
                // Stage_1_3 and any stage not listed here hide all three input panels.
                default:
                    cardCtrl.gameObject.SetActive(false);
                    panelSelectJankenCtrl.gameObject.SetActive(false);
                    panelAttackDefenseButtonsCtrl.gameObject.SetActive(false);
                    break;
            }

            // This fires after visibility is chosen, and the child controllers, texts, balloon and
            // fade are then reset whatever the stage.
            GetComponent<Animator>().SetTrigger("Init");
            cardCtrl.Init();
            panelSelectJankenCtrl.Init();
            // An empty action name writes the stage's default balloon texts, such as the janken
            // prompt on Stage_2_3, while unlisted stages keep their old text.
            SetTextNextEnemyAction("");
            objNextEnemyActionBalloon.SetActive(false);
            imageFade.enabled = false;
        }

        /// <summary>
        /// Clears only the selections and the fade, leaving panel visibility and the balloon state
        /// as they are.
        /// </summary>
        public void ResetCard()
        {
            cardCtrl.Init();
            panelSelectJankenCtrl.Init();
            imageFade.enabled = false;
        }

        public void SlideInCardPanel()
        {
            ResetCard();
            GetComponent<Animator>().SetTrigger("SlideIn");
            // An empty message keeps whatever title is already set and only shows the balloon with
            // the fade.
            ShowBalloon("");
        }

        public void SlideInSelectJankenPanel()
        {
            ResetCard();
            GetComponent<Animator>().SetTrigger("SlideIn");
            panelSelectJankenCtrl.Show();
            // The attack and defense buttons are hidden while the janken picker slides in.
            panelAttackDefenseButtonsCtrl.gameObject.SetActive(false);//ジャンケンにのみ
        }

        public void SlideInAtkDefButtonsPanel(PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType tapAtkDefButtonType)
        {
            ResetCard();
            GetComponent<Animator>().SetTrigger("SlideInAttackDefensePanel");
            // The title is written before ShowBalloon(""), which shows it without overwriting it,
            // and any other button type leaves the previous title in place.
            switch (tapAtkDefButtonType)
            {
                case PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Attack:
                    tmprNextEnemyActionTitle.Text = "[ハンマーでたたく]\nを<r=じっこう>実行</r>したよ！";
                    break;
                case PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Defense:
                    tmprNextEnemyActionTitle.Text = "[ヘルメットをかぶる]\nを<r=じっこう>実行</r>したよ！";
                    break;
            }
            ShowBalloon("");
            panelAttackDefenseButtonsCtrl.gameObject.SetActive(true);
            panelAttackDefenseButtonsCtrl.ShowAtkDefButton(tapAtkDefButtonType);
        }

        public void SetTextNextEnemyAction(string actionName)
        {
            //吹き出し内
            switch (StageIdManager.NowStageId)
            {
                case StageIdEnum.Stage_1_3: // 攻撃防御の通知のみ
                    tmprNextEnemyActionTitle.Text = "";
                    tmprNextEnemyAction.Text = "";
                    break;
                case StageIdEnum.Stage_2_3: // サタンによるあてまタフェアリーのジャンケン勝負
                    tmprNextEnemyActionTitle.Text = "ジャンケンで<r=だ>出</r>す<r=て>手</r>を\n<r=えら>選</r>んでね！";
                    tmprNextEnemyAction.Text = "";
                    break;
                case StageIdEnum.Stage_3_3: // タコ船長とのバルコニー奪還バトル勝負
                    tmprNextEnemyActionTitle.Text = "モンスターのターンは";
                    tmprNextEnemyAction.Text = actionName;//モンスターのターンは[じぶんをきずつける]をしているよ！ の部分
                    break;
            }
        }

        /// <summary>
        /// message must not be null, since its Length is read, and with isUseBackground false the
        /// balloon appears without enabling the fade.
        /// </summary>
        public void ShowBalloon(string message = "", bool isUseBackground = true)
        {
            if (message.Length > 0)
            {
                tmprNextEnemyActionTitle.Text = message;
            }

            objNextEnemyActionBalloon.SetActive(true);
            if (isUseBackground)
            {
                imageFade.enabled = true;//画面全体フェード処理の一つ
            }
        }

        public void HideBalloon()
        {
            objNextEnemyActionBalloon.SetActive(false);
            imageFade.enabled = false;
        }

        /// <summary>
        /// Runs through StartCoroutine, waiting waitTime seconds of scaled game time and then
        /// invoking action.
        /// </summary>
        private IEnumerator Coroutine(float waitTime, Action action)
        {
            yield return new WaitForSeconds(waitTime);
            action();
        }

        public void SetInteractableJankenPanel(bool isInteractable)
        {
            panelSelectJankenCtrl.SetInteractableJankenPanel(isInteractable);
        }

        public void CloseJankenPanel() // タコ船長とのバルコニー奪還バトル勝負
        {
            if (IsShowJankenPanel())
            {
                // Play jumps straight to the SlideOut state instead of going through a trigger,
                // and it is skipped when the panel is already below the shown threshold.
                GetComponent<Animator>().Play("SlideOut");
            }
        }

        public bool IsShowJankenPanel()
        {
            // The panel counts as shown while its local y is above -400, so y = -300 gives true
            // and y = -450 gives false.
            return -400 < panelSelectJankenCtrl.transform.localPosition.y;
        }
    }
}
