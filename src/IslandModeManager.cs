/*
 * Runs the island map as a per-frame state machine over the camera, pins, sounds and save
 * progress. Update switches on IslandState, and each handler moves to the next state once the
 * camera stops or the shared Wait timer passes a threshold. Outside callers start each flow:
 * InitializeFromTitle and MoveStateAreaSelect lead to area select, TouchArea zooms into an area,
 * and ClearInGame or FailedInGame return from a stage. An area's last stage continues through the
 * area clear demo to an unlock demo or, for LIGHT_TREE, the ending. PinManager, AreaClearDemo,
 * DemoWait and ChangeBGWait are all indexed by the integer value of ISLAND_AREA.
 */
using UnityEngine;

namespace cynotor
{
	////////////////////////////////
	// IslandModeManager.cs
	//
	// IslandModeのステート管理クラス
	// ステート管理やDockの管理などをひとまとめに（分かりづらくなる）
	////////////////////////////////
	public class IslandModeManager : MonoBehaviour
	{
		public IslandProgressData SaveData;
		public IslandCameraControl IslandCamera;
		public BackGroundControl BackGround;
		/// <summary>
		/// Indexed by (int)ISLAND_AREA throughout, so the element order set in the inspector has to
		/// follow the enum's integer values.
		/// </summary>
		public SelectPinManager[] PinManager;
		public Dock DockObject;
		public GameObject EndingPrefav;
		//魔法陣を引くよ
		public GameObject[] AreaClearDemo;
		/// <summary>
		/// Seconds between SetStartAnimationMagicLine and the moment the area's pins, lines and
		/// magic-line are hidden and its demo prefab is spawned.
		/// </summary>
		[Header("エリアクリア後に魔方陣を引き始めてからデモに移行するまでの時間")]
		public float DrawMagicWait = 1.5f;
		/// <summary>
		/// Per-area seconds, indexed by (int)CurrentArea; when Wait reaches this value
		/// State_AreaClearDemo moves to AREA_CLEAR_DEMO_AFTER and clears isPlayAreaClearDemo.
		/// </summary>
		[Header("エリアクリア後のデモの合計時間(デモエフェクトは0秒から開始)")]
		public float[] DemoWait;
		/// <summary>
		/// Per-area seconds, indexed like DemoWait; from this time until DemoWait,
		/// BackGround.ChangeAnimation is called on every frame. Example: values of 2.0 and 5.0 give
		/// a call each frame between seconds 2 and 5 of the demo.
		/// </summary>
		[Header("デモ開始から背景変化アニメーションが始まる時間")]
		public float[] ChangeBGWait;
		/// <summary>
		/// Used only on a plain stage clear, because DRAWMAGIC is entered only when no area clear
		/// demo follows: seconds from SetFadePin on the current pin to the start of the line draw.
		/// </summary>
		[Header("ステージクリア後にピンがフェードしてからラインの描画が開始するまでの時間")]
		public float DrawPinWait = 0.8f;
		/// <summary>
		/// Seconds spent in STAGE_CLEAR_EVENT_DRAWLINE after SetDrawLine(true), on both the plain
		/// stage clear path and the area clear path.
		/// </summary>
		[Header("ステージクリア後にラインの描画が終了してから次のステートに移行するまでの時間")]
		public float DrawLineWait = 0.8f;
		/// <summary>
		/// Compared against Wait in the ENDING state; Wait is zero when State_AreaClearDemo_After
		/// enters ENDING, on the same frame that the camera starts moving to the title view.
		/// </summary>
		[Header("エンディングデモの合計時間(カメラ移動し始めてからカウント")]
		public float EndingDemoWait = 10.0f;

		//エリアクリアデモを再生するかしないか
		private bool isPlayAreaClearDemo = false;

		//現在いるエリア
		private ISLAND_AREA CurrentArea = ISLAND_AREA.INVALID;
		//ステートを管理
		private ISLANDSTATE IslandState = ISLANDSTATE.NONE;

		/// <summary>
		/// Seconds counted by the active timed state; the stage clear, demo and unlock handlers
		/// reset it to zero when they move on, so the following timed state counts from zero.
		/// </summary>
		private float Wait = 0.0f;

		#region エリアセレクト用設定
		[Header("エリアセレクトでのカメラの移動範囲")]
		public Vector2 CameraRangeMin = Vector2.zero;
		/// <summary>
		/// Together with CameraRangeMin, bounds the x and y of Camera.main in State_AreaSelect
		/// through Mathf.Clamp; z is not limited.
		/// </summary>
		public Vector2 CameraRangeMax = Vector2.zero;
		/// <summary>
		/// The negative value makes the camera move against the swipe: a smoothed swipe of (100, 0)
		/// shifts the camera by -1 on x in that frame.
		/// </summary>
		[Header("エリアセレクトでのカメラの移動速度の係数")]
		public float CameraMoveSpeed = -0.01f;
		/// <summary>
		/// Multiplied by Time.deltaTime to form the Lerp factor in State_AreaSelect. At 5.0 and
		/// 0.02 s per frame, the smoothed speed closes 10% of the gap to the swipe each frame, and
		/// Lerp clamps the factor to 1 on long frames.
		/// </summary>
		[Header("エリアセレクトでのカメラ移動の補完係数")]
		public float CameraMoveComplement = 5.0f;

