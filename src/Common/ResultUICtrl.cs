/*
 * Shows the win or lose result panel for a stage and closes it again. ShowResult locks the stage
 * control panel, hides both panels and writes the stage name into both. After waitTime it shows
 * the matching panel with its sound and schedules OnClose 4.5 seconds later. OnClose fades out,
 * then unlocks the panel and destroys this object. OnCloseSuccessUI does the same without the
 * fade, except on Tutorial_1, where it loads Title or StageSelect. All delays go through one
 * wait-then-callback coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace TELRIRIX.ProgLink.Common
{
    public class ResultUICtrl : MonoBehaviour
    {
        [SerializeField] ResultWinUICtrl resultWinUICtrl;
        public GameObject objResultLoseUI;

        public Text textResultWinUI_StageName;
        public Text textResultLoseUI_StageName;

        [SerializeField] AudioClip clipWin;
        [SerializeField] AudioClip clipLose;

        public void OnClose()
        {
            GetComponent<Animator>().Play("FadeOut");
            // If this object is destroyed before the half second ends, its coroutines stop and the
            // callback never runs.
            StartCoroutine(Coroutine(0.5f, () => {
                if (StageUICtrl.instance != null)
                {
                    StageUICtrl.instance.LockControlPanel(false);
                }
                Destroy(gameObject);
            }));
        }

        public void OnCloseSuccessUI()
        {
            StartCoroutine(Coroutine(0.5f, () => {
                // On the Tutorial stage a win goes back to the screen the player came from instead
                // of returning to the stage, so the panel is left locked.
                if (StageIdManager.NowStageId == StageIdManager.StageIdEnum.Tutorial_1)
                {
                    if (StageIdManager.NowPreviousStatus == StageIdManager.PreviousStatusEnum.Title)
                    {
                        SceneManager.LoadScene("Title");
                    }
                    else
                    {
                        SceneManager.LoadScene("StageSelect");
                    }
                }
                else
                {
                    if (StageUICtrl.instance != null)
                    {
                        StageUICtrl.instance.LockControlPanel(false);
                    }
                    Destroy(gameObject);
                }
            }));
        }

        /// <summary>
        /// WaitForSeconds counts scaled time, so every delay here halts while timeScale is 0 and
        /// runs faster at higher scales.
        /// </summary>
        IEnumerator Coroutine(float waitTime, System.Action action)
        {
            yield return new WaitForSeconds(waitTime);
            action();
        }

        public void ShowResult(bool isSuccess, string stageName, float waitTime, bool isShowNextStageMessage, bool isShowAdditionStageMessage)
        {
            if (StageUICtrl.instance != null)
            {
                StageUICtrl.instance.LockControlPanel(true);
            }
            // Both panels stay hidden during waitTime, and the delayed callback then picks one.
            resultWinUICtrl.Hide();
            objResultLoseUI.SetActive(false);

            textResultWinUI_StageName.text = stageName;
            textResultLoseUI_StageName.text = stageName;

            StartCoroutine(Coroutine(waitTime, () => {

                if (isSuccess)
                {
                    resultWinUICtrl.Show(isShowNextStageMessage, isShowAdditionStageMessage);
                    objResultLoseUI.SetActive(false);
                    GetComponent<AudioSource>().PlayOneShot(clipWin);
                }
                else
                {
                    resultWinUICtrl.Hide();
                    objResultLoseUI.SetActive(true);
                    GetComponent<AudioSource>().PlayOneShot(clipLose);
                }

                // Closes the panel automatically 4.5 s after the result appears. A manual close
                // destroys the object first, and that stops this pending call.
                StartCoroutine(Coroutine(4.5f, () => {
                    OnClose();
                }));
            }));
        }
    }
}
