/*
 * Runs a confirmation popup that dims the screen behind it and, when the player answers yes, goes
 * back to stage selection. Open builds a half-transparent background under the LiteracyStageUI
 * object, sized to match it, and fades it in. Close plays the Close animation if Open is showing,
 * fades the background out, and destroys both the background and the popup after half a second.
 * OnYesStageUI waits half a second, clears the current stage id and loads the StageSelect scene.
 * m_background carries the background object from Open to Close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Literacy
{
    public class LiteracyBackWarningPopupCtrl : MonoBehaviour
    {
        //------------------------------------------------------------
        //
        // データ
        //
        //------------------------------------------------------------
        #region データ
        /// <summary>
        /// ポップアップの背景色
        /// </summary>
        public Color backgroundColor = new Color(10f / 255f, 10f / 255f, 10f / 255f, 0.6f);

        /// <summary>
        /// 背景オブジェクト
        /// </summary>
        private GameObject m_background;
        #endregion
        //------------------------------------------------------------
        //
        // メソッド
        //
        //------------------------------------------------------------
        #region メソッド
        /// <summary>
        /// ポップアップを開く
        /// </summary>
        public void Open()
        {
            AddBackground();
        }

        /// <summary>
        /// ポップアップを閉じる
        /// </summary>
        public void Close()
        {
            // Animatorコンポーネントを取得する
            Animator animator = GetComponent<Animator>();
            // 再生中のAnimationのStateを取得する
            AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(0);

            // Openが再生中の場合のみ
            if (currentState.IsName("Open"))
            {
                // 指定のアニメーションを再生する場合
                animator.Play("Close");
            }

            // The background fade-out starts at the same time as the close animation, not after
            // it.
            RemoveBackground();

            // The 0.5 s wait lets the 0.2 s fade and the animation play before anything is
            // destroyed. The delayed texture and sprite destroys in RemoveBackground use the same
            // 0.5 s.
            StartCoroutine(RunPopupDestroy());
        }

        private IEnumerator RunPopupDestroy()
        {
            yield return new WaitForSeconds(0.5f);

            Destroy(m_background);
            Destroy(gameObject);
        }

        /// <summary>
        /// 背景を作成し、フェードインさせる
        /// </summary>
        private void AddBackground()
        {
            // 1x1のテクスチャを作る
            Texture2D bgTex = new Texture2D(1, 1);

            // テクスチャを背景色で塗る
            bgTex.SetPixel(0, 0, backgroundColor);
            // Apply uploads the pixel set above, so the texture really holds the background color.
            bgTex.Apply();

            // 背景オブジェクトをHierarchyに追加する
            m_background = new GameObject("PopupBackground");

            // オブジェクトにImageコンポーネントを追加する
            Image image = m_background.AddComponent<Image>();
            Rect rect = new Rect(0, 0, bgTex.width, bgTex.height);
            // This makes a one-pixel sprite at one pixel per unit, which the RectTransform
            // stretches to the parent's size.
            Sprite bgSprite = Sprite.Create(bgTex, rect, new Vector2(0.5f, 0.5f), 1);
            image.material.mainTexture = bgTex;
            image.sprite = bgSprite;

            // Imageコンポーネントの色を取得・設定する
            // ※色が付いていない（Alpha値が0）と機能しないので注意！
            Color tempColor = image.color;
            image.color = tempColor;

            // Alpha starts at 0 on the canvas renderer and is raised to 1 over 0.4 s. The false
            // argument means scaled time is used.
            image.canvasRenderer.SetAlpha(0.0f);
            image.CrossFadeAlpha(1.0f, 0.4f, false);

            // GameObject.Find returns an active object with this name, and the background copies
            // its size from it.
            GameObject parent = GameObject.Find("LiteracyStageUI");

            // 画像の親をLiteracyStageUIに変更する
            m_background.transform.localScale = Vector3.one;
            m_background.GetComponent<RectTransform>().sizeDelta = parent.GetComponent<RectTransform>().sizeDelta;
            // Passing false keeps the local scale and size set above instead of converting them
            // from world space. When the popup is also a child of this parent, taking the popup's
            // sibling index places the background just before the popup, so it draws behind it.
            m_background.transform.SetParent(parent.transform, false);

            // 親でのポップアップの位置にオブジェクトに作り直す
            m_background.transform.SetSiblingIndex(transform.GetSiblingIndex());
        }

        /// <summary>
        /// 背景の削除（状態をもどす）
        /// </summary>
        private void RemoveBackground()
        {
            // 背景があればフェードアウトさせる
            if (m_background != null)
            {
                Image uiImage = m_background.GetComponent<Image>();

                if (uiImage != null)
                {
                    // The 0.2 s fade-out ends well inside the 0.5 s before the texture and sprite
                    // are destroyed.
                    uiImage.CrossFadeAlpha(0.0f, 0.2f, false);
                    // The texture and sprite made in AddBackground go with the background.
                    Destroy(uiImage.sprite.texture, 0.5f);
                    Destroy(uiImage.sprite, 0.5f);
                }
            }
        }

        /// <summary>
        /// 画面遷移処理
        /// </summary>
        public void OnYesStageUI()
        {
            // The stage id is reset to None and the scene is loaded only after the 0.5 s wait.
            StartCoroutine(Coroutine(0.5f, delegate ()
            {
                // 初期化
                StageIdManager.NowStageId = StageIdManager.StageIdEnum.None;
                // ステージの画面へ戻す
                SceneManager.LoadScene("StageSelect");
            }));
        }

        private IEnumerator Coroutine(float waitTime, System.Action action)
        {
            yield return new WaitForSeconds(waitTime);
            // The callback runs once after the wait. Unity stops the coroutine if this object is
            // destroyed or disabled first.
            action();
        }
        #endregion
    }
}