		//最後に移動した速度
		private Vector3 CameraLastSpeed = Vector3.zero;
		#endregion
		// Use this for initialization
		void Start()
		{
			// Each check only logs an error; Start does not return early.
			if (SaveData == null)
			{
				Debug.LogError("[IslandModeManager] IslandProgressData not found");
			}
			if (IslandCamera == null)
			{
				Debug.LogError("[IslandModeManager] IslandCameraControl not found");
			}
			if (BackGround == null)
			{
				Debug.LogError("[IslandModeManager] BackGroundControl not found");
			}
			if (DockObject == null)
			{
				Debug.LogError("[IslandModeManager] IslandDock not found");
			}
			if (EndingPrefav == null)
			{
				Debug.LogError("[IslandModeManager] EndingPrefav not found");
			}
			if (PinManager.Length <= 0)
			{
				Debug.LogError("[IslandModeManager] SelectPinManager No Data");
			}
			if (AreaClearDemo.Length <= 0)
			{
				Debug.LogError("[IslandModeManager] AreaClearDemo No Data");
			}
			// Puts every area into a hidden, non-interactive state; InitializeFromTitle later
			// calls InitializePin to decide which pins to show.
			for (int i = 0; i < PinManager.Length; i++)
			{
				//エリアごとにコライダー、ドローライン、現在のピンの点滅を初期化
				PinManager[i].SetCollider(false);
				PinManager[i].SetAllPinCollider(false);
				PinManager[i].DrawPinArray(false);
				PinManager[i].SetDrawLineEnable(false);
				PinManager[i].IsPlayCurrentPinAnimation = false;
			}
			BackGround.InitializeBackground(SaveData);

			IslandState = ISLANDSTATE.NONE;
		}

