/*
 * Shows or hides the result list by activating its object, and the close button hides it after 0.3
 * seconds.
 */
using UnityEngine;

namespace TELRIRIX.ProgLink.Literacy
{
    public class PanelResultListCtrl : MonoBehaviour
    {

        public void OnClosePanelResultList()
        {
            // The string must stay equal to the method name Hide.
            Invoke("Hide", 0.3f);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

    }
}
