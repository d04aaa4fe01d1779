/*
 * Shows a speech balloon with an order text and keeps a normal copy and an optional reversed copy
 * in sync. It chooses between the two by height and plays a sound that depends on the text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Common
{
    public class OrderDisplayCtrl : MonoBehaviour
    {
        [SerializeField] TextMeshProRuby tmprOrder;
        public Image imageOrder;
        public Image imageX;

        [SerializeField] TextMeshProRuby tmprOrderReverse;
        public Image imageOrderReverse;
        public Image imageXReverse;

        public AudioSource audioSource;
        public AudioClip clipOK;
        [SerializeField] AudioClip clipOK_Long;
        public AudioClip clipNG;

        public GameObject objNormal;
        public GameObject objReverse;


        /// <summary>
        /// Rechecks the balloon choice every frame, but only when a reversed balloon exists.
        /// </summary>
        void Update()
        {
            if (objReverse != null) {
                SetActiveBalloon();
            }
        }

        public void SetText(string text, bool isShowImage = true, bool isShowImageX = false)
        {
            tmprOrder.Text = text;
            imageOrder.enabled = isShowImage;
            imageX.enabled = isShowImageX;

            if (objReverse != null) {
                tmprOrderReverse.Text = text;
                imageOrderReverse.enabled = isShowImage;
                imageXReverse.enabled = isShowImageX;
                SetActiveBalloon();
            }
        }

        /// <summary>
        /// Two or more lines lower the threshold from 260 to 240. With the parent's offsetMax.y at
        /// 250, one line keeps the normal balloon and two lines switch to the reversed one.
        /// </summary>
        void SetActiveBalloon()
        {
            float yMax = transform.parent.GetComponent<RectTransform>().offsetMax.y;

            int lineCount = tmprOrder.Text.Split('\n').Length;
            float yLine = 260f;
            if (2 <= lineCount) {
                yLine = 240f;
            }

            bool isReverse = yLine < yMax;
            objNormal.SetActive(!isReverse);
            objReverse.SetActive(isReverse);
        }

        /// <summary>
        /// The NG clip wins whenever the X image is shown; otherwise text of 10 characters or more
        /// gets the long OK clip.
        /// </summary>
        void PlaySE()
        {
            AudioClip clip = clipOK;
            if (imageX.enabled) {
                clip = clipNG;
            }
            else if (10 <= tmprOrder.Text.Length) {
                clip = clipOK_Long;
            }

            audioSource.PlayOneShot(clip);
        }

        void DestroySelf()
        {
            Destroy(this.gameObject);
        }
    }
}