		// Update is called once per frame
		void Update()
		{
			//ステート管理
			switch (IslandState)
			{
				// Waits for the camera move started by MoveStateTitle to finish, then shows the
				// title dock and goes idle.
				case ISLANDSTATE.SCENE_MOVE_TITLE:
					if (IslandCamera.IsMove == false)
					{
						//カメラが移動し終わったらアイランドモードのステートを何もしないにする
						DockObject.SetActiveTitleDock(true);
						SetIslandState(ISLANDSTATE.NONE);
					}
					break;
				case ISLANDSTATE.AREA_SELECT:
					State_AreaSelect();
					break;
				// While zoomed into an area these steps run every frame: area colliders go off for
				// all managers, then pin colliders go on for CurrentArea only, which reverses what
				// State_AreaSelect enables.
				case ISLANDSTATE.STAGE_SELECT_FRAME:
				case ISLANDSTATE.STAGE_SELECT_WATER:
				case ISLANDSTATE.STAGE_SELECT_LIGHT:
					//全てのピンコライダーをfalseで初期化
					for (int i = 0; i < PinManager.Length; i++)
					{
						PinManager[i].SetCollider(false);
					}
					//現在のエリアのみピンのコライダーを有効にする
					PinManager[(int)CurrentArea].SetAllPinCollider(true);
					break;
				// Entered from MoveStateAreaSelect and InitializeFromTitle; the swipe speed is
				// zeroed so that State_AreaSelect starts without glide left over from an earlier
				// visit.
				case ISLANDSTATE.AREA_SELECT_CAMERA:
					if (IslandCamera.IsMove == false)
					{
						//カメラが移動し終わったらアイランドモードのステートをエリアセレクト中にする
						CameraLastSpeed = Vector3.zero;
						SetIslandState(ISLANDSTATE.AREA_SELECT);
					}
					break;
				// Entered from TouchArea. The pairing here (FIRE_FOREST to STAGE_SELECT_FRAME,
				// ICE_MOUNTAIN to STAGE_SELECT_WATER) is the same one SetIslandState(ISLAND_AREA)
				// and StopAreaSE use; an INVALID area leaves the state unchanged.
				case ISLANDSTATE.STAGE_SELECT_CAMERA:
					if (IslandCamera.IsMove == false)
					{
						//エリアを拡大し終わったらアイランドモードのステートをステージセレクトのステートにする
						switch (CurrentArea)
						{
							case ISLAND_AREA.FIRE_FOREST:
								SetIslandState(ISLANDSTATE.STAGE_SELECT_FRAME);
								break;
							case ISLAND_AREA.ICE_MOUNTAIN:
								SetIslandState(ISLANDSTATE.STAGE_SELECT_WATER);
								break;
							case ISLAND_AREA.LIGHT_TREE:
								SetIslandState(ISLANDSTATE.STAGE_SELECT_LIGHT);
								break;
						}
					}
					break;
				case ISLANDSTATE.STAGE_CLEAR_EVENT_BEFORE:
					State_StageClearEvent_Before();
					break;
				case ISLANDSTATE.STAGE_CLEAR_EVENT_DRAWMAGIC:
					State_StageClearEvent_DrawMagic();
					break;
				case ISLANDSTATE.STAGE_CLEAR_EVENT_DRAWLINE:
					State_StageClearEvent_DrawLine();
					break;
				case ISLANDSTATE.STAGE_CLEAR_EVENT:
					State_StageClearEvent();
					break;
				case ISLANDSTATE.STAGE_CLEAR_EVENT_AFTER:
					State_StageClearEvent_After();
					break;
				case ISLANDSTATE.AREA_CLEAR_DEMO_BEFORE:
					State_AreaClearDemo_Before();
					break;
				case ISLANDSTATE.AREA_CLEAR_DEMO_MAGICLINE:
					State_AreaClearDemo_MagicLine();
					break;
				case ISLANDSTATE.AREA_CLEAR_DEMO:
					State_AreaClearDemo();
					break;
				case ISLANDSTATE.AREA_CLEAR_DEMO_AFTER:
					State_AreaClearDemo_After();
					break;
				// Reached after FIRE_FOREST's area clear demo. After a fixed 3 seconds, the clear
				// of that area's last stage is saved, because State_StageClearEvent skipped it
				// when the demo played. The area is then marked cleared, and ICE_MOUNTAIN's pins
				// start at area select.
				case ISLANDSTATE.AREA_UNLOCK_DEMO_ICE:
					Wait += Time.deltaTime;
					if (Wait >= 3.0f)
					{
						IslandStageElementType element = GetStageElementFromArea(CurrentArea);
						SaveData.AddClearedStage(element);
						SaveData.SetAreaCleared(element);
						SetIslandState(ISLANDSTATE.AREA_SELECT);
						Wait = 0.0f;

						PinManager[(int)ISLAND_AREA.ICE_MOUNTAIN].IsPlayCurrentPinAnimation = true;
						PinManager[(int)ISLAND_AREA.ICE_MOUNTAIN].DrawPinArray(true, 0);
						PinManager[(int)ISLAND_AREA.ICE_MOUNTAIN].SetFadePin(false, PinManager[(int)ISLAND_AREA.ICE_MOUNTAIN].GetCurrentPin());

						Sound.Controller.ResetContinue(BGMList.StageSelectBeforeClearBGM);
						Sound.Controller.PlayByOrder(BGMList.StageSelectBeforeClearBGM, 0);
						DockObject.SetActiveIslandDock(true);
					}
					break;
				// Same flow as AREA_UNLOCK_DEMO_ICE, reached after ICE_MOUNTAIN's demo, but it
				// readies LIGHT_TREE's pins instead.
				case ISLANDSTATE.AREA_UNLOCK_DEMO:
					
					Wait += Time.deltaTime;
					if (Wait >= 3.0f)
					{
						IslandStageElementType element = GetStageElementFromArea(CurrentArea);
						SaveData.AddClearedStage(element);
						SaveData.SetAreaCleared(element);

						SetIslandState(ISLANDSTATE.AREA_SELECT);
						Wait = 0.0f;

						PinManager[(int)ISLAND_AREA.LIGHT_TREE].IsPlayCurrentPinAnimation = true;
						PinManager[(int)ISLAND_AREA.LIGHT_TREE].DrawPinArray(true, 0);
						PinManager[(int)ISLAND_AREA.LIGHT_TREE].SetFadePin(false, PinManager[(int)ISLAND_AREA.LIGHT_TREE].GetCurrentPin());

						Sound.Controller.ResetContinue(BGMList.StageSelectBeforeClearBGM);
						Sound.Controller.PlayByOrder(BGMList.StageSelectBeforeClearBGM, 0);

						DockObject.SetActiveIslandDock(true);
					}
					
					break;
				// Final state after LIGHT_TREE's demo. Once EndingDemoWait passes, the game goes
				// to the title scene, the last stage and area are saved, the all-cleared flag is
				// set, and the camera returns to its title position.
				case ISLANDSTATE.ENDING:
					Wait += Time.deltaTime;
					if (Wait >= EndingDemoWait)
					{
						//タイトルシーンに戻る
						IMonoSingleton<GameManager>.instance.ModeChange(GameManager.MODE.NONE);
						IMonoSingleton<GameManager>.instance.SetScene(GameManager.SCENE.TITLE, false);
						IslandStageElementType element = GetStageElementFromArea(CurrentArea);
						SaveData.AddClearedStage(element);
						//最後のエリアをクリア済みにする
						SaveData.SetAreaCleared(element);
						//オールクリア済みにする
						SaveData.SetAllCleared();
						//ステートをチェンジ
						SetIslandState(ISLANDSTATE.NONE);
						//カメラをタイトル時点に移動
						IslandCamera.MoveTitle(false);
						CameraManagar.instance.SetDefaultPosition();

					}
					break;
			}
			
		}
		/// <summary>
		/// ステージクリア、エリアクリアフラグを見てステージ、エリアピンの状態を初期化
		/// </summary>
		private void InitializePin()
		{
			IslandStageElementType element = IslandStageElementType.INVALID;
			ISLAND_AREA myArea = ISLAND_AREA.INVALID;
			// Each manager's element comes from its MyArea, using the same pairing as
			// GetStageElementFromArea. An unset area reaches the default case, which returns from
			// the whole method, so managers later in the array keep their previous state.
			for (int i = 0; i < PinManager.Length; i++)
			{
				//エリアを取得
				myArea = PinManager[i].MyArea;
				//ピンマネージャーにセットされているエリアからエレメントを割りだす
				switch (myArea)
				{
					case ISLAND_AREA.FIRE_FOREST:
						element = IslandStageElementType.WATER;
						break;
					case ISLAND_AREA.ICE_MOUNTAIN:
						element = IslandStageElementType.FLAME;
						break;
					case ISLAND_AREA.LIGHT_TREE:
						element = IslandStageElementType.LIGHT;
						break;
					default:
						Debug.LogError("[IslandModeManager] PinManagerにエリアが設定されていないかも");
						return;
				}

				//前提条件に達してなかった場合
				if (element == IslandStageElementType.FLAME && SaveData.IsAreaCleared(IslandStageElementType.WATER) == false)
				{
					//ピン非表示
					PinManager[i].DrawPinArray(false);
					continue;
				}
				// Unlock order: FLAME (checked above) needs WATER cleared, and LIGHT needs both
				// FLAME and WATER cleared. A locked area only has its pins hidden.
				if (element == IslandStageElementType.LIGHT)
				{
					if (SaveData.IsAreaCleared(IslandStageElementType.FLAME) == false
						|| SaveData.IsAreaCleared(IslandStageElementType.WATER) == false)
					{
						//ピン非表示
						PinManager[i].DrawPinArray(false);
						continue;
					}
				}
				//ピンマネージャーにステージクリア数をセットしてピンを表示
				PinManager[i].SetDrawNum(SaveData.GetClearedStage(element));
				PinManager[i].DrawPinArray();
				//クリアしてるステージ分ラインは引いてあるはずなので、次に進む分しか引かないようにラインを非表示
				PinManager[i].SetDrawLine(false);
				//ただしドローラインは許可する
				PinManager[i].SetDrawLineEnable(true);
				//ピンの繰り返し回転を再生
				PinManager[i].IsPlayCurrentPinAnimation = true;
				//エリアクリアフラグが立っていたら、エリアピン再生
				if (SaveData.IsAreaCleared(element))
				{
					// IsClear is only ever set to true, here and in ClearInGame; nothing in this
					// class sets it back to false.
					PinManager[i].IsClear = true;
				}

			}

		}

