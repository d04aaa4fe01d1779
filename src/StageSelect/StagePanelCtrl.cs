/*
 * Drives one stage panel on the stage select screen. Start shows the name of the
 * inspector-assigned stageId and puts the Animator in its locked state. UnlockStagePanel and
 * LockStagePanel switch the look. Unlocking also updates the stage's stored status in
 * StageIdManager. ShowCrown and ShowBaseImage set which images are visible. LoadScene makes this
 * panel's stage the current one in StageIdManager and asks StageSelectUICtrl to open the level
 * view for it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.StageSelect {
    public class StagePanelCtrl : MonoBehaviour
    {
        [SerializeField]
        public StageIdManager.StageIdEnum stageId;

        public StatusType Status { get; set; } = StatusType.Locked;

        public Animator animator;

        public AudioClip clipUnlock;

        [SerializeField]
        private GameObject objImageEmpty;

        [SerializeField]
        private Image imageBase;

        [SerializeField]
        private Image imageEmpty;

        [SerializeField]
        private GameObject objImageCrownBronze;
        [SerializeField]
        private GameObject objImageCrownSilver;
        [SerializeField]
        private GameObject objImageCrownGold;

        [SerializeField]
        private TextMeshProRuby tmprStageName;

        // Start is called before the first frame update
        private void Start()
        {
            tmprStageName.Text = StageIdManager.GetStageName(stageId);

            //初期状態はロック
            animator.SetTrigger("Lock");
        }

        /// <summary>
        /// パネルの状態をロック解除にする
        /// </summary>
        public void UnlockStagePanel(bool isAnimation)
        {
            // IsAnimation is set before the Unlock trigger fires, so the transition taken on that
            // trigger can already read it.
            animator.SetBool("IsAnimation", isAnimation);
            animator.SetTrigger("Unlock");
            StageIdManager.SetStageStatusUnLockFirstToUnLock(stageId);
        }

        /// <summary> 
        /// パネルの状態をロックに戻す
        /// </summary>
        public void LockStagePanel()
        {
            // Plays the Idol state directly, skipping any transition, rather than firing a trigger
            // as locking in Start does.
            animator.Play("Idol");
        }

        /// <summary>
        /// アニメーション用のサウンドを再生
        /// </summary>
        public void PlaySoundUnlock()
        {
            GetComponent<AudioSource>().PlayOneShot(clipUnlock);
        }

        /// <summary>
        /// タップされたらステージレベル選択画面を開く
        /// </summary>
        private void LoadScene()
        {
            // The shared current stage id is written first, because ShowStageLevel receives it
            // from StageIdManager.NowStageId.
            StageIdManager.NowStageId = this.stageId;
            StageSelectUICtrl.instance.ShowStageLevel(StageIdManager.NowStageId);
        }

        /// <summary>
        /// 手前に移動する
        /// </summary>
        public void SetAsLastSibling()
        {
            this.transform.SetAsLastSibling();
        }

        /// <summary>
        /// クリア時つける王冠を表示
        /// </summary>
        public void ShowCrown(int level)
        {
            // Level 1, 2 or 3 shows bronze, silver or gold; any other value, such as 0, hides all
            // three crowns.
            objImageCrownBronze.SetActive(level == 1);
            objImageCrownSilver.SetActive(level == 2);
            objImageCrownGold.SetActive(level == 3);
        }

        /// <summary>
        /// ステージパネルのUIを表示
        /// </summary>
        public void ShowBaseImage(bool isShow)
        {
            imageBase.enabled = isShow;
            // The name stays visible in both modes, and the empty placeholder is shown exactly
            // when the base image is hidden.
            tmprStageName.gameObject.SetActive(true);
            objImageEmpty.SetActive(!isShow);
        }

        /// <summary>
        /// ステージパネルの状態
        /// </summary>
        public enum StatusType { None, Locked, Unlocked, Cleared, Special }
    }
}
