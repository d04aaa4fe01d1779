/*
 * On start, applies the saved sound volume to the global AudioListener and has the title canvas
 * refresh its continue button; UpdateContinueButton forwards the same refresh for other callers.
 */
using System;
using System.Collections;
using UnityEngine;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Title
{
  public class TitleCtrl : MonoBehaviour
  {
    // Inspectorでアサイン
    public TitleCanvasCtrl titleCanvasCtrl;


    void Start()
    {
      AudioListener.volume = SaveDataManager.GetSoundVolume();

      UpdateContinueButton();
    }

    public void UpdateContinueButton() {
      titleCanvasCtrl.UpdateContinueButton();
    }

    IEnumerator Coroutine(float waitTime, System.Action action)
    {
      // 指定した秒数だけ待つ
      yield return new WaitForSeconds(waitTime);
      action.Invoke();
    }

  }
}
