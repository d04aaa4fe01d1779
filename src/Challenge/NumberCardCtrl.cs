/*
 * A number card that acts as one bit. Each tap toggles isSelect, lifts the card to y 24 while
 * selected and shows 1 or 0. After each toggle it asks cardCtrl to play the push sound and
 * re-check the accept button, so both calls see the new state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Challenge
{
    public class NumberCardCtrl : MonoBehaviour
    {
        [HideInInspector] public bool isSelect;
		public CardCtrl		cardCtrl;
		public Text         textBit;

        public void Init()
        {
            isSelect = false;
            transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
            textBit.text = "0";
        }

        public void OnTap()
        {
            isSelect = !isSelect;
            transform.localPosition = new Vector3(transform.localPosition.x, isSelect ? 24 : 0, transform.localPosition.z);
            if (textBit != null)
            {
                textBit.text = isSelect ? "1" : "0";
            }

			// SEを鳴らす
			cardCtrl.PlayCardPush(isSelect);

			// OKボタンのactive/inactive切り替え
			cardCtrl.SetAcceptButtonInteractable();
		}
    }
}
