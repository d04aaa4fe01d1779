/*
 * Runs a countdown on a button. Init disables the button and sets the fill above full, and
 * ShowButtonAndStartTimer starts the timer. Update then enables the button, drains the image fill
 * each frame, and reports a timeout to the parent panel once the fill reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Challenge
{
    public class AttackDefenseButtonCtrl : MonoBehaviour
    {
        public PanelAttackDefenseButtonsCtrl panelAtkDefButtonsCtrl;

        private Image _image;
        private Button _button;

        /// <summary>
        /// Starting at 1.2 and draining half a unit per second gives 2.4 seconds in total, and for
        /// the first 0.4 of them the image looks full because Image.fillAmount clamps to 1.
        /// </summary>
        private float _fillAmount = 1.2f;
        private bool _isTimerStart;

        private void Awake()
        {
            _image = GetComponent<Image>();
            _button = GetComponent<Button>();
        }

        public void Init()
        {
            _isTimerStart = false;
            _fillAmount = 1.2f;
            _image.fillAmount = _fillAmount;
            _button.interactable = false;
        }

        private void Update()
        {
            if (_isTimerStart)
            {
                GetComponent<Button>().interactable = true;
                _fillAmount -= Time.deltaTime / 2;

                if (_fillAmount <= 0)
                {
                    _fillAmount = 0;
                    panelAtkDefButtonsCtrl.TimeoutAttackDefenseButton();
                }

                _image.fillAmount = _fillAmount;
            }
        }

        public void ShowButtonAndStartTimer()
        {
            _isTimerStart = true;
        }
    }
}
