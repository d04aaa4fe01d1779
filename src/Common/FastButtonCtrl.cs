/*
 * Drives a hold-to-fast-forward button. Pressing tints the button image, icon and label yellow,
 * sets the global timeScale to 3 and plays the clip of the attached AudioSource once. Releasing,
 * or calling InitTimeScale, tints them white and restores timeScale 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Common
{
    public class FastButtonCtrl : MonoBehaviour
    {
        [SerializeField] Sprite imageEnabledButton;
        [SerializeField] Sprite imageDisabledButton;

        [SerializeField] Image imageButton;
        [SerializeField] Image imageIcon;
        [SerializeField] Text text;

        public void InitTimeScale()
        {
            SetNormalButton();
        }

        public void OnButtonDown()
        {
            SetPressedButton();
        }

        // ボタンを離した時
        public void OnButtonUp()
        {
            SetNormalButton();
        }

        void SetPressedButton()
        {
            imageButton.color = Color.yellow;
            imageIcon.color = Color.yellow;
            text.color = Color.yellow;
            // The game then runs at three times normal speed, and so does everything that uses
            // scaled time. A timeScale set elsewhere in the meantime is replaced by 1 on release.
            Time.timeScale = 3;
            AudioSource audioSource = GetComponent<AudioSource>();
            audioSource.PlayOneShot(audioSource.clip);
        }

        void SetNormalButton()
        {
            imageButton.color = Color.white;
            imageIcon.color = Color.white;
            text.color = Color.white;
            Time.timeScale = 1;
        }
    }
}
