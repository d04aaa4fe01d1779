/*
 * Sets the animator's "Idol" trigger on `Init` and its "Gakuburu" trigger on request.
 */
using UnityEngine;

namespace TELRIRIX.ProgLink.Common
{
    public class NewVirusCtrl : MonoBehaviour
    {
        [SerializeField] Animator animator;

        //-------------------------------------------------

        public void Init()
        {
            animator.SetTrigger("Idol");
        }

        public void AnimationGakuburu()
        {
           animator.SetTrigger("Gakuburu");
        }
    }
}
