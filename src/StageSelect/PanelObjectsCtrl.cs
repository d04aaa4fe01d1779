/*
 * Draws connector lines between stage panels on the select screen, choosing how many from which
 * stages are cleared. Init removes any lines already under transformLines, then instantiates one
 * line prefab per gap, rotated and stretched to span two panels' RectTransform offsetMax
 * positions.
 */
using System.Collections.Generic; // リスト用
using UnityEngine;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.StageSelect
{
  public class PanelObjectsCtrl : MonoBehaviour
  {
    public List<StagePanelCtrl> listStagePanel;
    public Transform transformLines;
    public GameObject objLine;

    public void Init()
    {
      CreateLine();
    }

    private void CreateLine()
    {
      // Line count is every gap (panel count minus one) once Stage_2_3 Normal is cleared, else
      // seven after Stage_1_3 Normal, else three; the list must hold at least count plus one
      // panels.
      int numLineActive = 0;
      if(StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_2_3, StageIdManager.StageLevelEnum.Normal) == StageIdManager.StageStatusType.Cleared)
      {
        numLineActive = listStagePanel.Count - 1;
      } else if(StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_1_3, StageIdManager.StageLevelEnum.Normal) == StageIdManager.StageStatusType.Cleared) {
        numLineActive = 7;
      } else {
        numLineActive = 3;
      }

      // すでに存在している線をすべて削除する（Updateのたびに線が重なるのを防ぐために）
      foreach(Transform temp in transformLines) {
        // Destroy takes effect after this frame, so the loop still visits every existing child.
        Destroy(temp.gameObject);
      }

      for(int i = 0; i < numLineActive; i ++) {
        // パネルの位置を線の配置位置に設定
        Vector3 pos = listStagePanel[i].transform.position;
        Vector2 start = ((RectTransform)listStagePanel[i].transform).offsetMax;
        Vector2 end = ((RectTransform)listStagePanel[i + 1].transform).offsetMax;

        // ３、７、１１の時はパネルのないところに線をつなげるために特別処理
        if(i == 3 || i == 7 || i == 11) {
          pos = listStagePanel[i - 1].transform.position;
          start = ((RectTransform)listStagePanel[i - 1].transform).offsetMax;
        }

        // 2点の座標から角度を算出
        Quaternion rotation = Quaternion.Euler(0, 0, Mathf.Atan2(end.y - start.y, end.x - start.x) * Mathf.Rad2Deg);
        // prefabから線を作る
        GameObject obj = Instantiate(objLine, pos, rotation, transformLines);
        // 名前を変更
        obj.name = "Line_" + i.ToString();
        // 横幅を調節
        Vector2 size = obj.transform.GetComponent<RectTransform>().sizeDelta;
        // Width is the gap length, e.g. start (0,0) to end (300,400) gives 500 with a rotation of
        // about 53.13 degrees.
        size.x = Vector2.Distance(start, end);
        obj.transform.GetComponent<RectTransform>().sizeDelta = size;
      }
    }
  }
}
