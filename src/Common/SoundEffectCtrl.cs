/*
 * Plays a clip once through this GameObject's AudioSource, first adding a non-looping AudioSource
 * if none is attached.
 */
using UnityEngine;

namespace TELRIRIX.ProgLink.Common
{
    public class SoundEffectCtrl : MonoBehaviour
    {
        public void PlayClip(AudioClip clip)
        {
            var aus = GetComponent<AudioSource>();

            if (aus == null)
            {
                aus = gameObject.AddComponent<AudioSource>();
                aus.loop = false;
            }
            aus.PlayOneShot(clip);
        }
    }
}
