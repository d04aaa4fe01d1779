/*
 * Runs the settings popup: version text, sound slider, and buttons that open the player list in
 * delete mode, the trial list or the terms screen, or close the popup. Each button first passes
 * LockScreen500MilliSecond, which turns the CanvasGroup non-interactable for half a second so
 * repeated taps are dropped.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ricimi;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Title
{
  public class SettingCanvasCtrl : MonoBehaviour
  {
    // TitleCtrlからアサイン
    public TitleCtrl titleCtrl;
    public GameObject prefabAlertCanvas;

    [SerializeField] Text textVersion;

    [SerializeField] SettingCanvasCtrl settingCanvasCtrl;
    [SerializeField] PlayersListCanvasCtrl playersListCanvasCtrl;
    [SerializeField] TrialListCanvasCtrl trialCanvasCtrl;
    [SerializeField] CanvasTOSCtrl canvasTOSCtrl;

    [SerializeField] Slider sliderSound;

    public Popup _popupCtrl;


    // Unityシーン組込みGameObject.Start()を上書き
    void Start()
    {
      // バージョン情報を表示
      textVersion.text = "Version " + UnityEngine.Application.version;
    }


    public void CloseAnimaton()
    {
      if(!LockScreen500MilliSecond()) return;

      _popupCtrl.Close();
      // Deactivation, found by method name, waits 0.5 seconds after the popup close starts.
      Invoke("CloseInvoke", 0.5f);
    }

    private void CloseInvoke()
    {
      gameObject.SetActive(false);
    }


    public void OnPlayerListButton()
    {
      if(!LockScreen500MilliSecond()) return;
      if(playersListCanvasCtrl != null) {
        playersListCanvasCtrl.Show(PlayersListCanvasCtrl.Mode.Delete);
      }
    }

    public void OnTrialButton()
    {
      if(!LockScreen500MilliSecond()) return;

      StartCoroutine(Coroutine(0.4f, () => {
        if(trialCanvasCtrl != null) {
          trialCanvasCtrl.Show();
          // Deactivates the object of the serialized settingCanvasCtrl once the trial list is
          // shown.
          settingCanvasCtrl.CloseInvoke();
        }
      }));
    }

    public void OnTOSButton()
    {
      if(!LockScreen500MilliSecond()) return;

      if(canvasTOSCtrl != null) {
        canvasTOSCtrl.Show(CanvasTOSCtrl.Launcher.TOSButton);
      }
    }

    public void Show()
    {
      gameObject.SetActive(true);
      float volume = SaveDataManager.GetSoundVolume();
      sliderSound.value = volume;
      // Restores interactivity, since deactivating the object stops running coroutines, including
      // one waiting to unlock it.
      GetComponent<CanvasGroup>().interactable = true;
    }


    private bool LockScreen500MilliSecond()
    {
      // canvasGroup.interactableをチェック。
      // 操作しない時はfalseを返す
      if(!GetComponent<CanvasGroup>().interactable) return false;
      GetComponent<CanvasGroup>().interactable = false;
      StartCoroutine(Coroutine(0.5f, () => {
        GetComponent<CanvasGroup>().interactable = true;
      }));

      return true;
    }


    IEnumerator Coroutine(float waitTime, System.Action action)
    {
      // 指定した秒数だけ待つ
      yield return new WaitForSeconds(waitTime);
      action.Invoke();
    }


    public void OnSoundMute()
    {
      // The slider value goes straight to the global listener volume and is saved for the next
      // start.
      AudioListener.volume = sliderSound.value;
      SaveDataManager.SaveSoundVolume(sliderSound.value);
    }

  }
}
