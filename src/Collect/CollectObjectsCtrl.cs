/*
 * Gives the Collect stage one object to go through for resetting the stage, playing player actions
 * and querying or damaging bacteria and fruit. Almost every method forwards straight to
 * collectPlayerCtrl or itemsCtrl, so the behavior lives in those controllers.
 */
using TELRIRIX.ProgLink.Common;
using UnityEngine;

namespace TELRIRIX.ProgLink.Collect
{
    public class CollectObjectsCtrl : StageObjectsCtrl
    {
        public CollectPlayerCtrl collectPlayerCtrl;
        public BacteriasCtrl itemsCtrl;
        public CollectCtrl collectCtrl;
        
        /// <summary>
        ///アニメーション再生中か
        /// </summary>
        public override bool IsPlayingAnimation()
        {
            // Reports busy only from the player's IsPlaying flag; the bacteria are not checked.
            return collectPlayerCtrl.IsPlaying;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(Vector3Int ittoPosRot)
        {
            // The base Init runs first, then the player is placed from ittoPosRot and the bacteria
            // are reset.
            Init();
            collectPlayerCtrl.Init(ittoPosRot);
            itemsCtrl.Init();
        }

        /// <summary>
        /// プレイヤー再生
        /// </summary>
        public void Play(CollectPlayerCtrl.ActionId actionId, string textOrder = "")
        {
            collectPlayerCtrl.Play(actionId, textOrder);
        }

        /// <summary>
        /// フルーツを自分のバイキンから奪う
        /// </summary>
		public BacteriasCtrl.FruitType TakeFruit(int bacteriaId)
        {
            // Forwards to itemsCtrl, which returns the FruitType taken from the bacteria with this
            // id.
            return itemsCtrl.TakeFruit(bacteriaId);
        }

        /// <summary>
        /// プレイヤー生存判定
        /// </summary>
        public bool IsIttoAlive()
        {
            return collectPlayerCtrl.IsIttoAlive;
        }

        /// <summary>
        /// フルーツを全て集めたか
        /// </summary>
        public bool IsGetAllFruit()
        {
            // All fruit counts as collected once the remaining fruit count reported by itemsCtrl
            // is exactly 0.
            return itemsCtrl.GetFruitCount() == 0;
        }

        /// <summary>
        /// 指定したバイキンにダメージを与える
        /// </summary>
        public void SetDamageBacteria(int bacteriaId, int damage)
        {
            // The damage goes to the bacteria with this id, handled entirely by itemsCtrl.
            itemsCtrl.SetDamageBacteria(bacteriaId, damage);
        }

        /// <summary>
        /// 指定位置のバイキンパラメーターを取得する
        /// </summary>
        public BacteriaInfo GetBacteriaInfo(Vector2Int pos)
        {
            return itemsCtrl.GetBacteriaInfo(pos);
        }

        /// <summary>
        /// フルーツ表示状態か
        /// </summary>
        public bool IsShowFruit(Vector2Int pos)
        {
            return itemsCtrl.IsShowFruit(pos);
        }

        /// <summary>
        /// 毒表示状態か
        /// </summary>
        public bool IsShowPoison(Vector2Int pos)
        {
            return itemsCtrl.IsShowPoison(pos);
        }
    }
}
