/*
 * Fills a review card for one question with its title, a 1-based question number, the question,
 * the right answer and the explanation lines, then activates the card. The close button
 * deactivates it after a 0.3 second Invoke delay, while Hide deactivates it at once.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace TELRIRIX.ProgLink.Literacy
{
    public class PanelDetailCtrl : MonoBehaviour
    {
        [SerializeField] private TextMeshProRuby tmprTitle;
        [SerializeField] private Text textCounter;
        [SerializeField] private TextMeshProRuby tmprQuestion;
        [SerializeField] private TextMeshProRuby tmprAnswer;
        [SerializeField] private TextMeshProRuby tmprExplanation;
   
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            
        }

        public void Show(int index, QuestionData questionData)
        {
            tmprTitle.Text = "<r=ふくしゅう>復習</r>";
            // For example, index 0 shows as "第1問" with the number at size 128.
            textCounter.text = "第<size=128>" + (index + 1).ToString() + "</size>問";
            tmprQuestion.Text = questionData.question;
            tmprAnswer.Text = questionData.rightAnswer;
            tmprExplanation.Text = "";
            // Each explanation entry is followed by a newline, the last one included. Empty
            // explanations leave the text empty.
            foreach (var s in questionData.explanation)
            {
                tmprExplanation.Text += s + "\n";
            }
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnClosePanelDetail()
        {
            // Invoke finds the method by its string name, so renaming ClosePanelDetail would stop
            // this call working without a compile error.
            Invoke("ClosePanelDetail", 0.3f);
        }

        private void ClosePanelDetail()
        {
            gameObject.SetActive(false);
        }

    }
}
