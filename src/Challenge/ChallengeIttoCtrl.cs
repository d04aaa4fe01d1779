/*
 * Plays sound clips through this object's AudioSource for the Itto character. Each play method
 * checks for an AudioSource first, so a missing component skips the sound without error.
 */
using TELRIRIX.ProgLink.Common;
using UnityEngine;
using UnityEngine.Animations;

namespace TELRIRIX.ProgLink.Challenge
{
    public class ChallengeIttoCtrl : MonoBehaviour
    {
        public AudioClip clipIttoWalk;

        private void SetAnimationOver(string name)
        {
        }
        private void PlayClipIttoWalk()
        {
            if (GetComponent<AudioSource>() != null)
            {
                GetComponent<AudioSource>().PlayOneShot(clipIttoWalk);
            }
        }


        private void PlayOneShot(AudioClip audioClip)
        {
            if (GetComponent<AudioSource>() != null)
            {
                GetComponent<AudioSource>().PlayOneShot(audioClip);
            }
        }

        /// <summary>
        /// This uses PlayOneShot, the same as the method above, so a clip that is already playing
        /// keeps going under the new one.
        /// </summary>
        private void PlayClip(AudioClip audioClip)
        {
            if (GetComponent<AudioSource>() != null)
            {
                GetComponent<AudioSource>().PlayOneShot(audioClip);
            }
        }
    }
}
