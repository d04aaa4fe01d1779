//---------------------------------------------------------------------------------
// ステージクラス - Collect
//---------------------------------------------------------------------------------
// [プログラム概要]
// ステージ全体の制御を行う
//---------------------------------------------------------------------------------
using System.Collections.Generic;
using UnityEngine;
using TELRIRIX.ProgLink.Common;
using TELRIRIX.ProgLink.ProgramForm;
using static TELRIRIX.ProgLink.Common.KotonohaIdManager;


namespace TELRIRIX.ProgLink.Collect
{
	//---------------------------------------------------------------------------------
	// クラス定義
	//-------------
	// StageCtrlを継承
	//---------------------------------------------------------------------------------
	public class CollectCtrl : StageCtrl
	{
		//--------------------------------
		// Inspector非表示
		//--------------------------------
		// 現在位置
		private Vector3Int playerPosRot = Vector3Int.zero;
		// くりかえしカウンター・リスト（x = StepDataのhash, y = カウンター）
		private List<Vector2Int> listRepeatCounter = new List<Vector2Int>();

		//-----------------------------------------
		// Inspector設定（コレクト用パラメータ）
		//-----------------------------------------
		[Header("コレクト用パラメータ")]
		// オブジェクトCtrl
		public CollectObjectsCtrl collectObjectsCtrl;

		// しゃがみ中か
		private bool isSquatDown = false;
		// ジャンプ中か
		private bool isJump = false;

		// UI
		public CollectUICtrl collectUICtrl;


		//---------------------------------------------------------------------------------
		// ゲームの初期化関数
		// 概要：ゲーム開始時の初期化を行う
		//---------------------------------------------------------------------------------
		protected override void InitGame(bool isInitialize = true)
		{
			// ステップ実行用ディレイ待機（暫定）
			CancelInvoke("DummyWait");
			// Clears the wait flag together with the CancelInvoke above, so a DummyWait still
			// pending from an earlier run cannot flip isWait partway through the new run.
			isWait = false;

			// ステップ実行用カウンタ・リスト
			stepDataIndex = 0;
			// Repeat counters are keyed by step hash; clearing them makes every LoopRepeat step
			// start again from its full count on the next run.
			listRepeatCounter.Clear();

			// コレクトマップ作成
			switch (StageIdManager.NowStageId)
			{
				//-----------------------------------------------
				// 初期位置
				//-----------------------------------------------
				case StageIdManager.StageIdEnum.Tutorial_1:
				// Tutorial_1 and any stage without its own case share this start: tile (0,0)
				// facing East. In playerPosRot, x and y are the map tile and z holds the facing as
				// a MoveDirCode cast to int.
				default:
					playerPosRot = new Vector3Int(0, 0, (int)IttoPlayer.MoveDirCode.East);
					break;

				//-----------------------------------------------
				// 初期位置
				//-----------------------------------------------
				case StageIdManager.StageIdEnum.Stage_1_1:
					// Starts one tile east of the origin, at (1,0), still facing East, so the
					// first MoveForward targets (2,0).
					playerPosRot = new Vector3Int(1, 0, (int)IttoPlayer.MoveDirCode.East);
					break;

				//-----------------------------------------------
				// 初期位置
				//-----------------------------------------------
				case StageIdManager.StageIdEnum.Stage_2_1:
					// Starts at (3,0) facing West, so the first MoveForward targets tile (2,0).
					playerPosRot = new Vector3Int(3, 0, (int)IttoPlayer.MoveDirCode.West);
					break;

				//-----------------------------------------------
				// 初期位置
				//-----------------------------------------------
				case StageIdManager.StageIdEnum.Stage_3_1:
					// Same start as Stage_2_1: tile (3,0) facing West.
					playerPosRot = new Vector3Int(3, 0, (int)IttoPlayer.MoveDirCode.West);
					break;

				//-----------------------------------------------
				// 初期位置
				//-----------------------------------------------
				case StageIdManager.StageIdEnum.Stage_Demo_1:
					// Same start as Stage_2_1 and Stage_3_1: tile (3,0) facing West.
					playerPosRot = new Vector3Int(3, 0, (int)IttoPlayer.MoveDirCode.West);
					break;
			}

			//-----------------------------------------------
			// ステージ作成
			//-----------------------------------------------
			CollectMapManager.CreateMap(StageIdManager.NowStageId);


			//--------------------------------
			// ゲーム定数初期化
			//--------------------------------
			isSquatDown = false;
			// Both posture flags start false. RunOneStep never lets both be true at once: Squat
			// sets isSquatDown only when not jumping, and JumpForward clears isSquatDown at the
			// moment it sets isJump.
			isJump = false;

			//--------------------------------------
			// オブジェクト初期化
			//--------------------------------------
			collectObjectsCtrl.Init(playerPosRot);

			//--------------------------------------
			// ボタンの制御
			//--------------------------------------
			// 初期化
			stageUIBaseCtrl.LockControlPanel(false);

			//--------------------------------------
			// ゲーム情報UI
			//--------------------------------------
			collectUICtrl.Init();

			//--------------------------------------
			// リンクルUIメッセージの設定 初期説明
			//--------------------------------------
			switch (StageIdManager.NowStageId)
			{
				//-----------------------------------------------
				// すな
				//-----------------------------------------------
				case StageIdManager.StageIdEnum.Stage_1_1:
					// Tutorial_1 and any stage not listed match no case in this switch, so no
					// opening guide message is set for them here.
					collectUICtrl.SetLinkleUIMessage(LinkleUICtrl.MessageType.Sand_Collect_Normal);
					break;

				//-----------------------------------------------
				// ふゆ
				//-----------------------------------------------
				case StageIdManager.StageIdEnum.Stage_2_1:
					collectUICtrl.SetLinkleUIMessage(LinkleUICtrl.MessageType.Winter_Collect_Normal);
					break;

				//-----------------------------------------------
				// はやし
				//-----------------------------------------------
				case StageIdManager.StageIdEnum.Stage_3_1:
					collectUICtrl.SetLinkleUIMessage(LinkleUICtrl.MessageType.Green_Collect_Normal);
					break;

				//-----------------------------------------------
				// デモステージ1
				//-----------------------------------------------
				case StageIdManager.StageIdEnum.Stage_Demo_1:
					collectUICtrl.SetLinkleUIMessage(LinkleUICtrl.MessageType.Demo_1_Normal);
					break;
			}

		}



