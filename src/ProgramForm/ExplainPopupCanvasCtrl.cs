/*
 * Sets the text of a TextMeshProRuby component assigned in the inspector to the message passed in.
 */
using UnityEngine;

namespace TELRIRIX.ProgLink.ProgramForm
{
    public class ExplainPopupCanvasCtrl : MonoBehaviour
    {
        [SerializeField] private TextMeshProRuby tmprExplain;

        public void SetExplainText(string message)
        {
            tmprExplain.Text = message;
        }
    }
}
