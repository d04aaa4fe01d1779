/*
 * Plays a sound effect, chosen by index from a list of clips, through this object's AudioSource.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELRIRIX.ProgLink.Literacy
{
    public class LiteracySeCtrl : MonoBehaviour
    {
        /// <summary>
        /// リスト化された音源
        /// </summary>
        public List<AudioClip> listAudioClip;
        /// <summary>
        /// 引数に応じた音を再生する
        /// </summary>
        /// <param name="index"></param>
        private void PlaySE(int index)
        {
            AudioSource audioSource = GetComponent<AudioSource>();
            // Does nothing if there is no AudioSource or if the index falls outside 0 to Count-1.
            if (audioSource == null) return;

            if ((index < 0) || listAudioClip.Count <= index) return;

            audioSource.PlayOneShot(listAudioClip[index]);
        }
    }
}
