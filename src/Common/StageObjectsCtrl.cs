using UnityEngine;

namespace TELRIRIX.ProgLink.Common
{
    /// <summary>
    /// Base of each stage's object controller. StageCtrl waits on IsPlayingAnimation before it
    /// runs the next step.
    /// </summary>
    public class StageObjectsCtrl : MonoBehaviour
    {
        /// <summary>
        /// アニメーションが再生しているかどうか
        /// </summary>
        /// <returns>アニメーションが再生していたらtrue</returns>
        public virtual bool IsPlayingAnimation()
        {
            return false;
        }

        /// <summary>
        /// Common setup, run first by each stage's own Init. The stages hold no shared state, so
        /// there is nothing to reset here.
        /// </summary>
        public void Init()
        {
        }
    }
}
