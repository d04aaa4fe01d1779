/*
 * Test hooks that spawn the result UI prefab and show a success or failure at once. Each uses zero
 * delay, a fixed stage name and both message flags set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Common
{
    public class ResultUITest : MonoBehaviour
    {
        public GameObject publicResultUI;

        public void PopSuccess()
        {
            GameObject obj = Instantiate(publicResultUI);
            ResultUICtrl resultUICtrl = obj.GetComponent<ResultUICtrl>();
            resultUICtrl.ShowResult(true, "ステージ名", 0f, true, true);
        }

        public void PopFailed()
        {
            GameObject obj = Instantiate(publicResultUI);
            ResultUICtrl resultUICtrl = obj.GetComponent<ResultUICtrl>();
            resultUICtrl.ShowResult(false, "ステージ名", 0f, true, true);
        }
    }
}
