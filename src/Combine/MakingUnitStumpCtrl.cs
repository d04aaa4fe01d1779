/*
 * Animates the base a stand sits on and shows the decoration for the current stage. `Start` stores
 * the panel's colour and turns on only the item object for Stage_1_2, Stage_2_2 or Stage_3_2, or
 * all three on any other stage. `Update` pulses the panel's brightness from that stored colour.
 * `SetAnimationOver` clears `IsPlaying` on the parent's `MakingUnitCtrl`.
 */
using UnityEngine;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Combine
{
    /// <summary>
    /// メイキングユニットの台
    /// </summary>
    public class MakingUnitStumpCtrl : MonoBehaviour
    {
        public MeshRenderer meshRendererPanel;
        private Color colorBase;

        public GameObject objItemSand;
        public GameObject objItemSnow;
        public GameObject objItemGreen;

        //----------------------------------------------------------------------------------

        /// <summary>処理中フラグを外す</summary>
        private void SetAnimationOver()
        {
            // Needs a `MakingUnitCtrl` on the parent transform.
            transform.parent.GetComponent<MakingUnitCtrl>().IsPlaying = false;
        }

        //----------------------------------------------------------------------------------

        private void Start()
        {
            // The base colour is stored once so that every pulse scales from it rather than from
            // the last pulsed colour.
            colorBase = meshRendererPanel.material.color;

            //ステージによって切り替える
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_2:
                    objItemSand.SetActive(true);
                    objItemSnow.SetActive(false);
                    objItemGreen.SetActive(false);
                    break;
                case StageIdManager.StageIdEnum.Stage_2_2:
                    objItemSand.SetActive(false);
                    objItemSnow.SetActive(true);
                    objItemGreen.SetActive(false);
                    break;
                case StageIdManager.StageIdEnum.Stage_3_2:
                    objItemSand.SetActive(false);
                    objItemSnow.SetActive(false);
                    objItemGreen.SetActive(true);
                    break;
                default:
                    // Any stage not listed shows all three objects.
                    objItemSand.SetActive(true);
                    objItemSnow.SetActive(true);
                    objItemGreen.SetActive(true);
                    break;
            }
        }

        private void Update()
        {
            // The sine moves between -1 and 1, so the rate moves between 0 and 2: the panel goes
            // from black to twice its brightness, about every 1.57 seconds. Unscaled time keeps it
            // pulsing while `Time.timeScale` is 0. Alpha stays as stored.
            float colRate = Mathf.Sin(Time.unscaledTime * 4f) + 1f;
            meshRendererPanel.material.color = new Color(colorBase.r * colRate, colorBase.g * colRate, colorBase.b * colRate, colorBase.a);
        }
    }
}
