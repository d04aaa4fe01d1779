/*
 * Holds a stage id and a toggle prefab, with a seven-button size, and an Init taking a player list
 * mode.
 */
using UnityEngine;
using Ricimi;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Title
{
  public class TrialListCtrl : MonoBehaviour
  {
    public const int MaxButtonSize = 7;

    StageIdManager.StageIdEnum stageId;

    [SerializeField] private GameObject prefabTogglePlayer;

    public void Init(PlayersListCanvasCtrl.Mode mode)
    {
      for(int buttonId = 0; buttonId <MaxButtonSize; buttonId ++) {
      }
    }
  }
}
