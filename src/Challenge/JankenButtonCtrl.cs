/*
 * A janken choice button that records whether it is selected. While selected it lifts itself to 24
 * on the local y axis, and it drops back to 0 when cleared, keeping x and z.
 */
using UnityEngine;

namespace TELRIRIX.ProgLink.Challenge
{
    public class JankenButtonCtrl : MonoBehaviour
    {
        private bool _isSelect;
        public bool IsSelect
        {
            get { return _isSelect; }
            set
            {
                _isSelect = value;
                // ボタンを押した時に少し上に移動する
                transform.localPosition = new Vector3(transform.localPosition.x, _isSelect ? 24 : 0, transform.localPosition.z);
            }
        }
    }
}