		//--------------------------------------------------------------------
		//エリアセレクト中の状態
		private void State_AreaSelect()
		{
			//フリックする角度を取得
			Vector3 InputVector = InputManager.I.getFrameSwipe(0);
			// The smoothed speed moves toward this frame's swipe, is scaled by CameraMoveSpeed and
			// added to the camera position, and then x and y are clamped. Example: speed 0, swipe
			// (50, 0) and factor 0.1 give speed (5, 0) and a shift of (-0.05, 0).
			Vector3 CameraPos = Camera.main.transform.position;
			//線形補完で和やかに旅をしましょうよ
			CameraLastSpeed = Vector3.Lerp(CameraLastSpeed, InputVector, CameraMoveComplement * Time.deltaTime);
			InputVector = CameraLastSpeed;

			InputVector *= CameraMoveSpeed;
			CameraPos += InputVector;
			//カメラの移動できる範囲に制限かけますよ
			CameraPos.x = Mathf.Clamp(CameraPos.x, CameraRangeMin.x, CameraRangeMax.x);
			CameraPos.y = Mathf.Clamp(CameraPos.y, CameraRangeMin.y, CameraRangeMax.y);

			Camera.main.transform.position = CameraPos;

			//エリアのコライダーを有効にし、ピンのコライダーを無効にする
			for (int i = 0; i < PinManager.Length; i++)
			{
				// Re-applied every frame so that a tap hits an area collider rather than a pin;
				// the STAGE_SELECT_* states do the opposite.
				PinManager[i].SetCollider(true);
				PinManager[i].SetAllPinCollider(false);
			}
		}
		private void State_AreaSelectCamera()
		{
			
		}
//-------------------------------------------------
		/// <summary>
		/// 初回前半処理
		/// </summary>
		private void State_StageClearEvent_Before()
		{
			// After a fixed 1 second, the path splits. A plain stage clear calls SetFadePin on the
			// current pin and waits in DRAWMAGIC. An area's last stage skips that wait and draws
			// the line at once, because the area demo follows.
			Wait += Time.deltaTime;
			if (Wait >= 1.0f)
			{
				if (isPlayAreaClearDemo == false)
				{
					SetIslandState(ISLANDSTATE.STAGE_CLEAR_EVENT_DRAWMAGIC);
					PinManager[(int)CurrentArea].SetFadePin(false, PinManager[(int)CurrentArea].GetCurrentPin());
					Sound.Play(SEList.InGameVertexAppear);
				}
				else
				{
					//段階的にラインを描画
					Sound.Play(SEList.IslandLineExpand);
					PinManager[(int)CurrentArea].SetDrawLine(true);
					SetIslandState(ISLANDSTATE.STAGE_CLEAR_EVENT_DRAWLINE);
				}

				Wait = 0.0f;
			}
		}

		/// <summary>
		/// 魔法陣引き出し
		/// </summary>
		private void State_StageClearEvent_DrawMagic()
		{
			// DrawPinWait seconds after the pin fade, the line is drawn; this is the same step as
			// the else branch of State_StageClearEvent_Before, one state later.
			Wait += Time.deltaTime;
			if (Wait >= DrawPinWait)
			{
				//段階的にラインを描画
				Sound.Play(SEList.IslandLineExpand);
				PinManager[(int)CurrentArea].SetDrawLine(true);
				SetIslandState(ISLANDSTATE.STAGE_CLEAR_EVENT_DRAWLINE);

				Wait = 0.0f;
			}
		}
		/// <summary>
		/// 段階的にラインの引き出し
		/// </summary>
		private void State_StageClearEvent_DrawLine()
		{
			Wait += Time.deltaTime;
			if (Wait >= DrawLineWait)
			{
				SetIslandState(ISLANDSTATE.STAGE_CLEAR_EVENT);

				Wait = 0.0f;
			}
		}

		/// <summary>
		/// ラインを引き終わったところから
		/// </summary>
		private void State_StageClearEvent()
		{   //エリアをクリアした時にエリアクリアデモを再生したら
			// With no demo, the stage clear is saved here and the state returns to the area's
			// STAGE_SELECT_* state. With the demo, saving waits until the unlock or ending state,
			// after the whole demo has played.
			if (isPlayAreaClearDemo)
			{
				SetIslandState(ISLANDSTATE.STAGE_CLEAR_EVENT_AFTER);
			}
			//エリアクリアデモを再生しない時
			else
			{
				//現在エリアのステージエリア取得
				IslandStageElementType element = GetStageElementFromArea(CurrentArea);
				SetIslandState(CurrentArea);
				//ステージクリア済み
				SaveData.AddClearedStage(element);
			}
		}

		/// <summary>
		/// 魔法陣を引いてから後半処理
		/// </summary>
		private void State_StageClearEvent_After()
		{
			// Fixed 1 second pause before the area clear demo starts.
			Wait += Time.deltaTime;
			if (Wait >= 1.0f)
			{
				SetIslandState(ISLANDSTATE.AREA_CLEAR_DEMO_BEFORE);
				Wait = 0.0f;
			}

		}

