/*
 * Plays audio clips once through an AudioSource set in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq.Expressions;

namespace TELRIRIX.ProgLink.Challenge
{
    public class TreasureChestCtrl : MonoBehaviour
    {
        [SerializeField]
        private AudioSource audioSource;
        private void PlayClip(AudioClip clip){
            // PlayOneShot layers clips without interrupting sounds already playing on this source.
            audioSource.PlayOneShot(clip);
        }
    }
}
