/*
 * Sets up the character model for the fruit combine stage. Start destroys the weapon and armor
 * pieces the current stage never uses and hides the rest, and SetActiveWeaponAndArmor later shows
 * that stage's set. The pieces are the wood sword and both shoes for Stage_1_2, the hammer and
 * helmet for Stage_2_2, and the silver sword and shield for Stage_3_2. The private handlers pass
 * animation completion on to CombinePlayerCtrl and play sounds through this object's AudioSource.
 */
using UnityEngine;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Combine
{
    /// <summary>
    /// フルーツ結合ステージのいっとはちゃんモデルコントローラ。
    /// </summary>
    public class CombineIttoCtrl : MonoBehaviour
    {
        #region 変数
        [SerializeField]
        public CombinePlayerCtrl combinePlayerCtrl;

        [SerializeField]
        public GameObject objSwordWood;
        [SerializeField]
        public GameObject objSwordHammer;
        [SerializeField]
        public GameObject objSwordSilver;
        [SerializeField]
        public GameObject objArmorShoesR;
        [SerializeField]
        public GameObject objArmorShoesL;
        [SerializeField]
        public GameObject objArmorHelmet;
        [SerializeField]
        public GameObject objArmorShield;

        [SerializeField]
        public AudioClip clipIttoWalk;

        #endregion 変数

        #region メソッド
        private void Start()
        {
            // In Stage_2_2 and Stage_3_2 the shoes are switched on here and
            // SetActiveWeaponAndArmor never toggles them, so they stay visible from the start; any
            // other stage keeps every piece as it was placed in the scene.
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_2:
                    Destroy(objSwordHammer);
                    Destroy(objSwordSilver);
                    Destroy(objArmorHelmet);
                    Destroy(objArmorShield);
                    objArmorShoesR.SetActive(false);
                    objArmorShoesL.SetActive(false);

                    break;
                case StageIdManager.StageIdEnum.Stage_2_2:
                    Destroy(objSwordWood);
                    Destroy(objSwordSilver);
                    Destroy(objArmorShield);
                    objArmorShoesR.SetActive(true);
                    objArmorShoesL.SetActive(true);

                    break;
                case StageIdManager.StageIdEnum.Stage_3_2:
                    Destroy(objSwordWood);
                    Destroy(objSwordHammer);
                    Destroy(objArmorHelmet);
                    objArmorShoesR.SetActive(true);
                    objArmorShoesL.SetActive(true);

                    break;
            }

            // Runs after the destroy calls but touches only the pieces kept for this stage, so no
            // destroyed object is referenced.
            SetActiveWeaponAndArmor(false);
        }

        /// <summary>
        /// アニメーション再生が完了したことをを再生アニメーション名前を指定して知らせる。
        /// </summary>
        /// <param name="name"></param>
        private void SetAnimationOver(string name)
        {
            // Forwards the finished clip's name; CombinePlayerCtrl clears its IsPlaying flag and
            // treats PutFruits as the end of the opening.
            combinePlayerCtrl.SetAnimationOver(name);
        }

        /// <summary>
        /// 武器を表示、防具を表示
        /// </summary>
        public void SetActiveWeaponAndArmor(bool isShow)
        {
            // Must match the switch in Start: each case toggles only objects that survived there,
            // so a stage added to one switch needs the same pieces kept in the other.
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_2:
                    objSwordWood.SetActive(isShow);
                    objArmorShoesR.SetActive(isShow);
                    objArmorShoesL.SetActive(isShow);
                    break;
                case StageIdManager.StageIdEnum.Stage_2_2:
                    objSwordHammer.SetActive(isShow);
                    objArmorHelmet.SetActive(isShow);
                    break;
                case StageIdManager.StageIdEnum.Stage_3_2:
                    objSwordSilver.SetActive(isShow);
                    objArmorShield.SetActive(isShow);
                    break;
            }
        }

        /// <summary>
        /// ↳
        /// AnimationClipイベントを設定するための、いっとはちゃんが歩く音を鳴らす。
        /// </summary>
        private void PlayClipIttoWalk()
        {
            // Without an AudioSource on this object the sound is silently skipped.
            if (this.GetComponent<AudioSource>() != null)
            {
                this.GetComponent<AudioSource>().PlayOneShot(clipIttoWalk);
            }
        }

        /// <summary>
        /// ↳
        /// AnimationClipイベントを設定するための、指定したオーディオクリップを鳴らす。
        /// </summary>
        /// <param name="audioClip"></param>
        private void PlayClip(AudioClip audioClip)
        {
            if (this.GetComponent<AudioSource>() != null)
            {
                this.GetComponent<AudioSource>().PlayOneShot(audioClip);
            }
        }

        #endregion メソッド

    }
}
