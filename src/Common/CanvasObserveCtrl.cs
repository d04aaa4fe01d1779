/*
 * Runs a video panel with play/pause, a seek slider and a fade-out on close. `OnEnable` picks the
 * clip for Stage_1_3 or Stage_2_3, sizes the slider to the clip's frame count and shows the panel.
 * `Update` moves the slider with playback unless the handle is held. The grab and release handlers
 * pause playback and then seek to the slider's value. `OnClose` stops the video and sets a flag
 * that `Update` uses to fade the panel out and deactivate it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace TELRIRIX.ProgLink.Common
{
    public class CanvasObserveCtrl : MonoBehaviour
    {
        [SerializeField] VideoPlayer videoPlayer = null;
        [SerializeField] Slider slider = null;

        CanvasGroup canvasGroup = null;
        bool isFadeOut;
        bool isGrabHandle;

        [SerializeField] VideoClip clipSpider = null;
        [SerializeField] VideoClip clipPenguin = null;

        [SerializeField] GameObject objIconPlay = null;
        [SerializeField] GameObject objIconPause = null;

        private void OnEnable()
        {
            // Other stages keep whatever clip is already assigned to the player.
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_3:
                    videoPlayer.clip = clipSpider;
                    break;
                case StageIdManager.StageIdEnum.Stage_2_3:
                    videoPlayer.clip = clipPenguin;
                    break;
            }


            if (videoPlayer.clip != null)
            {
                // Slider values are frame numbers, which is why the seek handlers cast the value
                // straight to `videoPlayer.frame`.
                slider.maxValue = videoPlayer.frameCount;
            }
            if (canvasGroup == null)
            {
                canvasGroup = this.GetComponent<CanvasGroup>();
            }
            canvasGroup.interactable = true;
            canvasGroup.alpha = 1f;

            objIconPlay.SetActive(false);
            objIconPause.SetActive(true);
        }

        private void Update()
        {
            if (isFadeOut)
            {
                // Alpha falls 2 per second, so the fade from 1 takes about half a second.
                canvasGroup.alpha -= Time.deltaTime * 2f;
                if (canvasGroup.alpha <= 0f)
                {
                    // Alpha is put back to 1 before deactivating, so the next enable starts fully
                    // visible.
                    canvasGroup.alpha = 1f;
                    isFadeOut = false;
                    gameObject.SetActive(false);
                }
            }

            if (videoPlayer.isPlaying == true && isGrabHandle == false)
            {
                // `SetValueWithoutNotify` moves the slider without raising its change event.
                slider.SetValueWithoutNotify(videoPlayer.frame);
            }
        }

        public void OnPlayButton()
        {
            // The play button toggles: while playing it pauses. The icon shown is the action that
            // is not currently active.
            if (videoPlayer.isPlaying == true)
            {
                OnPauseButton();
                return;
            }
            if (videoPlayer.clip != null)
            {
                videoPlayer.Play();
            }
            objIconPlay.SetActive(false);
            objIconPause.SetActive(true);
        }

        public void OnPauseButton()
        {
            if (videoPlayer.clip != null)
            {
                videoPlayer.Pause();
            }
            objIconPlay.SetActive(true);
            objIconPause.SetActive(false);
        }

        public void OnSeek()
        {
            // While the handle is held the seek is left to `OnReleaseSeekBarHandle`, but the icons
            // still switch to the paused state.
            if (isGrabHandle == false && videoPlayer.clip != null)
            {
                videoPlayer.frame = (long)slider.value;
                videoPlayer.Pause();
            }
            objIconPlay.SetActive(true);
            objIconPause.SetActive(false);
        }

        public void OnClose()
        {
            if (videoPlayer.clip != null)
            {
                videoPlayer.Stop();
            }
            if (canvasGroup != null)
            {
                canvasGroup.interactable = false;
            }
            isFadeOut = true;
        }

        public void OnGrabSeekBarHandle()
        {
            if (videoPlayer.clip != null)
            {
                videoPlayer.Pause();
            }
            isGrabHandle = true;
            objIconPlay.SetActive(true);
            objIconPause.SetActive(false);
        }

        public void OnReleaseSeekBarHandle()
        {
            if (videoPlayer.clip != null)
            {
                // Releasing the handle jumps to the chosen frame. Playback stays paused, since
                // grabbing paused it.
                videoPlayer.frame = (long)slider.value;
            }
            isGrabHandle = false;
        }

        //---------------------------------------------------------

        /// <summary>
        /// 指定時間待ってから指定関数を呼ぶ
        /// </summary>
        /// <param name="waitTime"></param>
        /// <returns></returns>
        System.Collections.IEnumerator Coroutine(float waitTime, System.Action action)
        {
            // Waits in scaled time, then runs the action.
            yield return new WaitForSeconds(waitTime);
            action();
        }
    }
}
