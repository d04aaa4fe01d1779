/*
 * Sets up a character's model and exposes sound and animation-end handlers. `Start` destroys the
 * wooden sword and both shoes when the stage is None, Stage_1_1 or Stage_Demo_1.
 * `SetAnimationOver` passes the name on to `collectPlayerCtrl` when one is assigned. The play
 * methods each play one clip through this object's `AudioSource`.
 */
using UnityEngine;
using TELRIRIX.ProgLink.Collect;

namespace TELRIRIX.ProgLink.Common
{
    public class IttoCtrl : MonoBehaviour
    {
        public CollectPlayerCtrl collectPlayerCtrl = null;
        
        public AudioClip clip01 = null;
        public AudioClip clip02 = null;
        public AudioClip clipIttoWalk = null;

        public GameObject objSwordWood = null;
        public GameObject objShoesL = null;
        public GameObject objShoesR = null;

        //--------------------------------------

        private void Start()
        {
            StageIdManager.StageIdEnum stageId = StageIdManager.NowStageId;
            // On these stages the character appears without the sword and shoes.
            if (stageId == StageIdManager.StageIdEnum.None ||
                stageId == StageIdManager.StageIdEnum.Stage_1_1 ||
                stageId == StageIdManager.StageIdEnum.Stage_Demo_1)
            {
                Destroy(objSwordWood);
                Destroy(objShoesL);
                Destroy(objShoesR);
            }
        }

        private void SetAnimationOver(string name)
        {
            // With no `collectPlayerCtrl` assigned, the call does nothing.
            if (collectPlayerCtrl != null)
            {
                collectPlayerCtrl.SetAnimationOver(name);
            }
        }

        private void PlayClip01()
        {
            // Each play method checks for an `AudioSource` first, so an object without one stays
            // silent instead of throwing.
            if (GetComponent<AudioSource>() != null)
            {
                GetComponent<AudioSource>().PlayOneShot(clip01);
            }
        }

        private void PlayClip02()
        {
            if (GetComponent<AudioSource>() != null)
            {
                GetComponent<AudioSource>().PlayOneShot(clip02);
            }
        }

        private void PlayClipIttoWalk()
        {
            if (GetComponent<AudioSource>() != null)
            {
                GetComponent<AudioSource>().PlayOneShot(clipIttoWalk);
            }
        }

        private void PlayClip(AudioClip clip)
        {
            if (GetComponent<AudioSource>() != null)
            {
                GetComponent<AudioSource>().PlayOneShot(clip);
            }
        }
    }
}
