/*
 * Plays one-shot UI sounds through a single AudioSource. Each public method fires its own assigned
 * clip, and PlayOneShot lets overlapping calls layer instead of cutting each other off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.ProgramForm
{
    public class ProgramFormAudioCtrl : MonoBehaviour
    {
        public AudioSource audioSource;
        public AudioClip clipButtonTap;
        public AudioClip clipButtonGrab;
        public AudioClip clipButtonDrop;
        public AudioClip clipKotonohaDelete;

        public void PlayAudioButtonTap()
        {
            audioSource.PlayOneShot(clipButtonTap);
        }

        public void PlayAudioKotonohaGrab()
        {
            audioSource.PlayOneShot(clipButtonGrab);
        }

        public void PlayAudioKotonohaDrop()
        {
            audioSource.PlayOneShot(clipButtonDrop);
        }

        public void PlayAudioKotonohaDelete()
        {
            audioSource.PlayOneShot(clipKotonohaDelete);
        }
    }
}
