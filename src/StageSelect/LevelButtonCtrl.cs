/*
 * Drives one stage-level button on the stage select screen. Start sets the label text from the
 * serialized stageLevel, and Lock, Crear and SetActive let other code switch the button's
 * clickability, lock icon, clear mark and visibility.
 */
using UnityEngine;
using UnityEngine.UI;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.StageSelect
{
    public class LevelButtonCtrl : MonoBehaviour
    {
        //ステージレベルの種類
        [SerializeField]
        StageIdManager.StageLevelEnum stageLevel;
        //レベル名の表示パネル
        [SerializeField]
        Text textLevelName;
        //鍵のアイコン
        [SerializeField]
        Image imageLock;
        //クリアの文字
        [SerializeField]
        Image imageCrear;
        void Start()
        {
            // Only these three levels get a label. Any other value keeps the text set in the
            // editor. The size tags are rich-text markup that shrinks part of the label.
            switch (stageLevel)
            {
                case StageIdManager.StageLevelEnum.Normal:
                    textLevelName.text = "ノーマル\n<size=20> ミッション </size>";
                    break;
                case StageIdManager.StageLevelEnum.Addition:
                    textLevelName.text = "<size=16>ついか</size>\n追加\n<size=20>ミッション</size>";
                    break;
                case StageIdManager.StageLevelEnum.Special:
                    textLevelName.text = "スペシャル\n<size=20>ミッション</size>";
                    break;
            }
        }
        public void Lock(bool isLock)
        {
            //ロックを解除
            GetComponent<Button>().interactable = !isLock;
            imageLock.enabled = isLock;
        }
        public void Crear(bool isCleared)
        {
            imageCrear.enabled = isCleared;
        }
        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
    }
}
