/*
 * Stage-object controller for the literacy level that forwards each call to either the virus group
 * or the Linkle controller, so game logic needs only this one reference. InitLiteracy turns Linkle
 * and rebuilds the viruses before play.
 */
using TELRIRIX.ProgLink.Challenge;
using TELRIRIX.ProgLink.Common;
using UnityEngine;

namespace TELRIRIX.ProgLink.Literacy
{
    /// <summary>
    /// 識字力レベルのオブジェクトを制御
    /// </summary>
    public class LiteracyObjectsCtrl : StageObjectsCtrl
    {
        [Header("リンクルのウイルスグループ制御クラス")]
        public VirusGroupCtrl virusGroupCtrl;
        [Header("リンクルの制御クラス")]
        public LiteracyLinkleCtrl literacyLinkleCtrl;
        /// <summary>
        /// アニメーションが再生しているかどう
        /// </summary>
        /// <returns>アニメーションが再生していたらtrue</returns>
        public override bool IsPlayingAnimation()
        {
            // Always false, so anything that waits on stage animations through this override never
            // waits in this level.
            return false;
        }

        /// <summary>
        /// 識字力レベルの初期化
        /// </summary>
        public void InitLiteracy()
        {
            TurnLinkle(true);
            virusGroupCtrl.Init();
        }

        /// <summary>
        /// ウイルスを倒す（ウイルスの数-1）
        /// </summary>
        public void KillVirus()
        {
            // Returns at once; the virus is hit or removed about two seconds later, inside
            // VirusGroupCtrl.
            virusGroupCtrl.KillVirus();
        }

        /// <summary>
        /// リンクル攻撃
        /// </summary>
        public void AttackLinkle()
        {
            literacyLinkleCtrl.Attack();
        }

        /// <summary>
        /// 振り向き
        /// </summary>
        /// <param name="isTurn"></param>
        public void TurnLinkle(bool isTurn)
        {
            literacyLinkleCtrl.Turn(isTurn);
        }

        /// <summary>
        /// 首を振るアニメーションを再生
        /// </summary>
        public void PlayLinkleHeadShake()
        {
            literacyLinkleCtrl.PlayHeadShake();
        }
    }
}
