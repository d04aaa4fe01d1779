using UnityEngine;

namespace TELRIRIX.ProgLink.Combine
{
    /// <summary>
    /// 実の汚れの表示（ステージ3-2のみ）
    /// </summary>
    public class FruitDustCtrl : MonoBehaviour
    {
        /// <summary>
        /// 汚れを消す
        /// </summary>
        public void HideFruitDust()
        {
            // The object is only deactivated and stays in the scene, so SetActive(true) can show
            // it again.
            gameObject.SetActive(false);
        }
    }
}
