/*
 * Shows 64 save slots as eight pages of eight toggles and drives the delete, accept and export
 * buttons from which slots are on. Awake builds every page and toggle once into the scroll content
 * and keeps their controllers in slot order; Init then refills names and dates from
 * SaveDataManager and sets up the ToggleGroup for the given mode. TogglePlayerCtrl.OnValueChanged
 * forwards to OnSelect, which greys out or enables the three action buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ricimi;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Title
{
  public class PlayersListCtrl : MonoBehaviour
  {

    public const int MaxPageSize = 8;
    public const int MaxButtonSize = 8;

    [SerializeField] private Image imageDeleteButton;
    [SerializeField] private AnimatedButton animatedButtonDelete;
    [SerializeField] private Image imageAcceptButton;
    [SerializeField] private AnimatedButton animatedButtonAccept;
    [SerializeField] private Image imageExportButton;
    [SerializeField] private AnimatedButton animatedButtonExport;
    [SerializeField] private Sprite spritePink;
    [SerializeField] private Sprite spriteGray;

    [SerializeField] private AudioSource audioSource;
    [SerializeField] private ScrollRect scrollRectPlayerList;
    [SerializeField] private ScrollViewPlayerListCtrl scrollViewPlayerListCtrl;

    [SerializeField] private GameObject prefabPanelPage;
    [SerializeField] private GameObject prefabTogglePlayer;

    /// <summary>
    /// Indexed by slot id, page * 8 + button, so slot 13 is page 1, button 5.
    /// </summary>
    private List<TogglePlayerCtrl> arrayTogglePlayerCtrl = new List<TogglePlayerCtrl>();

    // Unityシーン組込みGameObject.Awake()を上書き
    private void Awake()
    {

      // Kept off during setup; Init enables it only in Select mode.
      GetComponent<ToggleGroup>().enabled = false;
      
      // PanelPageの作成
      for (int pageNo = 0; pageNo < MaxPageSize ; pageNo ++) {
        GameObject objPage = Instantiate(prefabPanelPage, scrollRectPlayerList.content);
        objPage.name = "PanelPage" + pageNo.ToString("00");

        // TogglePlayerの作成
        for (int buttonNo = 0; buttonNo < MaxButtonSize ; buttonNo ++) {
          int playerNo = pageNo * MaxButtonSize + buttonNo;
          GameObject objToggle = Instantiate(prefabTogglePlayer, objPage.transform);
          objToggle.name = "TogglePlayer" + playerNo.ToString("00");
          TogglePlayerCtrl togglePlayerCtrl = objToggle.GetComponent<TogglePlayerCtrl>();
          togglePlayerCtrl.SetParam(this, GetComponent<ToggleGroup>());
          togglePlayerCtrl.IsInteractive = false;
          togglePlayerCtrl.IsSelected = false;
          // Empty slot shows only its greyed one-based number, e.g. slot 0 shows 01.
          togglePlayerCtrl.Text = "<color=#888888>" + (playerNo+1).ToString("00") + "</color> ";
          togglePlayerCtrl.DateTime = "----/--/-- --:--:--";
          arrayTogglePlayerCtrl.Add(togglePlayerCtrl);
        }
      }
    }


    public void Init(PlayersListCanvasCtrl.Mode mode)
    {
      int pageNo = 1;
      int selectPlayerId = -1;
      // Empty string sorts below any non-empty date, so the first named slot always becomes a
      // candidate; later slots replace it only with a strictly greater date string, so ties keep
      // the lowest id.
      string updatePlayerDateTime = "";
      GetComponent<ToggleGroup>().enabled = false;

      for (int pageId = 0; pageId < MaxPageSize ; pageId ++) {
        for (int buttonId = 0; buttonId < MaxButtonSize ; buttonId ++) {
          int playerId = pageId * MaxButtonSize + buttonId;

          TogglePlayerCtrl togglePlayerCtrl = arrayTogglePlayerCtrl[playerId];

          (string dateTime, string playerName) = SaveDataManager.LoadPlayerName(playerId);
          if(playerName.Length != 0) {
            togglePlayerCtrl.IsInteractive = true;
            togglePlayerCtrl.IsSelected = false;
            togglePlayerCtrl.Text = "<color=#888888>" + (playerId+1).ToString("00") + "</color> " + playerName;
            togglePlayerCtrl.DateTime = dateTime;
            if(updatePlayerDateTime.CompareTo(togglePlayerCtrl.DateTime) < 0) {
              updatePlayerDateTime = togglePlayerCtrl.DateTime;
              selectPlayerId = playerId;
              // Pages are one-based for ScrollViewPlayerListCtrl.SetPageNo.
              pageNo = pageId + 1;
            }
          } else {
            togglePlayerCtrl.IsInteractive = false;
            togglePlayerCtrl.IsSelected = false;
            togglePlayerCtrl.Text = "<color=#888888>" + (playerId+1).ToString("00") + "</color> ";
            togglePlayerCtrl.DateTime = "----/--/-- --:--:--";
          }
        }
      }

      switch (mode) {
        case PlayersListCanvasCtrl.Mode.Select:
          // With no saved player, switch-off is allowed so the group can start with nothing on;
          // otherwise the newest slot is turned on.
          if(selectPlayerId == -1) {
            GetComponent<ToggleGroup>().allowSwitchOff = true;
          } else {
            GetComponent<ToggleGroup>().allowSwitchOff = false;
            arrayTogglePlayerCtrl[selectPlayerId].IsSelected = true;
          }
          GetComponent<ToggleGroup>().enabled = true;
          scrollViewPlayerListCtrl.SetPageNo(pageNo);
          break;
        case PlayersListCanvasCtrl.Mode.Delete:
          // Delete mode leaves the group off so several slots can be on at once for DeletePlayer.
          GetComponent<ToggleGroup>().enabled = false;
          scrollViewPlayerListCtrl.SetPageNo(1);
          break;
      }
      // Refreshes the action buttons for the new selection; for a mode matching neither case the
      // group stays off and the page is unchanged.
      OnSelect();
    }


    public void SetInteractive(int id, bool isInteractive)
    {
      // Ids outside 0 to 63 are ignored.
      if(id < 0 || MaxPageSize * MaxButtonSize - 1 < id) return;

      arrayTogglePlayerCtrl[id].IsInteractive = isInteractive;
    }


    public void OnSelect()
    {
      bool isSelected = false;
      // 選択済み状態の取得
			foreach(TogglePlayerCtrl togglePlayerCtrl in arrayTogglePlayerCtrl) {
        isSelected |= togglePlayerCtrl.IsSelected;
			}

      // ボタン状態とスプライトの切り換え
      // 未選択の場合
      if(!isSelected) {
        animatedButtonDelete.interactable = false;
        animatedButtonAccept.interactable = false;
        animatedButtonExport.interactable = false;
        imageDeleteButton.sprite = spriteGray;
        imageAcceptButton.sprite = spriteGray;
        imageExportButton.sprite = spriteGray;
        return;
      }
      // 選択済みの場合
      animatedButtonDelete.interactable = true;
      animatedButtonAccept.interactable = true;
      animatedButtonExport.interactable = true;
      imageDeleteButton.sprite = spritePink;
      imageAcceptButton.sprite = spritePink;
      imageExportButton.sprite = spritePink;
    }



    public void DeletePlayer()
    {
			// Clears every selected slot, then Init in Delete mode reloads names, turns all
			// toggles off and greys the buttons through OnSelect.
			for(int playerId =0; playerId < MaxPageSize * MaxButtonSize ; playerId ++) {
        if(arrayTogglePlayerCtrl[playerId].IsSelected) {
          SaveDataManager.DeletePlayerName(playerId);
        }
			}
      audioSource.PlayOneShot(audioSource.clip);

      Init(PlayersListCanvasCtrl.Mode.Delete);
    }


    public int GetSelectPlayerID()
    {
			for(int i =0; i < MaxPageSize * MaxButtonSize; i ++) {
        if(arrayTogglePlayerCtrl[i].IsSelected) {
          // Lowest-numbered selected slot, or -1 when none is on.
          return i;
        }
			}

      return -1;
    }

    public List<string> GetListName()
    {
      List<string> list = new List<string>();

      foreach(TogglePlayerCtrl togglePlayerCtrl in arrayTogglePlayerCtrl) {
        // Texts include the colour tag and number prefix, so an empty slot yields an entry holding
        // only its greyed number.
        list.Add(togglePlayerCtrl.Text);
			}

      return list;
    }

  }
}
