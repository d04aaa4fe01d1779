/*
 * Fires the ClearGame trigger on the assigned animator, logging this object's name, to play the
 * all-stages-clear animation.
 */
using UnityEngine;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.StageSelect
{
  public class GameClearPanelCtrl : MonoBehaviour
  {
    public Animator _animator;

    public void AnimateGameCompletePanel()
    {
      Debug.Log("全ステージクリアアニメーションを再生します：" + transform.name);
      _animator.SetTrigger("ClearGame");
    }
  }
}
