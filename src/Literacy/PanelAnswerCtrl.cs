/*
 * Manages the row of answer buttons for a literacy question. SetAnswers loads and orders the
 * choices. The Show and Hide methods put circle or cross marks on buttons after a reply, and a
 * lock overlay blocks input while it is active. A button to mark is found either by matching its
 * displayed text to an answer string or by its index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELRIRIX.ProgLink.Literacy
{
    /// <summary>
    /// 回答パネルを制御するクラス
    /// </summary>
    public class PanelAnswerCtrl : MonoBehaviour
    {
        /// <summary>
        /// ボタンの親
        /// </summary>
        public GameObject objAnswerButtons;
        /// <summary>
        /// 回答ボタンのリスト
        /// </summary>
        public List<ButtonAnswerCtrl> listButtonAnswerCtrl;
        /// <summary>
        /// 入力ロックのオブジェクト
        /// </summary>
        public GameObject objPanelLock;

        /// <summary>
        /// 開始時、ボタンを押せるようにする
        /// </summary>
        private void Start()
        {
            // The lock overlay is switched off at start, so the buttons can be pressed until
            // something locks them again.
            LockAnswerPanel(false);
        }

        /// <summary>
        /// 正解した回答を〇に設定
        /// </summary>
        /// <param name="answer"></param>
        public void ShowAnswerO(string answer)
        {
            // Only the first button whose text equals the answer is marked; if none match, nothing
            // changes.
            foreach (ButtonAnswerCtrl buttonAnswerCtrl in listButtonAnswerCtrl)
            {
                if (buttonAnswerCtrl.textMeshProRubyAnswer.Text == answer)
                {
                    buttonAnswerCtrl.SetOX(ButtonAnswerCtrl.Answer.O);
                    break;
                }
            }
        }

        /// <summary>
        /// indexに応じた回答を×に設定
        /// </summary>
        /// <param name="index"></param>
        public void ShowAnswerX(int index)
        {
            // The index must be a valid position in the button list, or the list indexer throws.
            listButtonAnswerCtrl[index].SetOX(ButtonAnswerCtrl.Answer.X);
        }

        /// <summary>
        /// 不正解だった回答を×に設定
        /// </summary>
        /// <param name="answer"></param>
        public void ShowAnswerX(string answer)
        {
            foreach (ButtonAnswerCtrl buttonAnswerCtrl in listButtonAnswerCtrl)
            {
                if (buttonAnswerCtrl.textMeshProRubyAnswer.Text == answer)
                {
                    buttonAnswerCtrl.SetOX(ButtonAnswerCtrl.Answer.X);
                    break;
                }
            }
        }

        /// <summary>
        /// 〇と×を非表示に設定
        /// </summary>
        public void HideAnswerOX()
        {
            // Clears the mark on every button, for example before the next question.
            for (int i = 0; i < listButtonAnswerCtrl.Count; i++)
            {
                listButtonAnswerCtrl[i].SetOX(ButtonAnswerCtrl.Answer.None);
            }
        }

        /// <summary>
        /// 回答パネルのロック
        /// </summary>
        public void LockAnswerPanel(bool isLock = true)
        {
            objPanelLock.SetActive(isLock);
        }

        /// <summary>
        /// 回答案をボタンにセットする
        /// </summary>
        /// <param name="choices"></param>
        public void SetAnswers(List<string> choices)
        {
            // Shuffle reorders the given list in place and returns it, so the caller's list ends
            // up in the new order.
            choices = Shuffle(choices);
            for (int i = 0; i < listButtonAnswerCtrl.Count; i++)
            {
                // Buttons beyond the number of choices get null text; with 4 buttons and 2
                // choices, buttons 2 and 3 are set to null.
                if (i < choices.Count)
                {
                    listButtonAnswerCtrl[i].SetAnswerText(choices[i]);
                }
                else
                {
                    listButtonAnswerCtrl[i].SetAnswerText(null);
                }
            }
        }

        /// <summary>
        /// 回答ボタンの表示非表示を指定
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowAnswerButtons(bool isShow)
        {
            objAnswerButtons.SetActive(isShow);
        }

        /// <summary>
        /// indexに応じたボタンに表示しているテキストを取得
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string GetButtonName(int index)
        {
            return listButtonAnswerCtrl[index].Text;
        }
        /// <summary>
        /// 問題をシャッフル
        /// </summary>
        /// <param name="listString"></param>
        /// <returns></returns>
        private List<string> Shuffle(List<string> listString)
        {
            // A yes/no question is detected by a circle or cross marker as the first choice. Its
            // order is then fixed to circle then cross, so those buttons always keep the same
            // positions; this needs at least two entries. Any other list gets Count random swaps
            // of two positions.
            if (listString[0] == "<size=92>〇</size>" || listString[0] == "<size=128>✖</size>")
            {
                listString[0] = "<size=92>〇</size>";
                listString[1] = "<size=128>✖</size>";
            }
            else
            {
                for (int i = 0; i < listString.Count; i++)
                {
                    // r1 and r2 can be equal, in which case that swap leaves the list unchanged.
                    int r1 = Random.Range(0, listString.Count);
                    int r2 = Random.Range(0, listString.Count);
                    string temp = listString[r1];
                    listString[r1] = listString[r2];
                    listString[r2] = temp;
                }
            }
            return listString;
        }
    }
}
