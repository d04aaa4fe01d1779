/*
 * Drives the Linkle character's animator for the literacy level. An attack spawns a short-lived
 * effect and fires a trigger, while turning and head shaking only set animator parameters.
 */
using UnityEngine;

namespace TELRIRIX.ProgLink.Literacy
{
    /// <summary>
    /// 識字力レベルのリンクルを制御
    /// </summary>
    public class LiteracyLinkleCtrl : MonoBehaviour
    {
        [Header("リンクルのアニメーション")]
        public Animator animator;
        [Header("ウイルス攻撃エフェクト")]
        public GameObject publicEffect;

        /// <summary>
        /// ウィルスを攻撃
        /// </summary>
        public void Attack()
        {
            // The effect is parented to child 0, doubled in size and moved one unit along local
            // -z. It is destroyed after 2 seconds, so repeated attacks don't pile up objects.
            var effect = Instantiate(publicEffect, transform.GetChild(0));
            effect.transform.localScale = Vector3.one * 2;
            effect.transform.localPosition = Vector3.back;
            Destroy(effect, 2f);
            animator.SetTrigger("Attack");
        }

        /// <summary>
        /// 振り向き
        /// </summary>
        /// <param name="isTurn"></param>
        public void Turn(bool isTurn)
        {
            animator.SetBool("IsTurn", isTurn);
        }

        /// <summary>
        /// 頭振りのアニメーション再生
        /// </summary>
        public void PlayHeadShake()
        {
            animator.SetTrigger("HeadShake");
        }
    }
}