		//エリアクリアデモ前半部分
		private void State_AreaClearDemo_Before()
		{
			// Runs for a single frame: starts the current area's magic-line animation and sound,
			// hides the island dock, and hands over to AREA_CLEAR_DEMO_MAGICLINE.
			SetIslandState(ISLANDSTATE.AREA_CLEAR_DEMO_MAGICLINE);
			PinManager[(int)CurrentArea].SetDrawMagicLineEnable(true);
			PinManager[(int)CurrentArea].SetStartAnimationMagicLine();
			Sound.Play(SEList.IslandMagicLineExpand);
			DockObject.SetActiveIslandDock(false);
		}
		
		//エリアクリアデモ魔法陣引き部分
		private void State_AreaClearDemo_MagicLine()
		{
			Wait += Time.deltaTime;
			if(Wait >= DrawMagicWait) 
			{
				// The area's pins, lines and magic-line are hidden just before its demo prefab,
				// picked by (int)CurrentArea, is spawned.
				PinManager[(int)CurrentArea].DrawPinArray(false);
				PinManager[(int)CurrentArea].SetDrawLineEnable(false);
				PinManager[(int)CurrentArea].SetDrawMagicLineEnable(false);

				GameObject.Instantiate(AreaClearDemo[(int)CurrentArea]);
				SetIslandState(ISLANDSTATE.AREA_CLEAR_DEMO);
				Wait = 0.0f;
			}
		}

		//エリアクリアデモ再生中
		private void State_AreaClearDemo()
		{
			Wait += Time.deltaTime;

			// The two checks are independent, so the background change is requested again on every
			// frame between ChangeBGWait and DemoWait.
			if (Wait >= ChangeBGWait[(int)CurrentArea])
			{
				//フィードバックが終わったら背景変化
				BackGround.ChangeAnimation(CurrentArea);
			}
			//背景変化処理が終わったら
			if (Wait >= DemoWait[(int)CurrentArea])
			{
				SetIslandState(ISLANDSTATE.AREA_CLEAR_DEMO_AFTER);
				// Cleared here so that the next stage clear takes the plain path unless
				// ClearInGame sets the flag again.
				isPlayAreaClearDemo = false;
				Wait = 0.0f;
			}
		}

		//エリアクリアデモ後の処理
		private void State_AreaClearDemo_After()
		{
			//現在エリアの効果音停止
			StopAreaSE(CurrentArea);
			// FIRE_FOREST and ICE_MOUNTAIN restore the area's pins and lines, pull the camera back
			// to area select and wait in an unlock state. LIGHT_TREE pulls back to the title view,
			// spawns the ending prefab, hides every area's pins and enters ENDING. An INVALID area
			// only has its sound stopped.
			switch (CurrentArea)
			{
				case ISLAND_AREA.FIRE_FOREST:
				{
					PinManager[(int)CurrentArea].DrawPinArray(true);
					PinManager[(int)CurrentArea].SetDrawLineEnable(true);
					IslandCamera.MoveAreaSelect(true);
					SetIslandState(ISLANDSTATE.AREA_UNLOCK_DEMO_ICE);
					Sound.Play(SEList.TitleEnv);
					break;
				}
				case ISLAND_AREA.ICE_MOUNTAIN:
				{
					PinManager[(int)CurrentArea].DrawPinArray(true);
					PinManager[(int)CurrentArea].SetDrawLineEnable(true);
					IslandCamera.MoveAreaSelect(true);
					SetIslandState(ISLANDSTATE.AREA_UNLOCK_DEMO);
					Sound.Play(SEList.TitleEnv);
					break;
				}
				case ISLAND_AREA.LIGHT_TREE:
				{
					IslandCamera.MoveTitle(true);
					SetIslandState(ISLANDSTATE.ENDING);
					GameObject.Instantiate(EndingPrefav);
					Sound.Play(SEList.EndingZoomOut);
					Sound.Play(SEList.TitleAdditiveEnv);
					Sound.Play(SEList.IslandBirdsTweetFar);
		
					for (int i = 0; i < PinManager.Length; i++)
					{
						//エリアごとにピン、ドローライン、魔法陣を非表示
						PinManager[i].DrawPinArray(false);
						PinManager[i].SetDrawLineEnable(false);
						PinManager[i].SetDrawMagicLineEnable(false);
					}
					break;
				}
			}
		}

		/// <summary>
		/// 現在エリアに対応したステージエレメントを返す
		/// </summary>
		/// <param name="_inArea">エリア</param>
		/// <returns>ステージエレメント</returns>
		private IslandStageElementType GetStageElementFromArea(ISLAND_AREA _inArea)
		{
			// Same pairing that the ClearInGame, FailedInGame and TouchArea switches write out by
			// hand: FIRE_FOREST to WATER, ICE_MOUNTAIN to FLAME, LIGHT_TREE to LIGHT; any other
			// value gives INVALID.
			switch (_inArea)
			{
				case ISLAND_AREA.FIRE_FOREST:
					return IslandStageElementType.WATER;
				case ISLAND_AREA.ICE_MOUNTAIN:
					return IslandStageElementType.FLAME;
				case ISLAND_AREA.LIGHT_TREE:
					return IslandStageElementType.LIGHT;
			}
			return IslandStageElementType.INVALID;
		}
		

