/*
 * Plays the character's performances in the combine stage. Play maps an ActionId to animator
 * triggers, shows the order line for most actions and sets IsPlaying. IsPlaying stays true until
 * an animation reports completion through SetAnimationOver or Init resets it. A completion named
 * PutFruits is passed on to CombineObjectsCtrl to end the opening, and Success also drives both
 * making-unit animators and uses timed coroutines for the equip effect and the equipment reveal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Combine
{
    /// <summary>
    /// 結合ステージのRobo演出Prefabを制御するスクリプト
    /// </summary>
    public class CombinePlayerCtrl : MonoBehaviour
    {
        public enum ActionId
        {
            PutFrontItem,
            TakeItem,
            PutLeft,
            PutRight,
            Defend,
            Walk,
            Backflip,
            Polish,
            Success,
            Failure,
            EatFruit,
            ShakeHead,
        }

        [SerializeField]
        private KotonohaViewerCtrl kotonohaViewerCtrl;

        [SerializeField]
        public Animator animatorMakingUnitA;
        [SerializeField]
        public Animator animatorMakingUnitB;

        [SerializeField]
        public Animator ittoVer4Animator; //いっとはちゃんver4用のアニメータ―

        [SerializeField]
        public CombineIttoCtrl combineIttoCtrl;

        /// <summary>
        /// いっとはちゃんの装備強化エフェクト
        /// </summary>
        [SerializeField]
        public GameObject effectEquip;


        [SerializeField]
        public CombineObjectsCtrl combineObjectsCtrl;

        /// <summary>
        /// Read by CombineObjectsCtrl.IsPlayingAnimation to tell whether this unit is still busy.
        /// </summary>
        public bool IsPlaying
        {
            get;
            set;
        }

        // Start is called before the first frame update
        void Start()
        {
            this.Init();
        }

        /// <summary>
        /// Also called from CombineObjectsCtrl.Init, so every stage reset sends the Init trigger,
        /// hides the equipment and clears IsPlaying.
        /// </summary>
        public void Init()
        {
            this.ittoVer4Animator.SetTrigger("Init");
            this.combineIttoCtrl.SetActiveWeaponAndArmor(false);

            this.IsPlaying = false;
        }

        public void Play(ActionId actionId, string kotonohaName, bool isShowX = false)
        {
            // Set before the switch; PutFrontItem, Success and Failure show no order line, and
            // only a value outside the listed cases clears the flag again at once.
            this.IsPlaying = true;
            switch (actionId)
            {
                case ActionId.PutFrontItem:
                    this.ittoVer4Animator.SetTrigger("PutFront");
                    break;
                case ActionId.TakeItem:
                    this.AnimateTakeItem(kotonohaName, isShowX);
                    break;
                case ActionId.PutLeft:
                    this.AnimatePutLeft(kotonohaName, isShowX);
                    break;
                case ActionId.PutRight:
                    this.AnimatePutRight(kotonohaName, isShowX);
                    break;
                case ActionId.Defend:
                    this.ShowOrder(kotonohaName, isShowX);
                    this.ittoVer4Animator.SetTrigger("Defend");
                    break;
                case ActionId.Walk:
                    this.ShowOrder(kotonohaName, isShowX);
                    this.ittoVer4Animator.SetTrigger("Walk");
                    break;
                case ActionId.Backflip:
                    this.ShowOrder(kotonohaName, isShowX);
                    this.ittoVer4Animator.SetTrigger("Backflip");
                    break;
                case ActionId.Polish:
                    this.ShowOrder(kotonohaName, isShowX);
                    this.ittoVer4Animator.SetTrigger("Polish");
                    break;
                case ActionId.Success:
                    AnimateSuccess();
                    break;
                case ActionId.Failure:
                    AnimateFailure();
                    break;
                case ActionId.EatFruit:
                    this.ShowOrder(kotonohaName, isShowX);
                    this.ittoVer4Animator.SetTrigger("EatFruits");
                    break;
                case ActionId.ShakeHead:
                    this.ShowOrder(kotonohaName, isShowX);
                    this.ittoVer4Animator.SetTrigger("ShakeHead");
                    break;
                default:
                    this.IsPlaying = false;
                    break;
            }
        }

        /// <summary>
        /// ↳
        /// ※ CombineIttoCtrl から呼ばれる。
        /// 
        /// アニメーションの再生が完了したことを知らせるコールバック。
        /// </summary>
        /// <param name="name"></param>
        public void SetAnimationOver(string name)
        {
            this.IsPlaying = false;
            // Only this name ends the opening; any other name just clears IsPlaying.
            if (name == "PutFruits")
            {
                Debug.Log("オープニングアニメーション再生完了処理を行う");
                this.combineObjectsCtrl.FinishOpeningAnimation();
            }
        }

        private void AnimateTakeItem(string kotonohaName, bool isShowX)
        {
            ShowOrder(kotonohaName, isShowX);
            this.ittoVer4Animator.SetTrigger("TakeItem");
        }

        private void AnimatePutLeft(string kotonohaName, bool isShowX)
        {
            ShowOrder(kotonohaName, isShowX);
            this.ittoVer4Animator.SetTrigger("PutLeft");
        }

        private void AnimatePutRight(string kotonohaName, bool isShowX)
        {
            ShowOrder(kotonohaName, isShowX);
            this.ittoVer4Animator.SetTrigger("PutRight");
        }

        private void AnimateSuccess()
        {
            this.animatorMakingUnitA.SetTrigger("Wear");
            this.animatorMakingUnitB.SetTrigger("Wear");
            this.ittoVer4Animator.SetTrigger("Clear");
            // At 1.5 seconds an effect is spawned as a child one unit above this object and
            // removed 4 seconds later, and the equipment appears at 2 seconds; both waits stop if
            // this object is disabled or destroyed first.
            StartCoroutine(Coroutine(1.5f, () => {

                GameObject obj = Instantiate(effectEquip, transform);
                obj.transform.Translate(Vector3.up);
                Destroy(obj, 4f);
            }));
            StartCoroutine(Coroutine(2f, () => {
                combineIttoCtrl.SetActiveWeaponAndArmor(true);
            }));
        }

        private void AnimateFailure()
        {
            this.ittoVer4Animator.SetTrigger("Fail");
        }


        /// <summary>
        /// ↳
        /// リンクル編集からセリフ表示フレームのパーツを取得して
        /// セリフ表示名を指定すると、テキスト表示をする。
        /// </summary>
        /// <param name="kotonohaName"></param>
        private void ShowOrder(string kotonohaName, bool isShowX = false)
        {
            this.kotonohaViewerCtrl.ShowOrder(kotonohaName, isShowX);
        }

        /// <summary>
        /// WaitForSeconds follows scaled time, so a time scale of 0 holds the action back.
        /// </summary>
        IEnumerator Coroutine(float waitTime, System.Action action)
        {
            yield return new WaitForSeconds(waitTime);
            action();
        }
    }
}
