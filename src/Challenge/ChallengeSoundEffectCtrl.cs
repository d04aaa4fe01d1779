/*
 * Plays the challenge's sound effects through this object's AudioSource, each after an optional
 * delay in seconds. Every request starts its own coroutine, so several delayed sounds can be
 * pending at once, such as the two swings queued for a special attack.
 */
using System.Collections;
using UnityEngine;

namespace TELRIRIX.ProgLink.Challenge
{
	public class ChallengeSoundEffectCtrl : MonoBehaviour
	{
		public AudioClip clipSwing;
		public AudioClip clipDamage;
        [SerializeField] private AudioClip clipPenguinRoar;

        /// <summary>
        /// 剣の振る音
        /// </summary>
        public void PlaySwing(float waitTime)
		{
			PlayOneShot(clipSwing, waitTime);
		}

		/// <summary>
		/// ダメージ
		/// </summary>
		public void PlayDamage(float waitTime = 0)
		{
			PlayOneShot(clipDamage, waitTime);
		}

		/// <summary>
		/// ペンギンの咆哮
		/// </summary>
		public void PlayPenguinRoar(float waitTime = 0)
		{
			PlayOneShot(clipPenguinRoar, waitTime);
		}

		private void PlayOneShot(AudioClip audioClip, float delay = 0f)
		{
			StartCoroutine(Coroutine(delay, () =>
			{
				// The AudioSource is looked up when the delay ends, not when the sound is
				// requested.
				GetComponent<AudioSource>().PlayOneShot(audioClip);
			}));
        }

        // 実行まで時間指定できるコルーチン
        private IEnumerator Coroutine(float waitTime, System.Action action)
        {
            yield return new WaitForSeconds(waitTime);
            action();
        }
    }
}
