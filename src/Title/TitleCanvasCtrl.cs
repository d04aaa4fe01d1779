/*
 * Runs the title screen and hands the player off to the next scene. On Start it fades the screen
 * in and reopens the trial list if the previous status was Title. It then clears the previous
 * status and player ID, and shows the terms panel whenever SaveDataManager.GetTOSFlag is false for
 * ConfigManager.DateTOS. Button handlers open the player list, settings or name entry panels,
 * behind a 0.5-second lock on this object's CanvasGroup. StartNewGame and StartContinueGame set
 * ConfigManager and StageIdManager state, then spawn a fader that loads Opening or StageSelect.
 * Alert popups are spawned from prefabAlertCanvas as siblings of this canvas.
 */
using System;
using System.Collections;
using UnityEngine;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Title
{
  public class TitleCanvasCtrl : MonoBehaviour
  {

    [SerializeField] private GameObject prefabSceneSwitchFader;

    // 　HierarchyにあるAlertCanvasを別の場所に生成するとき用
    public GameObject prefabAlertCanvas;

    [SerializeField] private CanvasTOSCtrl canvasTOSCtrl;
    [SerializeField] private NameEntryCanvasCtrl nameEntryCanvasCtrl;
    [SerializeField] private PlayersListCanvasCtrl playersListCanvasCtrl;
    [SerializeField] private SettingCanvasCtrl settingCanvasCtrl;
    [SerializeField] private TrialListCanvasCtrl trialListCanvasCtrl;
    public ButtonsCtrl buttonsCtrl;

    void Start()
    {
      // 画面を開いた時に一回だけ「だんだん明るくなる」処理
      GameObject obj= Instantiate(prefabSceneSwitchFader, transform);
      // The fader is parented to this canvas and brightens the screen over 0.5 seconds.
      obj.GetComponent<SceneSwitchFaderCtrl>().StartFadeIn(0.5f, "");

      // The trial list reopens only when NowPreviousStatus is Title. ResetTitleState runs after this
      // check because it clears that status.
      ShowTrialList();
      ResetTitleState();
      // The terms panel is shown with the AppStart launcher and hidden otherwise, so it is decided
      // once per title load.
      if(!SaveDataManager.GetTOSFlag(ConfigManager.DateTOS)) {
        canvasTOSCtrl.Show(CanvasTOSCtrl.Launcher.AppStart);
      } else {
        canvasTOSCtrl.Hide();
      }
    }


    /*=====================ボタン用メソッド群ここから=====================*/
    /****************** 
     * 
     * 新しいゲームを始めてOpeningに飛ぶ
     * 
     ******************/
    public void StartNewGame()
    {
      ConfigManager.IsNewGame = true;
      // 外部に出力するstageIdを初期化
      StageIdManager.Init();
      // NowStageId is set to None after Init, so the stage ID is None whatever Init leaves.
      StageIdManager.NowStageId = StageIdManager.StageIdEnum.None;
      // シーンを読み込む
      GameObject obj= Instantiate(prefabSceneSwitchFader, transform);
      obj.GetComponent<SceneSwitchFaderCtrl>().StartLoadScene("Opening", 0.5f, "");
    }

    public void OnContinueButton()
    {
      // While the 0.5-second lock is active, the tap is ignored and the player list is not opened.
      if(!LockScreen500MilliSecond()) return;

      playersListCanvasCtrl.Show(PlayersListCanvasCtrl.Mode.Select);
    }

    public void OnSettingButton()
    {
      if(!LockScreen500MilliSecond()) return;

      settingCanvasCtrl.Show();
    }

    /*=====================ボタン用メソッド群ここまで=====================*/


    public void ResetTitleState()
    {
      // 最後に遊んでいた場所を初期化
      StageIdManager.NowPreviousStatus = StageIdManager.PreviousStatusEnum.None;

      // プレイヤーIDを初期化する
      ConfigManager.PlayerID = -1;
    }

    public void ShowTrialList() {
      if(StageIdManager.NowPreviousStatus == StageIdManager.PreviousStatusEnum.Title) {
        trialListCanvasCtrl.Show();
      }
    }


    /****************** 
     * 
     * PlayerListから戻ってきた後
     * 
     ******************/
    public void StartContinueGame()
    {
      ConfigManager.IsNewGame = false;
      // 外部に出力するstageIdを初期化
      StageIdManager.NowStageId = StageIdManager.StageIdEnum.None;

      // PlayerID has just been set by PlayersListCanvasCtrl.OnAccept before it calls here, so the
      // play timestamp is stored against the chosen slot.
      SaveDataManager.SavePlayerDateTime(ConfigManager.PlayerID, DateTime.Now);

      StageIdManager.LoadStageStatus();

      // シーンを読み込む
      GameObject obj= Instantiate(prefabSceneSwitchFader, transform);
      obj.GetComponent<SceneSwitchFaderCtrl>().StartLoadScene("StageSelect", 0.5f, "");
    }

    public void UpdateContinueButton() {
      buttonsCtrl.UpdateContinueButton();
    }


    /// <summary>
    /// Waits waitTime seconds on this MonoBehaviour and then runs the callback;
    /// LockScreen500MilliSecond uses it to restore interactability.
    /// </summary>
    IEnumerator Coroutine(float waitTime, System.Action action)
    {
      // 指定した秒数だけ待つ
      yield return new WaitForSeconds(waitTime);
      action.Invoke();
    }


    /****************** 
     * 
     * データいっぱいなのでポップアップ。
     * 
     ******************/
    public void PopupDataFullWarning() {
      // 指定したオブジェクトを同じ階層に複製を作り出す
      GameObject obj = Instantiate(prefabAlertCanvas, transform.parent);
      // 複製するオブジェクト名
      obj.name= "DataFullWarning";
      // なんのポップアップかを決める
      AlertCanvasCtrl alertCanvasCtrl = obj.GetComponent<AlertCanvasCtrl>();
      alertCanvasCtrl.PopupMode = AlertCanvasCtrl.PopupModeType.DataFullWarning;
      alertCanvasCtrl.SetInfoText("データがいっぱいです\n\n<r=せっていがめん>設定画面</r>のプレイヤーリストから\n<r=ふよう>不要</r>なデータを\n<r=さくじょ>削除</r>してください");
      // The data-full popup shows no buttons, only the message.
      alertCanvasCtrl.ShowButton(false);
    }

    public void PopupPlayerDeleteConfirmation() {
      // 指定したオブジェクトを同じ階層に複製を作り出す
      GameObject obj = Instantiate(prefabAlertCanvas, transform.parent);
      // 複製するオブジェクト名
      obj.name= "PlayerDeleteConfirmationCanvas";
      // なんのポップアップかを決める
      obj.GetComponent<AlertCanvasCtrl>().PopupMode = AlertCanvasCtrl.PopupModeType.PlayerDeleteConfirmation;
      // No ShowButton call is made here, so the confirmation keeps whatever button state the new
      // alert starts with.
      obj.GetComponent<AlertCanvasCtrl>().SetInfoText("<r=えら>選</r>んだデータを <r=さくじょ>削除</r>します\nよろしいですか？\n\n" + "<r=さくじょ>削除</r>したデータは\nもどせません");
    }


    public void OnNewGameButton()
    {
      // The terms check comes before the lock, so an unaccepted terms flag opens the terms panel
      // with the NewGameButton launcher even during the lock.
      if(!SaveDataManager.GetTOSFlag(ConfigManager.DateTOS)) {
        canvasTOSCtrl.Show(CanvasTOSCtrl.Launcher.NewGameButton);
        return;
      }

      if(!LockScreen500MilliSecond()) return;

      // -1 from GetEmptyPlayerID means every slot is taken, so the data-full popup is shown
      // instead of name entry.
      if(SaveDataManager.GetEmptyPlayerID() == -1) {
        PopupDataFullWarning();
        return;
      }

      // An empty name puts NameEntryCanvasCtrl into its new-player mode.
      nameEntryCanvasCtrl.Show("");
    }


    /// <summary>
    /// Acts as a debounce: it returns false while locked, or else locks the canvas for 0.5 seconds
    /// and returns true. For example, with taps 0.2 seconds apart, the second tap returns false.
    /// </summary>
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

  }
}
