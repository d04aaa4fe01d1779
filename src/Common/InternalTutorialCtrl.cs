/*
 * Keeps a tutorial object hidden, then shows it four seconds after Start, but only when the
 * current stage's scene name is "Combine".
 */
using UnityEngine;

namespace TELRIRIX.ProgLink.Common
{
    public class InternalTutorialCtrl : MonoBehaviour
    {
        [SerializeField] private GameObject objInternalTutorialCombine;

        void Start()
        {
            objInternalTutorialCombine.SetActive(false);
            if (StageIdManager.GetSceneName(StageIdManager.NowStageId) == "Combine")
            {
                if (StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_3_2)
                {
                    // On Stage_3_2 the local position is replaced with (60, 0, 0) before the
                    // object appears.
                    objInternalTutorialCombine.transform.localPosition = Vector3.right * 60;
                }
                // Invoke finds the method by its name string and waits in scaled time, so the
                // delay stretches while timeScale is 0.
                Invoke("InvoidSetActive", 4.0f);
            }
        }

        void InvoidSetActive()
        {
            objInternalTutorialCombine.SetActive(true);
        }
    }
}
