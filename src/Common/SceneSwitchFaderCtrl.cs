/*
 * Drives a full-screen fade through Animator triggers and can also load a scene: StartLoadScene
 * stores the scene name, and MyDestroy later loads it instead of destroying the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace TELRIRIX.ProgLink.Common
{
    public class SceneSwitchFaderCtrl : MonoBehaviour
    {
        [SerializeField] Image _image;
        [SerializeField] Text _textTitle;
        string _sceneName = "";


        /// <summary>
        /// A fadeTime of 0 loads the scene at once with no animation; otherwise the animator speed
        /// is 1/fadeTime, so 2 seconds gives speed 0.5 and halves the clip's pace.
        /// </summary>
        public void StartLoadScene(string sceneName, float fadeTime = 1f, string title = "よみこみ中...")
        {
            if (fadeTime == 0f) {
                SceneManager.LoadScene(sceneName);
                return;
            }

            _sceneName = sceneName;
            _textTitle.text = title;

            Animator animator = GetComponent<Animator>();
            animator.speed = 1f / fadeTime;
            animator.SetTrigger("FadeOutLoadScene");
        }

        public void StartFadeIn(float fadeTime, string title)
        {
            _sceneName = "";
            _textTitle.text = title;

            Animator animator = GetComponent<Animator>();
            animator.speed = 1f / fadeTime;
            animator.SetTrigger("FadeIn");
        }

        public void StartFadeOut(float fadeTime, string title)
        {
            _sceneName = "";
            _textTitle.text = title;

            GetComponent<Animator>().speed = 1f / fadeTime;
            GetComponent<Animator>().SetTrigger("FadeOut");
        }

        /// <summary>
        /// StartFadeIn and StartFadeOut clear _sceneName, so calling one of them after
        /// StartLoadScene cancels the pending load, and this method then destroys the object.
        /// </summary>
        void MyDestroy()
        {
            // Note: 自身が削除される時に、次のシーンに切り替えて、このオブジェクトは生き残らせる
            if (_sceneName.Length != 0) {
                SceneManager.LoadScene(_sceneName);
                return;
            }

            Destroy(gameObject);
        }
    }
}