		//---------------------------------------------------------------------------------
		// ステージ進行状況の取得メソッド
		// 概要：中央クラスはステージ進行状況のenumを返す
		//---------------------------------------------------------------------------------
		protected override StageProgress GetStageProgress()
		{
			// コレクト済みか&ゴールに乗ってるか
			bool isAllFruits	= collectObjectsCtrl.IsGetAllFruit();
			// Casting the Vector3Int to Vector2Int drops the facing in z, so only the tile is
			// looked up. Example: playerPosRot (3,0,West) looks up tile (3,0).
			bool onGoal			= CollectMapManager.GetTerrainType((Vector2Int)playerPosRot) == CollectMapManager.TerrainType.Goal;

			// The checks run in this order: standing on the goal decides the outcome first, then
			// whether the character is alive, otherwise the run goes on. Example: on Goal with one
			// fruit still uncollected gives Feild even though the character is alive.
			if (isAllFruits & onGoal)
			{
				return StageProgress.Success;
			}
			else if (!isAllFruits & onGoal)
			{
				// Reaching the goal without every fruit ends the stage as Feild instead of letting
				// the program keep running.
				return StageProgress.Feild;
			}
			else if (!collectObjectsCtrl.IsIttoAlive())
			{
				// Away from the goal, the only other ending is the character no longer being
				// alive; a poison pick-up is flagged separately through _isException in
				// RunOneStep.
				return StageProgress.Feild;
			}
			else
			{
				// Neither on the goal nor dead, so the program keeps stepping.
				return StageProgress.Running;
			}
		}



		//---------------------------------------------------------------------------------
		// コトノハ生成関数
		// 概要：キャンパス上にコトノハを生成する
		//---------------------------------------------------------------------------------
		protected override void CreateKotonoha()
		{
			//---------------------------------------------------------------
			// 生成コトノハ情報
			//---------------------------------------------------------------
			List<KotonohaInfo> kotonohaInfoList = new List<KotonohaInfo>();

			//----------------------------------------
			// ステージ・難易度の完了状況取得
			//----------------------------------------
			bool isGameCompleted = StageIdManager.IsGameCompleted();
			// Read once and used by the If, Loop and Function builders below to unlock extra
			// kotonoha on levels other than Normal, Addition and Special once the Normal level of
			// this stage has been cleared.
			bool isNormalStageCleared = StageIdManager.GetStageStatus(StageIdManager.NowStageId, StageIdManager.StageLevelEnum.Normal) == StageIdManager.StageStatusType.Cleared;

			//---------------------------------------------------------------------------------
			// 機能コトノハ表示用リスト
			//---------------------------------------------------------------------------------
			void CreateOrderKotonoha()
			{
				// Order kotonoha are added with a null condition list and a visible flag of true.
				// Each stage gets at least forward and the two turns. The groups built later are
				// appended after these, which fixes their order in kotonohaInfoList.
				switch (StageIdManager.NowStageId)
				{
					//--------------------------------------------
					// チュートリアル
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Tutorial_1:
					// Tutorial_1 and any stage without a case get only forward and the two turns.
					default:
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.MoveForward,	null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.TurnRight,		null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.TurnLeft,		null, true));
						break;

					//--------------------------------------------
					// すな
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Stage_1_1:
						// The sand stage is the only one whose order list includes JumpForward and
						// LandForward, which RunOneStep combines to cross tiles.
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.MoveForward,	null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.TurnRight,		null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.TurnLeft,		null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.Squat,			null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.Grab,			null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.StandUp,		null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.JumpForward,	null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.LandForward,	null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.Fight,			null, true));
						break;

