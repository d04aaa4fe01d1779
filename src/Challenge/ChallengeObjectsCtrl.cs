/*
 * Groups the player and monster controllers of a challenge stage behind one StageObjectsCtrl
 * subclass and forwards HP, animation, treasure chest, turn and penguin colour calls to them. Init
 * runs the base setup, shows the item set only on stage 2-3, then initialises both sides.
 * IsPlayingAnimation is true while either side is still playing, so a caller can poll it before
 * starting the next step.
 */
using TELRIRIX.ProgLink.Common;
using UnityEngine;

namespace TELRIRIX.ProgLink.Challenge
{
    public class ChallengeObjectsCtrl : StageObjectsCtrl
    {
        public ChallengePlayerCtrl challengePlayerCtrl;
        public ChallengeMonsterCtrl challengeMonsterCtrl;
        public TataKabuItemsCtrl tataKabuItemsCtrl;

        public override bool IsPlayingAnimation()
        {
            // 再生中か
            return challengePlayerCtrl.IsPlaying || challengeMonsterCtrl.IsPlaying;
        }

        public void Init(int ittoHP, int enemyHP)
        {
            // Base stage setup runs before the challenge-specific steps below.
            Init();

            // The item set is active only on Stage_2_3 and hidden on every other stage.
            if (StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_2_3)
            {
                tataKabuItemsCtrl.gameObject.SetActive(true);
                tataKabuItemsCtrl.Init();
            }
            else
            {
                tataKabuItemsCtrl.gameObject.SetActive(false);
            }

            challengePlayerCtrl.Init(ittoHP);
            challengeMonsterCtrl.Init(enemyHP);

            // 画面が見やすくなるように遠いものは表示しない
            RenderSettings.fogEndDistance = 15f;
        }
        public int IttoHP
        {
            get => challengePlayerCtrl.HP;
            set => challengePlayerCtrl.HP = value;
        }
        public int EnemyHP
        {
            get => challengeMonsterCtrl.HP;
            set => challengeMonsterCtrl.HP = value;
        }
        /// <summary>
        /// The statuses default to null. The Itto methods take ittoStatus first and the enemy
        /// methods take enemyStatus first, which is the order each controller expects.
        /// </summary>
        public void AnimateIttoGeneral(ChallengePlayerCtrl.ActionId actionId, ActionsPattern.IttoStatus ittoStatus = null, ActionsPattern.EnemyStatus enemyStatus = null)
        {
            challengePlayerCtrl.AnimateGeneral(actionId, ittoStatus, enemyStatus);
        }

        public void AnimateIttoBattle(ActionsPattern.IttoStatus ittoStatus, ActionsPattern.EnemyStatus enemyStatus)
        {
            challengePlayerCtrl.AnimateBattle(ittoStatus, enemyStatus);
        }

        public void AnimateEnemyGeneral(ChallengeMonsterCtrl.ActionId actionId, ActionsPattern.EnemyStatus enemyStatus = null, ActionsPattern.IttoStatus ittoStatus = null)
        {
            challengeMonsterCtrl.AnimateGeneral(actionId, enemyStatus, ittoStatus);
        }

        public void AnimateEnemyBattle(ActionsPattern.EnemyStatus enemyStatus, ActionsPattern.IttoStatus ittoStatus)
        {
            challengeMonsterCtrl.AnimateBattle(enemyStatus, ittoStatus);
        }

        public void ShowTreasureChest(bool isShowMap)
        {
            challengeMonsterCtrl.ShowTreasureChest(isShowMap);
        }

        public void SetLinkleTurn(bool isTurn)
        {
            challengePlayerCtrl.SetLinkleTurn(isTurn);
        }

        public PenguinRootCtrl.PenguinColorType PenguinColor
        {
            get => challengeMonsterCtrl.PenguinColor;
            set => challengeMonsterCtrl.PenguinColor = value;
        }
    }
}
