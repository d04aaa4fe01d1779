/*
 * Drives tutorial overlay panels and the skip button's exit. Each NextPageCtrl panel, once
 * enabled, hands over to its linked panel after five seconds or on a GoNextPage call, while
 * TutorialUICtrl.FocusOnUI shows only the panel whose PageId matches. Panel changes happen only in
 * stage Tutorial_1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELRIRIX.ProgLink.Common;
using TELRIRIX.ProgLink.ProgramForm;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Collect
{
    public class NextPageCtrl : MonoBehaviour
    {
        [SerializeField]
        public TutorialUICtrl.TutorialPageId PageId;
        [SerializeField]
        GameObject objNextPage;

        void OnEnable()
        {
            if( objNextPage != null )
            {
                // Each enable schedules a fresh timed advance; panels without a next page stay
                // until hidden.
                Invoke("GoNextPage", 5.0f);
            }
        }

        public void GoNextPage()
        {
            // Cancelling first stops a manual call and the pending timer from advancing twice.
            CancelInvoke("GoNextPage");

            if(StageIdManager.NowStageId == StageIdManager.StageIdEnum.Tutorial_1 && objNextPage != null)
            {
                objNextPage.SetActive(true);
            }
            // The panel hides itself even outside Tutorial_1, where no next panel is shown.
            gameObject.SetActive(false);                
        }

        public void Show(bool isShow = true)
        {
            gameObject.SetActive(isShow);
        }
    }

    public class TutorialUICtrl : MonoBehaviour
    {
        public enum TutorialPageId
        {
            None,
            PanelEx00,
            PanelEx01,
            PanelEx02,
            PanelEx03,
            PanelEx04,
            PanelEx05,
            PanelEx06,
            PanelEx07,
            PanelEx08
        }

        [SerializeField]
        List<NextPageCtrl> listNextPageCtrl;

        [SerializeField]
        Text textSkipButton;
        [SerializeField]
        Text textCloseButton;

        [HideInInspector]
        public static TutorialUICtrl instance;

        void Awake()
        {
            // インスタンスを生成
            if( instance == null )
	        {
                // Only the first instance to wake is kept; later ones leave the static reference
                // alone.
                instance = this;
	        }
        }

        void Start()
        {
            textSkipButton.enabled = true;
            textCloseButton.enabled = false;
        }

        IEnumerator Coroutine(float waitTime, Action action)
        {
            yield return new WaitForSeconds(waitTime);
            action();
        }

        void ShowPanelBlocker(TutorialPageId pageId)
        {
            foreach (var obj in listNextPageCtrl)
            {
                // Every listed panel is set, so None or an unlisted id hides all of them.
                obj.Show(obj.PageId == pageId);
            }
        }

        public void FocusOnUI(TutorialPageId pageId)
        {
            if(StageIdManager.NowStageId != StageIdManager.StageIdEnum.Tutorial_1)
            {
                return;
            }
            
            // PanelEx04 appears only when AssembleRoot's main function holds exactly three
            // children; otherwise the current panels stay as they are.
            if (pageId == TutorialUICtrl.TutorialPageId.PanelEx04 &&
                GameObject.Find("AssembleRoot").GetComponent<AssembleRootCtrl>().GetMainFunctionChildCount() != 3)
            {
                return;
            }
            ShowPanelBlocker(pageId);
        }

        // ボタンを押すとスキップになる
        public void OnSkipButton()
        {
            Invoke("LoadStageSelectScene", 0.5f);
        }

        void LoadStageSelectScene()
        {
            // Coming from Title returns there; any other previous status goes to StageSelect.
            if (StageIdManager.NowPreviousStatus == StageIdManager.PreviousStatusEnum.Title)
            {
                SceneManager.LoadScene("Title");
            }
            else
            {
                SceneManager.LoadScene("StageSelect");
            }
        }

        public void ShowCloseButton()
        {
            textSkipButton.enabled = false;
            // The opposite of the state Start sets.
            textCloseButton.enabled = true;
        }
    }
}
