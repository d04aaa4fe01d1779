/*
 * Shows a list of strings in a balloon one page at a time, with previous and next buttons. SetText
 * has to be called first: it stores the list, shows the first entry and sets both buttons. The two
 * tap handlers then move currentIndex by one and redraw the text. The handlers keep the index
 * inside the list only because the buttons are disabled at each end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Literacy
{
    public class LinkleBalloonCtrl : MonoBehaviour
    {
        //------------------------------------------------------------
        //
        // データ
        //
        //------------------------------------------------------------
        #region データ
        private List<string> _listText;

        // 対象のページ
        private int currentIndex = 0;

        // テキスト
        public TextMeshProRuby textMeshProRuby;

        // １ページ戻るボタン
        public Button buttonPrevPage;
        // １ページ進むボタン
        public Button buttonNextPage;
        #endregion
        //------------------------------------------------------------
        //
        // メソッド
        //
        //------------------------------------------------------------
        #region メソッド
        //------------------------------------------------------------
        //
        // SetText
        //
        //------------------------------------------------------------
        public void SetText(List<string> listText)
        {
            // メッセージをセット
            _listText = listText;

            // ページの設定
            currentIndex = 0;
            // Page 0 has nothing before it, so previous starts disabled. Next is enabled for any
            // count other than 1: three entries leave it enabled, while one entry disables it.
            buttonPrevPage.interactable = false;

            // 次へボタンのアクティブ／非アクティブ設定
            buttonNextPage.interactable = _listText.Count != 1;

            // ページ更新
            textMeshProRuby.Text = _listText[currentIndex];
        }
        //------------------------------------------------------------
        //
        // OnTapPrevPageButton
        //
        //------------------------------------------------------------
        public void OnTapPrevPageButton()
        {
            // ひとつ戻す
            currentIndex--;

            // 文章更新
            textMeshProRuby.Text = _listText[currentIndex];

            // 次へボタンを有効に
            buttonNextPage.interactable = true;

            // 一番最初なら、戻るボタンを無効にする
            if (currentIndex <= 0)
            {
                // With three pages, a tap from index 2 shows index 1 and re-enables next. A second
                // tap reaches 0 and disables previous.
                buttonPrevPage.interactable = false;
            }
        }
        //------------------------------------------------------------
        //
        // OnTapNextPageButton
        //
        //------------------------------------------------------------
        public void OnTapNextPageButton()
        {
            // ひとつ進める
            currentIndex++;

            // 文章更新
            textMeshProRuby.Text = _listText[currentIndex];

            // 戻るボタンを有効に
            buttonPrevPage.interactable = true;

            // 一番最後なら、進めるボタンを無効にする
            if (_listText.Count - 1 <= currentIndex)
            {
                // With three pages, the second tap from index 0 reaches index 2, which equals
                // Count - 1, so next is disabled.
                buttonNextPage.interactable = false;
            }
        }
        #endregion
    }
}
