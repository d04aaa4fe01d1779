/*
 * Drives the heart gauge UI: the HP number, two fill images kept in step, a damage label, and
 * shield and Otetuki overlays that hide themselves after a delay. SetMaxHP or Reset must run
 * before HP is assigned, because the HP setter divides by maxHP to get the fill ratio. The shield
 * and Otetuki overlays are switched off again by the shared Coroutine helper.
 */
using TELRIRIX.ProgLink.Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Challenge
{
    public class HeartGageCtrl : MonoBehaviour
    {
        public Image heartImage;
        public Text heartText;
        public Animator animator;

        public Text hitDamageText;

        public Image imageShield;

        public Image imageLivesColor;
        public Image imageLivesLights;

        [SerializeField]
        Transform transformSpider;

        [SerializeField]
        GameObject objNoContestPanel;

        [SerializeField]
        GameObject objOtetukiPanel;

        /// <summary>
        /// Denominator of the fill ratio; it stays 0 until SetMaxHP or Reset sets it.
        /// </summary>
        private int maxHP;
        private int hp;  //残りのHP

        /// <summary>
        /// ハート最大数セット
        /// </summary>
        /// <param name="hp">最大数</param>
        public void SetMaxHP(int hp)
        {
            maxHP = hp;
            this.HP = hp;
        }

        /// <summary>
        /// HPプロパティ
        /// </summary>
        public int HP
        {
            get { return hp; }
            set
            {
                hp = value;
                // Fill is remaining over maximum, e.g. hp 3 with maxHP 5 gives 0.6; the lights
                // image copies the color image's value.
                imageLivesColor.fillAmount = (float)hp / (float)maxHP;
                imageLivesLights.fillAmount = imageLivesColor.fillAmount;
                heartText.text = hp.ToString();
            }
        }

        /// <summary>
        /// Unlike SetMaxHP, writes the field directly and forces both fills to full, then hides the
        /// shield and both optional panels.
        /// </summary>
        public void Reset(int hp)
        {
            maxHP = hp;
            this.hp = hp;
            heartText.text = this.hp.ToString();
            imageLivesColor.fillAmount = 1;
            imageLivesLights.fillAmount = 1;
            imageShield.enabled = false;
            // Both panels are optional serialized references, so each use checks them for null.
            if(objNoContestPanel != null)
            {
                objNoContestPanel.SetActive(false);
            }
            if (objOtetukiPanel != null)
            {
                objOtetukiPanel.SetActive(false);
            }
        }

        void Start()
        {
            // Starts with an empty damage label and hidden overlays, so nothing shows before the
            // first hit.
            hitDamageText.text = "";
            imageShield.enabled = false;
            if (objNoContestPanel != null)
            {
                objNoContestPanel.SetActive(false);
            }
            if (objOtetukiPanel != null)
            {
                objOtetukiPanel.SetActive(false);
            }
        }

        /// <summary>
        /// ダメージ表示
        /// </summary>
        /// <param name="hitDamage">ダメージ</param>
        public void ShowHitDamageText(int hitDamage)
        {
            if (transformSpider != null)
            {
                // On Stage_1_3 the damage label's parent moves to the spider's screen position,
                // converted from world space through the main camera.
                if (StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_1_3)
                {
                    hitDamageText.transform.parent.position = RectTransformUtility.WorldToScreenPoint(Camera.main, transformSpider.position);
                }
            }
            // The rich-text size tag draws the heading smaller, on its own line above the number.
            hitDamageText.text = "<size=24>ダメージ\n</size>" + hitDamage;
            hitDamageText.GetComponent<Animator>().SetTrigger("Damage");
        }

        /// <summary>
        /// 攻撃を防がれた
        /// </summary>
        /// <param name="time"></param>
        public void ShowShield(float time)
        {
            imageShield.enabled = true;
            // Each call starts its own timer, so when calls overlap, whichever timer finishes
            // first hides the shield.
            StartCoroutine(Coroutine(time, () =>
            {
                imageShield.enabled = false;
            }));
        }

        /// <summary>
        /// Waits waitTime seconds of scaled game time, then runs the callback.
        /// </summary>
        IEnumerator Coroutine(float waitTime, System.Action action)
        {
            yield return new WaitForSeconds(waitTime);
            action();
        }

        /// <summary>
        /// おてつき状態
        /// </summary>
        public void ShowOtetukiPanel()
        {
            if (objOtetukiPanel != null)
            {
                objOtetukiPanel.SetActive(true);
            }
            // Hides the panel after a fixed 2 seconds; the null check is repeated because the
            // callback runs later.
            StartCoroutine(Coroutine(2f, () =>
            {
                if (objOtetukiPanel != null)
                {
                    objOtetukiPanel.SetActive(false);
                }
            }));
        }
    }
}
