/*
 * Plays one block sound and then destroys its own GameObject once the clip's length has passed, so
 * each instance is used for one sound.
 */
using UnityEngine;

namespace TELRIRIX.ProgLink.ProgramForm
{
    /// <summary>
    /// ブロック操作時の効果音
    /// </summary>
	public class BlockSECtrl : MonoBehaviour
    {
        public AudioClip clipGrab;
        public AudioClip clipDrop;
        public AudioClip clipDelete;

        public enum SeType
        {
            Grab,
            Drop,
            Delete
        }

        public void PlayAudioBlockGrab()
        {
            // Needs an AudioSource on the same object; the other two methods work the same way.
            GetComponent<AudioSource>().PlayOneShot(clipGrab);
            Destroy(this.gameObject,clipGrab.length);
        }
        public void PlayAudioBlockDrop()
        {
            GetComponent<AudioSource>().PlayOneShot(clipDrop);
            Destroy(this.gameObject,clipDrop.length);
        }
        public void PlayAudioBlockDelete()
        {
            GetComponent<AudioSource>().PlayOneShot(clipDelete);
            Destroy(this.gameObject,clipDelete.length);
        }
    }
}