		public ISLANDSTATE GetIslandState()
		{
			return this.IslandState;
		}
		/// <summary>
		/// Plain setter with no side effects; the camera, pins and sounds are changed only by the
		/// callers.
		/// </summary>
		public void SetIslandState(ISLANDSTATE _inState)
		{
			this.IslandState = _inState;
		}
		/// <summary>
		/// アイランドモードに来た時にアイランドマネージャーのステートをチェンジ
		/// </summary>
		public void MoveStateAreaSelect()
		{
			//現在エリアのSE止める
			StopAreaSE(IslandState);
			// The area ambience, picked by the STAGE_SELECT_* state being left, is stopped above
			// before the title ambience starts; the extra layer plays only once everything is
			// cleared.
			Sound.Play(SEList.TitleEnv);
			if (SaveData.isAllCleared)
			{
				Sound.Play(SEList.TitleAdditiveEnv);
			}
			for (int i = 0; i < PinManager.Length; i++)
			{
				PinManager[i].SetAllPinCollider(false);
			}

			PlayBGM();
			// Update moves on to AREA_SELECT once the camera move started on the next line
			// finishes.
			IslandState = ISLANDSTATE.AREA_SELECT_CAMERA;
			IslandCamera.MoveAreaSelect(true);
		}
		/// <summary>
		/// タイトルに戻る時にアイランドマネージャーのステートをチェンジ
		/// </summary>
		public void MoveStateTitle()
		{
			// Update waits in SCENE_MOVE_TITLE until this camera move ends, then shows the title
			// dock.
			IslandState = ISLANDSTATE.SCENE_MOVE_TITLE;
			//タイトルに戻る時にカメラ引く
			IslandCamera.MoveTitle(true);
			for (int i = 0; i < PinManager.Length; i++)
			{
				//エリアごとにコライダー、ドローライン、現在のピンの点滅を初期化
				PinManager[i].SetCollider(false);
				PinManager[i].SetAllPinCollider(false);
				PinManager[i].DrawPinArray(false);
				PinManager[i].SetDrawLineEnable(false);
				PinManager[i].IsPlayCurrentPinAnimation = false;
			}
			Sound.Controller.StopByOrder(SEList.TitleAdditiveEnv, 0);
		}
		/// <summary>
		/// _inAreaが指定したエリアのアイランドステート取得
		/// アイランドマネージャーに3つあるアイランドステートのどれを取るのかを制御
		/// </summary>
		/// <param name="_inArea">エリア</param>
		public void SetIslandState(ISLAND_AREA _inArea)
		{
			// INVALID or any other area leaves IslandState unchanged.
			switch (_inArea)
			{
				case ISLAND_AREA.FIRE_FOREST:
					IslandState = ISLANDSTATE.STAGE_SELECT_FRAME;
					break;
				case ISLAND_AREA.ICE_MOUNTAIN:
					IslandState = ISLANDSTATE.STAGE_SELECT_WATER;
					break;
				case ISLAND_AREA.LIGHT_TREE:
					IslandState = ISLANDSTATE.STAGE_SELECT_LIGHT;
					break;
			}
		}

