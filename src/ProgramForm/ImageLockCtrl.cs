/*
 * Shows or hides the Image on this object and the imageTap image together, turning a lock overlay
 * on or off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.ProgramForm
{
    public class ImageLockCtrl : MonoBehaviour
    {
        public Image imageTap;

        public void LockKotonoha()
        {
            GetComponent<Image>().enabled = true;
            imageTap.enabled = true;
        }

        public void UnlockKotonoha()
        {
            GetComponent<Image>().enabled = false;
            imageTap.enabled = false;
        }
    }
}
