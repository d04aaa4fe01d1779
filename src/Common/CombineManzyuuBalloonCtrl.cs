/*
 * Sets a balloon's text through `TextMeshProRuby`, and `DestroySelf` removes the balloon's whole
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Common
{
    public class CombineManzyuuBalloonCtrl : MonoBehaviour
    {
        [SerializeField] TextMeshProRuby tmprOrder = null;

        /// <summary>
        /// インスペクターから指定するとコールバック関数
        /// </summary>
        private void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void SetText(string text, bool isShowImage = true, bool isShowImageX = false)
        {
            tmprOrder.Text = text;
        }
    }
}