		/// <summary>
		/// ステージクリア時の処理
		/// </summary>
		public void ClearInGame()
		{
			//総ステージ数初回処理
			InitializePin();

			// Pins are rebuilt from save data first. The switch then reads the STAGE_SELECT_*
			// state still held from stage select to pick the area, its element and its ambience;
			// any other state sends the camera to area select and returns.
			IslandStageElementType element = IslandStageElementType.INVALID;
			//クリア時点の向いてるエリアを見て
			switch (IslandState)
			{
				case ISLANDSTATE.STAGE_SELECT_FRAME:
					IslandCamera.MoveStageSelect(false, ISLAND_AREA.FIRE_FOREST);
					CurrentArea = ISLAND_AREA.FIRE_FOREST;
					element = IslandStageElementType.WATER;
					if (SaveData.IsAreaCleared(IslandStageElementType.WATER))
					{
						Sound.Play(SEList.IslandFireIslandAfter);
					}
					else
					{
						Sound.Play(SEList.IslandFireIslandBefore);
					}
					break;
				case ISLANDSTATE.STAGE_SELECT_WATER:
					IslandCamera.MoveStageSelect(false, ISLAND_AREA.ICE_MOUNTAIN);
					CurrentArea = ISLAND_AREA.ICE_MOUNTAIN;
					element = IslandStageElementType.FLAME;
					if (SaveData.IsAreaCleared(IslandStageElementType.FLAME))
					{
						Sound.Play(SEList.IslandIceIslandAfter);
					}
					else
					{
						Sound.Play(SEList.IslandIceIslandBefore);
					}
					break;
				case ISLANDSTATE.STAGE_SELECT_LIGHT:
					IslandCamera.MoveStageSelect(false, ISLAND_AREA.LIGHT_TREE);
					CurrentArea = ISLAND_AREA.LIGHT_TREE;
					element = IslandStageElementType.LIGHT;
					if (SaveData.IsAreaCleared(IslandStageElementType.LIGHT))
					{
						Sound.Play(SEList.IslandTreeIslandAfter);
					}
					else
					{
						Sound.Play(SEList.IslandTreeIslandBefore);
					}
					break;
				default:
					IslandCamera.MoveAreaSelect(false);
					CurrentArea = ISLAND_AREA.INVALID;
					element = IslandStageElementType.INVALID;
					return;
			}
			//現在のクリアしてるステージ数を見て
			int clearedStage = SaveData.GetClearedStage(element);
			// Only a newly cleared stage moves on to the clear event. Example: with 5 stages and 3
			// saved clears, the draw count is 4, SetPinAlpha(0, 4) runs and the event plays. With
			// 4 saved clears, the fifth stage is the last, so the area is flagged clear and the
			// demo path is chosen. With 5 saved clears, nothing more happens and the
			// STAGE_SELECT_* state is kept.
			int stageNum = PinManager[(int)CurrentArea].GetStageNum();
			if (stageNum > clearedStage)
			{
				//前に出現させておいたラインを非表示に
				PinManager[(int)CurrentArea].SetDrawLine(false);
				//新しく出現させるエリアのピンを出した上で0 ~ クリアした回数分描画し
				PinManager[(int)CurrentArea].SetDrawNum(clearedStage + 1);
				//クリアフラグを立ててないところまで非表示にする
				PinManager[(int)CurrentArea].DrawPinArray();
				PinManager[(int)CurrentArea].SetPinAlpha(0.0f, clearedStage + 1);

				if (stageNum == clearedStage + 1)
				{
					PinManager[(int)CurrentArea].IsClear = true;
					isPlayAreaClearDemo = true;
					//次のステートに行く前にSEを止める（エリアクリアデモの分はあとから再生するため）
					StopAreaSE(IslandState);

				}

				// Both paths start at STAGE_CLEAR_EVENT_BEFORE, where isPlayAreaClearDemo picks
				// the branch. The save count is not raised yet, so GetClearedStage still returns
				// the old value during the event.
				SetIslandState(ISLANDSTATE.STAGE_CLEAR_EVENT_BEFORE);
			}
		}
		/// <summary>
		/// ステージ失敗時の処理
		/// </summary>
		public void FailedInGame()
		{
			// Picks the area the same way ClearInGame does, but changes no save data: pins are
			// rebuilt from save data and the STAGE_SELECT_* state for CurrentArea is restored, so
			// Update resumes enabling that area's pin colliders.
			switch (IslandState)
			{
				case ISLANDSTATE.STAGE_SELECT_FRAME:
					IslandCamera.MoveStageSelect(false, ISLAND_AREA.FIRE_FOREST);
					CurrentArea = ISLAND_AREA.FIRE_FOREST;
					if (SaveData.IsAreaCleared(IslandStageElementType.WATER))
					{
						Sound.Play(SEList.IslandFireIslandAfter);
					}
					else
					{
						Sound.Play(SEList.IslandFireIslandBefore);
					}
					break;
				case ISLANDSTATE.STAGE_SELECT_WATER:
					IslandCamera.MoveStageSelect(false, ISLAND_AREA.ICE_MOUNTAIN);
					CurrentArea = ISLAND_AREA.ICE_MOUNTAIN;
					if (SaveData.IsAreaCleared(IslandStageElementType.FLAME))
					{
						Sound.Play(SEList.IslandIceIslandAfter);
					}
					else
					{
						Sound.Play(SEList.IslandIceIslandBefore);
					}
					break;
				case ISLANDSTATE.STAGE_SELECT_LIGHT:
					IslandCamera.MoveStageSelect(false, ISLAND_AREA.LIGHT_TREE);
					CurrentArea = ISLAND_AREA.LIGHT_TREE;
					if (SaveData.IsAreaCleared(IslandStageElementType.LIGHT))
					{
						Sound.Play(SEList.IslandTreeIslandAfter);
					}
					else
					{
						Sound.Play(SEList.IslandTreeIslandBefore);
					}
					break;
				default:
					IslandCamera.MoveAreaSelect(false);
					CurrentArea = ISLAND_AREA.INVALID;
					return;
			}
			InitializePin();
			IslandCamera.MoveStageSelect(false, CurrentArea);
			SetIslandState(CurrentArea);
		}
		/// <summary>
		/// タイトル遷移時の処理
		/// </summary>
		public void InitializeFromTitle()
		{
			// With everything cleared, the camera goes to the general area select view. Otherwise
			// it focuses on the next area to play, found by counting cleared areas over element
			// values 0 to 2; for example, one cleared area gives ICE_MOUNTAIN. A count of 3
			// without the all-cleared flag matches no case, so neither the camera nor the state
			// changes.
			int clearCount = 0;
			if (SaveData.IsAllCleared())
			{
				IslandCamera.MoveAreaSelect(true);
				SetIslandState(ISLANDSTATE.AREA_SELECT_CAMERA);
			}
			else
			{
				for (int i = 0; i < 3; i++)
				{
					if (SaveData.IsAreaCleared((IslandStageElementType)i))
					{
						clearCount++;
					}
				}

				switch (clearCount)
				{
					case 0:
						IslandCamera.MoveForcusAreaSelect(true, ISLAND_AREA.FIRE_FOREST);
						SetIslandState(ISLANDSTATE.AREA_SELECT_CAMERA);
						break;
					case 1:
						IslandCamera.MoveForcusAreaSelect(true, ISLAND_AREA.ICE_MOUNTAIN);
						SetIslandState(ISLANDSTATE.AREA_SELECT_CAMERA);
						break;
					case 2:
						IslandCamera.MoveForcusAreaSelect(true, ISLAND_AREA.LIGHT_TREE);
						SetIslandState(ISLANDSTATE.AREA_SELECT_CAMERA);
						break;
				}
			}
			InitializePin();
			for (int i = 0; i < PinManager.Length; i++)
			{
				PinManager[i].SetFadeAllPin(false);
			}
			if (SaveData.isAllCleared)
			{
				Sound.Play(SEList.TitleAdditiveEnv);
			}
			// The BGM continue state is reset before playing from the start, the same pair of
			// calls the unlock states use.
			Sound.Controller.ResetContinue(BGMList.StageSelectBeforeClearBGM);
			Sound.Controller.PlayByOrder(BGMList.StageSelectBeforeClearBGM, 0);
		}