					//--------------------------------------------
					// ふゆ
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Stage_2_1:
						// The winter stage has squat, grab, stand and Fight, but no jump pair.
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.MoveForward,	null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.TurnRight,		null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.TurnLeft,		null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.Squat,			null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.Grab,			null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.StandUp,		null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.Fight,			null, true));
						break;

					//--------------------------------------------
					// はやし
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Stage_3_1:
						// The forest stage adds ActingCool, UpSet and Backflip, which RunOneStep
						// plays as animations without moving the character.
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.MoveForward,	null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.TurnRight,		null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.TurnLeft,		null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.Squat,			null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.Grab,			null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.StandUp,		null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.ActingCool,	null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.UpSet,			null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.Backflip,		null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.Fight,			null, true));
						break;

					//--------------------------------------------
					// デモステージ1
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Stage_Demo_1:
						// The demo stage offers the same three orders as the tutorial.
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.MoveForward,	null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.TurnRight,		null, true));
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Order, KotonohaId.TurnLeft,		null, true));
						break;
				}
			}
			// Runs first, so the order kotonoha head the list that is passed to the program UI.
			CreateOrderKotonoha();


			//---------------------------------------------------------------------------------
			// 条件コトノハ表示用リスト
			//---------------------------------------------------------------------------------
			bool isIfVisible = isGameCompleted;
			// Collects every condition for a single If entry; isIfVisible starts at
			// isGameCompleted and only the stage cases below override it.
			List<ConditionsInfo> ifKotonohaList = new List<ConditionsInfo>();
			// Builds at most one If entry holding all of its conditions. When the list ends up
			// empty, no If entry is added at all.
			void CreateIfKotonoha()
			{
				switch (StageIdManager.NowStageId)
				{
					//--------------------------------------------
					// チュートリアル
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Tutorial_1:
						// The tutorial has no conditions, so it gets no If entry.
						break;

					//--------------------------------------------
					// すな
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Stage_1_1:
						//--------------------------------------------
						// 通常ステージ
						//--------------------------------------------
						switch (StageIdManager.NowStageLevel)
						{
							// Normal and Addition on the sand stage add nothing, so those levels
							// get no If entry.
							case StageIdManager.StageLevelEnum.Normal:
							case StageIdManager.StageLevelEnum.Addition:
								break;

							// Any other level gets all four conditions, shown only after the game
							// is completed.
							default:
								isIfVisible = isGameCompleted;
								ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfFrontDeadEnd));
								ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfEnemyFront));
								ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfFruitFeet));
								ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfFrontCrap));
								break;

							// スペシャルは全ロック開放
							case StageIdManager.StageLevelEnum.Special:
								// Special shows the four conditions whether or not the game is
								// completed.
								isIfVisible = true;
								ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfFrontDeadEnd));
								ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfEnemyFront));
								ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfFruitFeet));
								ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfFrontCrap));
								break;
						}
						break;

					//--------------------------------------------
					// ふゆ
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Stage_2_1:
						// The winter stage gives the same four conditions on every level, always
						// visible.
						isIfVisible = true;
						ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfFruitFeet));
						ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfPoisonFeet));
						ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfFrontDeadEnd));
						ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfEnemyFront));
						break;

					//--------------------------------------------
					// はやし
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Stage_3_1:
						// The forest stage makes the If group visible on every level; only its
						// contents change with the level.
						isIfVisible = true;
						switch (StageIdManager.NowStageLevel)
						{
							//--------------------------------------------
							// 初級
							//--------------------------------------------
							case StageIdManager.StageLevelEnum.Normal:
								// Normal offers only the fruit-at-feet check.
								ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfFruitFeet));
								break;

							//--------------------------------------------
							// 上級・中級
							//--------------------------------------------
							case StageIdManager.StageLevelEnum.Addition:
							case StageIdManager.StageLevelEnum.Special:
								// Addition and Special get all four forest conditions.
								ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfFruitFeet));
								ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfPoisonFeet));
								ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfEnemyFront));
								ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfFrontDeadEnd));
								break;

							//--------------------------------------------
							// 初級（ステージクリア時に《条件》コトノハ開放）
							//--------------------------------------------
							default:
								// Other levels start with the fruit check and gain the other three
								// once Normal is cleared. Example: Normal not yet cleared leaves
								// one condition; once it is cleared there are four.
								ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfFruitFeet));
								if (isNormalStageCleared)
								{
									ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfPoisonFeet));
									ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfEnemyFront));
									ifKotonohaList.Add(new ConditionsInfo(KotonohaId.IfFrontDeadEnd));
								}
								break;
						}
						break;

					//--------------------------------------------
					// デモステージ1
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Stage_Demo_1:
						// The demo stage has no If entry.
						break;

				}

				if (ifKotonohaList.Count > 0)
				{
					// The group entry uses KotonohaId.None and carries the condition list plus the
					// visibility chosen above.
					kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.If, KotonohaId.None, ifKotonohaList, isIfVisible));
				}
			}
			// Appended after the orders and before the Loop group.
			CreateIfKotonoha();


			//---------------------------------------------------------------------------------
			// くりかえしコトノハ表示用リスト
			//---------------------------------------------------------------------------------
			bool isLoopVisible = isGameCompleted;
			// Same pattern as the If group: one Loop entry carries all of its conditions and is
			// added only if any exist.
			List<ConditionsInfo> loopKotonohaList = new List<ConditionsInfo>();
			void CreateLoopKotonoha()
			{
				switch (StageIdManager.NowStageId)
				{
					//--------------------------------------------
					// チュートリアル
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Tutorial_1:
						// The tutorial has no Loop entry.
						break;

					//--------------------------------------------
					// すな
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Stage_1_1:
						//--------------------------------------------
						// 通常ステージ
						//--------------------------------------------
						switch (StageIdManager.NowStageLevel)
						{
							// Normal and Addition on the sand stage get no Loop entry.
							case StageIdManager.StageLevelEnum.Normal:
							case StageIdManager.StageLevelEnum.Addition:
								break;

							// Other levels get the goal, dead-end and enemy loops, shown only
							// after the game is completed.
							default:
								isLoopVisible = isGameCompleted;
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopGoal));
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopDeadEnd));
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopEncounterEnemy));
								break;

							// スペシャルは全ロック開放
							case StageIdManager.StageLevelEnum.Special:
								// Special shows the same three loops at all times.
								isLoopVisible = true;
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopGoal));
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopDeadEnd));
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopEncounterEnemy));
								break;
						}
						break;

					//--------------------------------------------
					// ふゆ
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Stage_2_1:
						//--------------------------------------------
						// 通常ステージ
						//--------------------------------------------
						switch (StageIdManager.NowStageLevel)
						{
							// Winter follows the sand rules: no Loop entry on Normal or Addition.
							case StageIdManager.StageLevelEnum.Normal:
							case StageIdManager.StageLevelEnum.Addition:
								break;

							// Other levels get the three loops, shown only after the game is
							// completed.
							default:
								isLoopVisible = isGameCompleted;
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopGoal));
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopDeadEnd));
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopEncounterEnemy));
								break;

							// スペシャルは全ロック開放
							case StageIdManager.StageLevelEnum.Special:
								// Special shows the three loops at all times.
								isLoopVisible = true;
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopGoal));
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopDeadEnd));
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopEncounterEnemy));
								break;
						}
						break;

					//--------------------------------------------
					// はやし
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Stage_3_1:
						// The forest Loop group is forced visible on Normal, Addition and Special.
						// On other levels visibility is left at isGameCompleted.
						switch (StageIdManager.NowStageLevel)
						{
							//--------------------------------------------
							// 初級
							//--------------------------------------------
							case StageIdManager.StageLevelEnum.Normal:
								// Normal offers only LoopDefeatEnemy.
								isLoopVisible = true;
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopDefeatEnemy));
								break;

							//--------------------------------------------
							// 上級・中級
							//--------------------------------------------
							case StageIdManager.StageLevelEnum.Addition:
							case StageIdManager.StageLevelEnum.Special:
								// Addition and Special add the goal, dead-end and enemy loops plus
								// the fixed-count LoopRepeat02 and LoopRepeat03, which are counted
								// by SetRepeatCounter.
								isLoopVisible = true;
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopDefeatEnemy));
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopGoal));
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopDeadEnd));
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopEncounterEnemy));
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopRepeat02));
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopRepeat03));
								break;

							//--------------------------------------------
							// 初級（ステージクリア時に《くりかえし》コトノハ開放）
							//--------------------------------------------
							default:
								// Other levels always get LoopDefeatEnemy and gain the other five
								// once Normal is cleared. Visibility is not set here, so it stays
								// isGameCompleted.
								loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopDefeatEnemy));
								if (isNormalStageCleared)
								{
									loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopGoal));
									loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopDeadEnd));
									loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopEncounterEnemy));
									loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopRepeat02));
									loopKotonohaList.Add(new ConditionsInfo(KotonohaId.LoopRepeat03));
								}
								break;
						}
						break;

					//--------------------------------------------
					// デモステージ1
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Stage_Demo_1:
						// The demo stage has no Loop entry.
						break;
				}

				if (loopKotonohaList.Count > 0)
				{
					// The entry holds the loop conditions under KotonohaId.None with the
					// visibility worked out above.
					kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Loop, KotonohaId.None, loopKotonohaList, isLoopVisible));
				}
			}
			// Appended after the If group.
			CreateLoopKotonoha();


			//---------------------------------------------------------------------------------
			// 関数コトノハ表示用リスト
			//---------------------------------------------------------------------------------
			bool isFuncVisible = isGameCompleted;
			// Unlike If and Loop, each function kotonoha becomes its own entry in kotonohaInfoList
			// with its own visible flag. isFuncVisible is only the group flag passed on to
			// LoadKotonoha.
			void CreateFuncKotonoha()
			{
				switch (StageIdManager.NowStageId)
				{
					//--------------------------------------------
					// チュートリアル
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Tutorial_1:
						// The tutorial has no function kotonoha.
						break;

					//--------------------------------------------
					// すな
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Stage_1_1:
						//--------------------------------------------
						// 通常ステージ
						//--------------------------------------------
						switch (StageIdManager.NowStageLevel)
						{
							// On sand Normal and Addition, the pick-up and jump-forward functions
							// are always visible.
							case StageIdManager.StageLevelEnum.Normal:
							case StageIdManager.StageLevelEnum.Addition:
								isFuncVisible = true;
								kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Function, KotonohaId.FuncPickUp,			null, true));
								kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Function, KotonohaId.FuncJumpForward,		null, true));
								break;

							// Other levels add FuncCrossIsland. That entry and the group are shown
							// only after the game is completed.
							default:
								isFuncVisible = isGameCompleted;
								kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Function, KotonohaId.FuncPickUp,			null, true));
								kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Function, KotonohaId.FuncJumpForward,		null, true));
								kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Function, KotonohaId.FuncCrossIsland,		null, isGameCompleted));
								break;

							// スペシャルは全ロック開放
							case StageIdManager.StageLevelEnum.Special:
								// Special shows all three sand functions at all times.
								isFuncVisible = true;
								kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Function, KotonohaId.FuncPickUp,			null, true));
								kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Function, KotonohaId.FuncJumpForward,		null, true));
								kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Function, KotonohaId.FuncCrossIsland,		null, true));
								break;
						}
						break;

					//--------------------------------------------
					// ふゆ
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Stage_2_1:
						// The winter function list varies by level.
						switch (StageIdManager.NowStageLevel)
						{
							// Normal offers pick-up only.
							case StageIdManager.StageLevelEnum.Normal:
								isFuncVisible = true;
								kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Function, KotonohaId.FuncPickUp,			null, true));
								break;

							// Addition offers pick-up plus fight-and-pick-up.
							case StageIdManager.StageLevelEnum.Addition:
								isFuncVisible = true;
								kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Function, KotonohaId.FuncPickUp,			null, true));
								kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Function, KotonohaId.FuncFightAndPickupFruit,null, true));
								break;

							// スペシャルは全ロック開放
							case StageIdManager.StageLevelEnum.Special:
								// Special offers the same two functions as Addition.
								isFuncVisible = true;
								kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Function, KotonohaId.FuncPickUp,				null, true));
								kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Function, KotonohaId.FuncFightAndPickupFruit,null, true));
								break;

							// ノーマルでクリア後に「テキトー倒して拾え」が解放される
							default:
								// On other levels fight-and-pick-up appears only after Normal is
								// cleared, and the group appears only after the game is completed.
								isFuncVisible = isGameCompleted;
								kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Function, KotonohaId.FuncPickUp,				null, true));
								kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Function, KotonohaId.FuncFightAndPickupFruit,null, isNormalStageCleared));
								break;
						}

						break;

					//--------------------------------------------
					// はやし
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Stage_3_1:
						// The forest stage offers pick-up only, on every level.
						isFuncVisible = true;
						kotonohaInfoList.Add(new KotonohaInfo(KotonohaType.Function, KotonohaId.FuncPickUp,		null, true));
						break;

					//--------------------------------------------
					// デモステージ1
					//--------------------------------------------
					case StageIdManager.StageIdEnum.Stage_Demo_1:
						// The demo stage has no function kotonoha.
						break;
				}
			
			}
			// Function entries come last in kotonohaInfoList.
			CreateFuncKotonoha();


			//---------------------------------------------------------------
			// プログラムUIに生成モードで渡す処理
			//---------------------------------------------------------------
			// テスト環境の場合
			if (StageIdManager.NowStageId == StageIdManager.StageIdEnum.None)
			{
				// 全て表示
				stageUIBaseCtrl.SetProgramStepList(kotonohaInfoList);
			}
			else
			{
				// 保存済みデータがある場合は復元
				if (SaveDataManager.ExistKotonohaData(StageIdManager.NowStageId, StageIdManager.NowStageLevel))
				{
					// With saved data for this stage and level, the UI restores from the save and
					// is given the three group flags along with the freshly built list.
					stageUIBaseCtrl.LoadKotonoha(StageIdManager.NowStageId, StageIdManager.NowStageLevel, isIfVisible, isLoopVisible, isFuncVisible, kotonohaInfoList);
				}
				// 保存済みデータがない場合は全表示
				else
				{
					// Without saved data, the built list goes straight to the UI, the same way as
					// for StageIdEnum.None.
					stageUIBaseCtrl.SetProgramStepList(kotonohaInfoList);
				}
			}

		}



		//---------------------------------------------------------------------------------
		// プログラム1ステップ実行メソッド
		// 概要：プログラムの進捗状況により、プログラムを1ステップだけ実行する。
		//---------------------------------------------------------------------------------
		// 返し値：	発生したエラー
		//	stepData	(引数)…実行するステップ
		//---------------------------------------------------------------------------------
		protected override bool RunOneStep(StepData stepData)
		{
			// 実行完了待ち
			isWait = false;

			// Only condition and loop steps set this. Every action step returns false.
			bool isConditionsResult = false;
			// Computed once before the step runs, from the current tile and facing. Steps that
			// move update playerPosRot afterwards, so the next call works it out again.
			Vector2Int ittoFrontPos = GetIttoFrontPos();

			// Action cases leave isWait false and schedule nothing. Condition cases, and any id
			// without a case, set isWait and schedule DummyWait to clear it later.
			switch (stepData.kotonohaId)
			{
				//--------------------------------------------------------
				// まえにすすむ
				//--------------------------------------------------------
				case KotonohaId.MoveForward:
					// しゃがみ中
					if (isSquatDown || isJump)
					{
						// 無動作
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.None, stepData.Name);
					}
					// 通常
					else
					{
						// 移動先のタイルの種類を判別して移動するかを決める
						if (CollectMapManager.IsPassableBlock(ittoFrontPos))
						{
							// The Walk animation plays and the tile changes only when the front
							// tile is passable; the facing in z is kept. Example: at (1,0) facing
							// East with (2,0) passable, the new state is (2,0,East).
							collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.Walk, stepData.Name);
							playerPosRot.x = ittoFrontPos.x;
							playerPosRot.y = ittoFrontPos.y;
						}
						else
						{
							// When the way is blocked, the Stop animation plays and the position
							// stays as it was.
							collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.Stop, stepData.Name);
						}
					}
					break;

				//--------------------------------------------------------
				// みぎにまわる
				//--------------------------------------------------------
				case KotonohaId.TurnRight:
					// しゃがみ中
					if (isSquatDown || isJump)
					{
						// 無動作
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.None, stepData.Name);
					}
					// 通常
					else
					{
						// The animation is started first, then the facing in z is rotated.
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.TurnRight, stepData.Name);
						// Example: facing East becomes South.
						TurnRight();
					}
					break;

				//--------------------------------------------------------
				// ひだりにまわる
				//--------------------------------------------------------
				case KotonohaId.TurnLeft:
					// しゃがみ中
					if (isSquatDown || isJump)
					{
						// 無動作
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.None, stepData.Name);
					}
					// 通常
					else
					{
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.TurnLeft, stepData.Name);
						TurnLeft();
					}
					break;

				//--------------------------------------------------------
				// しゃがむ
				//--------------------------------------------------------
				case KotonohaId.Squat:
					// しゃがみ中は無動作
					if (isSquatDown || isJump)
					{
						// Squatting again, or squatting in mid-jump, has no effect.
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.None, stepData.Name);
					}
					// 通常
					else
					{
						// Setting isSquatDown blocks walking and turning until StandUp or
						// JumpForward clears it.
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.Down, stepData.Name);
						isSquatDown = true;
					}
					break;

				//--------------------------------------------------------
				// つかむ
				//--------------------------------------------------------
				case KotonohaId.Grab:
					// しゃがみ中
					if (isSquatDown)
					{
						// While squatting, the check is on the tile under the character, not the
						// tile in front.
						BacteriaInfo bacteriaInfo = collectObjectsCtrl.GetBacteriaInfo(new Vector2Int(playerPosRot.x, playerPosRot.y));
						// The PickDown animation plays whether or not anything is found there.
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.PickDown, stepData.Name);

						// 足元に対象がある場合は実を取得し、地形を道にする
						if(bacteriaInfo != null)
						{
							// The fruit is taken by bacteria id. The tile is then set to Road, so
							// later terrain checks such as LandForward and GetStageProgress see a
							// plain road there.
							BacteriasCtrl.FruitType fruitType = collectObjectsCtrl.TakeFruit(bacteriaInfo.Id);
							CollectMapManager.SetTerrainType((Vector2Int)playerPosRot, CollectMapManager.TerrainType.Road);

							// ドクの実をつかんだら即死エラー
							if (fruitType == BacteriasCtrl.FruitType.Poison)
							{
								Debug.Log("ドクの実を拾った -> Exception発生");
								// PlayResultAnimation reads _isException to force the Die message
								// on the winter and forest stages.
								_isException = true;
							}
						}
					}
					// ジャンプ中は無動作
					else if (isJump)
					{
						// While jumping, grabbing has no effect.
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.None, stepData.Name);
					}
					// 通常
					else
					{
						// While standing, only the PickUp animation plays. No fruit is taken and
						// no state changes, so collecting a fruit needs a squat first.
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.PickUp, stepData.Name);
					}
					break;

				//--------------------------------------------------------
				// たつ
				//--------------------------------------------------------
				case KotonohaId.StandUp:
					// しゃがみ中
					if (isSquatDown)
					{
						// The Up animation plays only when the character is actually squatting.
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.Up, stepData.Name);
					}
					// 通常
					else
					{
						// When standing or jumping, nothing plays.
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.None, stepData.Name);
					}
					// しゃがみを解除する
					isSquatDown = false;
					break;

				//--------------------------------------------------------
				// かっこうをつける
				//--------------------------------------------------------
				case KotonohaId.ActingCool:
					// しゃがみ中もしくはジャンプ中
					if (isSquatDown || isJump)
					{
						// 無動作
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.None, stepData.Name);
					}
					// 通常
					else
					{
						// Plays a pose only; the position and posture flags are unchanged.
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.ActingCool, stepData.Name);
					}
					break;

				//--------------------------------------------------------
				// うえにからだをごろごろ
				//--------------------------------------------------------
				case KotonohaId.UpSet:
					// しゃがみ中もしくはジャンプ中
					if (isSquatDown || isJump)
					{
						// 無動作
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.None, stepData.Name);
					}
					// 通常
					else
					{
						// UpSet plays the Defend animation; no state changes.
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.Defend, stepData.Name);
					}
					break;

				//--------------------------------------------------------
				// バク転る
				//--------------------------------------------------------
				case KotonohaId.Backflip:
					// しゃがみ中もしくはジャンプ中
					if (isSquatDown || isJump)
					{
						// 無動作
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.None, stepData.Name);
					}
					// 通常
					else
					{
						// Plays the backflip animation only; the tile and the facing stay the
						// same.
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.Backflip, stepData.Name);
					}
					break;

				//--------------------------------------------------------
				// たたかう
				//--------------------------------------------------------
				case KotonohaId.Fight:
					// しゃがみ中もしくはジャンプ中
					if (isSquatDown || isJump)
					{
						// 無動作
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.None, stepData.Name);
					}
					else
					{
						// 攻撃対象が有効なら殴る
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.Hit, stepData.Name);
						// When standing, the Hit animation always plays. Damage is applied only if
						// the front terrain is Bacteria and bacteria info exists at that tile.
						if (CollectMapManager.GetTerrainType(ittoFrontPos) == CollectMapManager.TerrainType.Bacteria)
						{
							BacteriaInfo bacteriaInfo = collectObjectsCtrl.GetBacteriaInfo(ittoFrontPos);
							if (bacteriaInfo != null)
							{
								// Each Fight step deals 1 damage; how many hits a bacteria takes
								// is decided inside collectObjectsCtrl.
								collectObjectsCtrl.SetDamageBacteria(bacteriaInfo.Id, 1);
							}
						}
					}
					break;

				//--------------------------------------------------------
				// まえにとぶ
				//--------------------------------------------------------
				// ※ しゃがみ中でなくなったらジャンプ中にする
				// ※ しゃがみ解除にはしない
				case KotonohaId.JumpForward:
					// A jump needs a squat first. The character moves to the front tile at once,
					// with no passability check, and stays in the jump state until LandForward.
					if (isSquatDown)
					{
						isJump = true;
						isSquatDown = false;
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.Jump, stepData.Name);
						playerPosRot.x = ittoFrontPos.x;
						playerPosRot.y = ittoFrontPos.y;
					}
					else
					{
						// Without a squat, nothing happens and isJump keeps its value.
						collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.None, stepData.Name);
					}
					break;

				//--------------------------------------------------------
				// まえについた
				//--------------------------------------------------------
				// ※ 移動先の対象物が通行可能方位着地する
				// ※ 非通行可能方位に着地するとエラー
				case KotonohaId.LandForward:
					// Looks one tile further ahead from the tile JumpForward reached. Example:
					// squat at (1,0) facing East, JumpForward moves to (2,0), and LandForward then
					// lands on (3,0) if that tile is Road, Goal, Poison or Fruit.
					CollectMapManager.TerrainType ittoNextFrontTerrain = CollectMapManager.GetTerrainType(ittoFrontPos);
					bool isLandSuccess =
						ittoNextFrontTerrain == CollectMapManager.TerrainType.Road ? true :
						ittoNextFrontTerrain == CollectMapManager.TerrainType.Goal ? true :
						ittoNextFrontTerrain == CollectMapManager.TerrainType.Poison ? true :
						ittoNextFrontTerrain == CollectMapManager.TerrainType.Fruit ? true :
						false;

						// 着地成功
						if (isJump & isLandSuccess)
						{
							// Landing clears the jump and returns to normal posture, so moving and
							// turning work again.
							isJump = false;
							collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.Land, stepData.Name);
							playerPosRot.x = ittoFrontPos.x;
							playerPosRot.y = ittoFrontPos.y;
						}
						// 着地先が通行不可
						else
						{
							// When not jumping, or when the target terrain is any other type,
							// nothing plays and isJump keeps its value. After a failed landing,
							// moves and turns stay blocked.
							collectObjectsCtrl.Play(CollectPlayerCtrl.ActionId.None, stepData.Name);
						}
					break;

				//--------------------------------------------------------
				// まえがとまれ
				// ※ もしまえが とまれ ならぱ
				//--------------------------------------------------------
				case KotonohaId.IfFrontDeadEnd:
					// True when the front tile is not passable.
					isConditionsResult = !CollectMapManager.IsPassableBlock(ittoFrontPos);
					// どちらもエラーが出ないようにして、
					// 「条件」ステップはIfで操作する
					isWait = true;
					// The 0.5 s delay keeps isWait true until DummyWait clears it.
					Invoke("DummyWait", 0.5f);

					break;

				//--------------------------------------------------------
				// まえにえのぐいがいる
				// ※ もしまえに えのぐいがいる ならぱ
				//--------------------------------------------------------
				case KotonohaId.IfEnemyFront:
					// True when the front tile's terrain is Bacteria.
					isConditionsResult = CollectMapManager.GetTerrainType(ittoFrontPos) == CollectMapManager.TerrainType.Bacteria;
					// 余韻
					isWait = true;
					Invoke("DummyWait", 0.5f);
					break;

				//--------------------------------------------------------
				// あしもとにみ
				// ※ もしあしもとに みがなる ららぱ
				//--------------------------------------------------------
				case KotonohaId.IfFruitFeet:
					// Checks the character's own tile through collectObjectsCtrl, not through the
					// terrain map.
					isConditionsResult = collectObjectsCtrl.IsShowFruit(new Vector2Int(playerPosRot.x, playerPosRot.y));
					// 余韻
					isWait = true;
					Invoke("DummyWait", 0.5f);
	
					break;

				//--------------------------------------------------------
				// まえにきれつがない
				//--------------------------------------------------------
				case KotonohaId.IfFrontCrap:
					// True when the front tile's terrain is Pit.
					isConditionsResult = CollectMapManager.GetTerrainType(ittoFrontPos) == CollectMapManager.TerrainType.Pit;
					// 余韻
					isWait = true;
					Invoke("DummyWait", 0.5f);

					break;

				//--------------------------------------------------------
				// あしもとにどく
				//--------------------------------------------------------
				case KotonohaId.IfPoisonFeet:
					// Checks the character's own tile for poison through collectObjectsCtrl.
					isConditionsResult = collectObjectsCtrl.IsShowPoison(new Vector2Int(playerPosRot.x, playerPosRot.y));
					// 余韻
					isWait = true;
					Invoke("DummyWait", 0.5f);

					break;

				//--------------------------------------------------------
				// もしここがゴールではないなら
				//--------------------------------------------------------
				case KotonohaId.LoopGoal:
					// True while the tile under the character is not Goal.
					isConditionsResult = CollectMapManager.GetTerrainType((Vector2Int)playerPosRot) != CollectMapManager.TerrainType.Goal;
					// 余韻
					isWait = true;
					Invoke("DummyWait", 0.5f);

					break;

				//--------------------------------------------------------
				// もしここがいきどまりならない
				// or
				// もしここがしままきれつならない
				//--------------------------------------------------------
				case KotonohaId.LoopDeadEnd:
					CollectMapManager.TerrainType ittoNextFrontTerrainIsDeadEnd = CollectMapManager.GetTerrainType(ittoFrontPos);
					// None and Pit count as blocked. Every other terrain counts as passable,
					// Bacteria included. Example: Bacteria in front gives true.
					bool isPassable =
						ittoNextFrontTerrainIsDeadEnd == CollectMapManager.TerrainType.None ? false :
						ittoNextFrontTerrainIsDeadEnd == CollectMapManager.TerrainType.Pit ? false :
						true;
					isConditionsResult = isPassable;

					// 余韻
					isWait = true;
					Invoke("DummyWait", 0.5f);

					break;

				//--------------------------------------------------------
				// もしまえがえのぐいじゃないなら
				//--------------------------------------------------------
				case KotonohaId.LoopEncounterEnemy:
					// True while the front terrain is not Bacteria.
					isConditionsResult = CollectMapManager.GetTerrainType(ittoFrontPos) != CollectMapManager.TerrainType.Bacteria;
					// 余韻
					isWait = true;
					Invoke("DummyWait", 0.5f);

					break;

				//--------------------------------------------------------
				// もしまえにいぬならくりかえす
				//--------------------------------------------------------
				case KotonohaId.LoopDefeatEnemy:
					// True while the front terrain is Bacteria.
					isConditionsResult = CollectMapManager.GetTerrainType(ittoFrontPos) == CollectMapManager.TerrainType.Bacteria;
					// 余韻
					isWait = true;
					Invoke("DummyWait", 0.5f);

					break;

				//--------------------------------------------------------
				// くりかえすと終わるの間で２回繰り返す
				//--------------------------------------------------------
				case KotonohaId.LoopRepeat02:
					// With count 2, SetRepeatCounter returns true, true, then false on successive
					// calls for the same step.
					isConditionsResult = SetRepeatCounter(stepData, 2);
					// 余韻
					isWait = true;
					Invoke("DummyWait", 0.5f);

					break;

				//--------------------------------------------------------
				// くりかえすと終わるの間で３回繰り返す
				//--------------------------------------------------------
				case KotonohaId.LoopRepeat03:
					// With count 3, the results are true three times, then false on the fourth
					// call.
					isConditionsResult = SetRepeatCounter(stepData, 3);
					// 余韻
					isWait = true;
					Invoke("DummyWait", 0.5f);
	
					break;

				//--------------------------------------------------------
				// デフォルト
				//--------------------------------------------------------
				default:
					// 余韻
					isWait = true;
					// Any id without a case gets a longer 1.0 s pause and returns false.
					Invoke("DummyWait", 1.0f);
	
					break;
			}

			// False for every action step. For condition and loop steps, it is the check worked
			// out above.
			return isConditionsResult;
		}



		//---------------------------------------------------------------------------------
		// ダミー待機(Invoke用)
		//---------------------------------------------------------------------------------
		void DummyWait()
		{
			// Called by name through Invoke; the string "DummyWait" in Invoke and CancelInvoke
			// must match this method's name.
			isWait = false;
		}



		//---------------------------------------------------------------------------------
		// くりかえしカウンター設定
		//---------------------------------------------------------------------------------
		private bool SetRepeatCounter(StepData stepData, int count)
		{
			// Starts true; only an exhausted counter turns it false.
			bool isConditionsResult = true;

			// エンドステップはスルー
			if(stepData.isEndBlock)
			{
				// The end block of a repeat returns true and never touches the counters.
				return isConditionsResult;
			}

			// Linear search by step hash. There is at most one entry per hash, because a new entry
			// is added only when no match was found.
			bool isRepeating = false;
			// カウンター更新
			// カウンター管理リスト
			for(int i=0; i<listRepeatCounter.Count; i++)
			{
				// 同じの見つけた
				if(listRepeatCounter[i].x == stepData.hashCode)
				{
					// カウントが0以下の場合は「終わり」へ移動させる
					Vector2Int counter = listRepeatCounter[i];
					// Vector2Int is a struct, so the element is copied, decremented and then
					// written back; changing only the copy would leave the list as it was.
					counter.y -= 1;
					listRepeatCounter[i] = counter;

					// 終了
					if (counter.y <= 0)
					{
						// Removes the first entry equal to the decremented value, which is this
						// one because the loop stops at the first hash match. Removing it lets the
						// same step start again from its full count.
						listRepeatCounter.Remove(listRepeatCounter[i]);
						// Example with count 2: the first call adds (hash,2) and returns true; the
						// second leaves 1 and returns true; the third reaches 0, removes the entry
						// and returns false.
						isConditionsResult = false;
					}

					isRepeating = true;
					break;
				}
			}

			// 初回登録
			if (isRepeating == false)
			{
				// The first call registers the full count without decrementing it, and isConditionsResult
				// stays true.
				listRepeatCounter.Add(new Vector2Int(stepData.hashCode, count));
			}

			return isConditionsResult;
		}



		//---------------------------------------------------------------------------------
		// 伊都の前位置取得メソッド
		//---------------------------------------------------------------------------------
		// 返し値：	前位置
		//---------------------------------------------------------------------------------
		private Vector2Int GetIttoFrontPos()
		{
			// Starts from the current tile; the cast drops the facing in z.
			Vector2Int ittoFrontPos = (Vector2Int)playerPosRot;
			int playerRot = playerPosRot.z;

			// Each facing moves one axis by one: South y-1, North y+1, West x-1, East x+1.
			// Example: (3,0) facing West gives (2,0). A z that matches no direction returns the
			// current tile unchanged.
			if (playerRot == (int)IttoPlayer.MoveDirCode.South)
			{
				ittoFrontPos.y--;
			}
			else if (playerRot == (int)IttoPlayer.MoveDirCode.West)
			{
				ittoFrontPos.x--;
			}
			else if (playerRot == (int)IttoPlayer.MoveDirCode.East)
			{
				ittoFrontPos.x++;
			}
			else if (playerRot == (int)IttoPlayer.MoveDirCode.North)
			{
				ittoFrontPos.y++;
			}

			return ittoFrontPos;
		}



		//---------------------------------------------------------------------------------
		// 右へ回転
		//---------------------------------------------------------------------------------
		private void TurnRight()
		{
			// Turns clockwise North→East→South→West→North; a z that matches none of them is left
			// as it is.
			if (playerPosRot.z == (int)IttoPlayer.MoveDirCode.North)
			{
				playerPosRot.z = (int)IttoPlayer.MoveDirCode.East; 
			}
			else if (playerPosRot.z == (int)IttoPlayer.MoveDirCode.East)
			{
				playerPosRot.z = (int)IttoPlayer.MoveDirCode.South;
			}
			else if (playerPosRot.z == (int)IttoPlayer.MoveDirCode.South)
			{
				playerPosRot.z = (int)IttoPlayer.MoveDirCode.West;
			}
			else if (playerPosRot.z == (int)IttoPlayer.MoveDirCode.West)
			{
				playerPosRot.z = (int)IttoPlayer.MoveDirCode.North;
			}
		}



		//---------------------------------------------------------------------------------
		// 左へ回転
		//---------------------------------------------------------------------------------
		private void TurnLeft()
		{
			// Turns counter-clockwise North→West→South→East→North, the reverse of TurnRight.
			if (playerPosRot.z == (int)IttoPlayer.MoveDirCode.North)
			{
				playerPosRot.z = (int)IttoPlayer.MoveDirCode.West;
			}
			else if (playerPosRot.z == (int)IttoPlayer.MoveDirCode.East)
			{
				playerPosRot.z = (int)IttoPlayer.MoveDirCode.North;
			}
			else if (playerPosRot.z == (int)IttoPlayer.MoveDirCode.South)
			{
				playerPosRot.z = (int)IttoPlayer.MoveDirCode.East;
			}
			else if (playerPosRot.z == (int)IttoPlayer.MoveDirCode.West)
			{
				playerPosRot.z = (int)IttoPlayer.MoveDirCode.South;
			}
		}

		//---------------------------------------------------------------------------------
		// ステージ結果アニメーション再生
		//---------------------------------------------------------------------------------
		protected override void PlayResultAnimation(bool isStageSucceeded)
		{
			// 勝敗アニメーション
			collectObjectsCtrl.Play(isStageSucceeded ? CollectPlayerCtrl.ActionId.Success : CollectPlayerCtrl.ActionId.Failure, "");

			// リンクルメッセージ
			string stageName = StageIdManager.GetStageName(StageIdManager.NowStageId);
			// The sand message is the fallback for stages without a case, such as Tutorial_1.
			LinkleUICtrl.MessageType messageType = LinkleUICtrl.MessageType.Sand_Collect_Normal;
			switch (StageIdManager.NowStageId)
			{
				case StageIdManager.StageIdEnum.Stage_1_1:
					messageType = isStageSucceeded ? LinkleUICtrl.MessageType.Sand_Collect_Success : LinkleUICtrl.MessageType.Sand_Collect_Die;
					break;

				case StageIdManager.StageIdEnum.Stage_2_1:
					messageType = isStageSucceeded ? LinkleUICtrl.MessageType.Winter_Collect_Success : LinkleUICtrl.MessageType.Winter_Collect_Die;
					// A poison pick-up forces the Die message even when the stage counts as
					// succeeded.
					if (_isException)
					{
						messageType = LinkleUICtrl.MessageType.Winter_Collect_Die;
					}
					break;

				case StageIdManager.StageIdEnum.Stage_3_1:
					messageType = isStageSucceeded ? LinkleUICtrl.MessageType.Green_Collect_Success : LinkleUICtrl.MessageType.Green_Collect_Die;
					if (_isException)
					{
						messageType = LinkleUICtrl.MessageType.Green_Collect_Die;
					}
					break;

				case StageIdManager.StageIdEnum.Stage_Demo_1:
					// The demo stage always shows its success message, whatever the result.
					messageType = LinkleUICtrl.MessageType.Demo_1_Success;
					break;
			}
			collectUICtrl.SetLinkleUIMessage(messageType);

			// 3秒
			float waitTime = 3;
			// Shows the result panel with the stage name and the 3 second wait value.
			stageUIBaseCtrl.ShowResult(isStageSucceeded, stageName, waitTime);
		}



		//---------------------------------------------------------------------------------
		// コルーチン指定秒数待機
		//---------------------------------------------------------------------------------
		//	float waitTime	… 指定秒数
		//	action			… 待機完了時に実行するアクション
		//---------------------------------------------------------------------------------
		private System.Collections.IEnumerator Coroutine(float waitTime, System.Action action)
		{
			// WaitForSeconds counts scaled time. When run through StartCoroutine, the action runs
			// once after waitTime seconds.
			yield return new WaitForSeconds(waitTime);

			// 指定秒数経過後、指定秒数終了通知を送る
			action();
		}



		//---------------------------------------------------------------------------------
		// アクションモードが選択された際の処理
		//---------------------------------------------------------------------------------
		protected override void OnActionMode(ActionMode actionMode)
		{
			// 実装なし
		}
		//---------------------------------------------------------------------------------
		// 初期化処理
		//---------------------------------------------------------------------------------
		protected override void InitSub()
		{
			// 実装なし
		}
		//---------------------------------------------------------------------------------
		// プログラム 実行完了時処理
		//---------------------------------------------------------------------------------
		protected override void OnProgramExecutionComplete()
		{
			// 実装なし
		}
	}
}