		/// <summary>
		/// エリアにタッチした時に入れてね
		/// </summary>
		/// <param name="_TouchArea">タッチしたエリア</param>
		public void TouchArea(ISLAND_AREA _TouchArea)
		{
			//かすりタッチ防止
			if (IslandState == ISLANDSTATE.STAGE_SELECT_CAMERA)
				return;
			//エリアをタッチしてくれたらカメラのステートをチェンジさせる
			SetIslandState(ISLANDSTATE.STAGE_SELECT_CAMERA);
			//タッチしたシーンの移動
			CurrentArea = _TouchArea;
			// A second touch while the first zoom is still running is ignored by the check above.
			// CurrentArea is set before this move because Update's STAGE_SELECT_CAMERA case reads
			// it when the move ends.
			IslandCamera.MoveStageSelect(true, _TouchArea);

			//それぞれのピンコライダーのアクティブを切って、
			for (int i = 0; i < PinManager.Length; i++)
			{
				// Area colliders go off so that no other area can be touched during the zoom; the
				// pin colliders of CurrentArea are enabled once a STAGE_SELECT_* state is reached.
				PinManager[i].SetCollider(false);
			}
			//エリア移動時の効果音
			Sound.Play(SEList.IslandZoom);
			//エリアをタッチしてるので効果音を止める
			Sound.Controller.StopByOrder(SEList.TitleEnv, 0);
			Sound.Controller.StopByOrder(SEList.TitleAdditiveEnv, 0);
			StopBGM();
			// The before or after ambience is chosen by whether the area is saved as cleared,
			// using the fixed area-to-element pairing.
			switch (CurrentArea)
			{
				case ISLAND_AREA.FIRE_FOREST:
					if (SaveData.IsAreaCleared(IslandStageElementType.WATER))
					{
						Sound.Play(SEList.IslandFireIslandAfter);
					}
					else
					{
						Sound.Play(SEList.IslandFireIslandBefore);
					}
					break;
				case ISLAND_AREA.ICE_MOUNTAIN:
					if (SaveData.IsAreaCleared(IslandStageElementType.FLAME))
					{
						Sound.Play(SEList.IslandIceIslandAfter);
					}
					else
					{
						Sound.Play(SEList.IslandIceIslandBefore);
					}
					break;
				case ISLAND_AREA.LIGHT_TREE:
					if (SaveData.IsAreaCleared(IslandStageElementType.LIGHT))
					{
						Sound.Play(SEList.IslandTreeIslandAfter);
					}
					else
					{
						Sound.Play(SEList.IslandTreeIslandBefore);
					}
					break;
				default:
					Debug.LogError("エリアセレクトでバグ、バグ！！");
					break;
			}
		}
		/// <summary>
		/// タッチチェックをしてくれます
		/// </summary>
		/// <returns>現在エリアのピンをタッチしたらtrue</returns>
		public bool ChkTouchCurrentPin()
		{
			// Uses CurrentArea as the PinManager index, so it relies on an earlier TouchArea,
			// ClearInGame or FailedInGame having set a real area.
			return PinManager[(int)CurrentArea].ChkTouchCurrentPin();
		}
		/// <summary>
		/// 関数名が出す音を止めるだけ
		/// </summary>
		/// <param name="_inState">現在のアイランドステート</param>
		private void StopAreaSE(ISLANDSTATE _inState)
		{
			// Keyed by state rather than by area: STAGE_SELECT_WATER maps to the ice sounds and
			// STAGE_SELECT_FRAME to the fire sounds; any other state stops nothing.
			switch (_inState)
			{
				case ISLANDSTATE.STAGE_SELECT_WATER:
					Sound.Controller.StopByOrder(SEList.IslandIceIslandBefore, 0);
					Sound.Controller.StopByOrder(SEList.IslandIceIslandAfter, 0);
					break;
				case ISLANDSTATE.STAGE_SELECT_FRAME:
					Sound.Controller.StopByOrder(SEList.IslandFireIslandBefore, 0);
					Sound.Controller.StopByOrder(SEList.IslandFireIslandAfter, 0);
					break;
				case ISLANDSTATE.STAGE_SELECT_LIGHT:
					Sound.Controller.StopByOrder(SEList.IslandTreeIslandBefore, 0);
					Sound.Controller.StopByOrder(SEList.IslandTreeIslandAfter, 0);
					break;
			}
		}

		private void StopAreaSE(ISLAND_AREA _inArea)
		{
			// Area-keyed twin of the state overload, used after the area clear demo, when
			// IslandState no longer names the area.
			switch (_inArea)
			{
				case ISLAND_AREA.ICE_MOUNTAIN:
					Sound.Controller.StopByOrder(SEList.IslandIceIslandBefore, 0);
					Sound.Controller.StopByOrder(SEList.IslandIceIslandAfter, 0);
					break;
				case ISLAND_AREA.FIRE_FOREST:
					Sound.Controller.StopByOrder(SEList.IslandFireIslandBefore, 0);
					Sound.Controller.StopByOrder(SEList.IslandFireIslandAfter, 0);
					break;
				case ISLAND_AREA.LIGHT_TREE:
					Sound.Controller.StopByOrder(SEList.IslandTreeIslandBefore, 0);
					Sound.Controller.StopByOrder(SEList.IslandTreeIslandAfter, 0);
					break;
			}
		}
		private void PlayBGM()
		{
			//フェード処理の状態をリセット
			Sound.Controller.ResetFade(BGMList.StageSelectBeforeClearBGM);
			Sound.Controller.PlayByContinue(BGMList.StageSelectBeforeClearBGM, 1);
		}
		private void StopBGM()
		{
			//音を止めるときのみ再生初期化
			Sound.Controller.StopByOrder(BGMList.StageSelectBeforeClearBGM, 0);
		}
	}


}
