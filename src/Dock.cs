/*
 * Handles the dock buttons that move between title, stage select, in-game and the endless modes.
 * Each scene or mode switch goes through GameManager, and this class toggles its dock objects and
 * overlay filter. Start shows the docks for the current scene and loads the title-to-game delay
 * into a timer. On the title scene, TransitionToGame first plays the book-opening and camera zoom
 * and sets a flag, and Update waits for the timer before requesting the game scene. Back input in
 * stage select depends on IslandModeManager's state.
 */
using UnityEngine;

namespace cynotor
{
	public class Dock : MonoBehaviour
	{
		/// <summary>
		/// Times the delay between starting the title-to-game animation and the actual scene
		/// request. Start sets its limit from mTitleToEndlessDelayTime.
		/// </summary>
		private GameTimer mTransitionTimer = new GameTimer();

		[Header("ドックのオブジェクト")]
		//遷移に必要なドックオブジェクト
		[SerializeField] private GameObject mDockTitle; //タイトル
		[SerializeField] private GameObject mDockInGame; //InGame
		[SerializeField] private GameObject mDockIsland; //Island

		/// <summary>
		/// Used by ModeChangeToIsland and by back input in stage select. If it is not assigned,
		/// Start searches for it on the title scene.
		/// </summary>
		[SerializeField] private IslandModeManager mIslandMode = null;

		//オーバーレイフィルター
		[Header("オーバーレイフィルター")]
		[SerializeField] private GameObject mOverlayFilter;

		//本のアニメーションオブジェクト
		[Header("タイトルのカメラアニメーションオブジェクト")]
		[SerializeField] private string mTitleCamera;
		/// <summary>
		/// This name and mTitleCamera are resolved with GameObject.Find when the transition starts,
		/// so they must match objects that are active in the scene.
		/// </summary>
		[Header("タイトルの本アニメーションオブジェクト")]
		[SerializeField] private string mTitleBook;

		//タイトルからエンドレス
		private bool mIsTitleToEndless = false;
		[Header("タイトルからエンドレスに遷移するまでのディレイ")]
		[SerializeField] private float mTitleToEndlessDelayTime = 3.0f;



		void Start()
		{
			//初期化処理
			InitializeDock();

			//タイトルからエンドレスのタイマー設定
			mTransitionTimer.mTimeLimit = mTitleToEndlessDelayTime;

			//アイランドモードマネージャーを探す
			if(GameManager.NowScene == GameManager.SCENE.TITLE && mIslandMode == null)
			{
				// The search runs only on the title scene. On other scenes an unassigned
				// mIslandMode stays null, and BackTransitionInStageSelect returns early.
				mIslandMode = GameObject.FindObjectOfType<IslandModeManager>();
			}
		}

		void Update()
		{
			//遷移更新処理
			UpdateTransition();
		}

        //初期化
		private void InitializeDock()
		{
			//全てオフに設定
			mDockTitle.SetActive(false);
			// All three docks start hidden. Scenes other than TITLE and INGAME leave them all off.
			mDockInGame.SetActive(false);
			mDockIsland.SetActive(false);


			switch(GameManager.NowScene)
			{
				//オープニングとタイトル
				case GameManager.SCENE.TITLE:
					// The title scene shows both the title dock and the island dock.
					mDockTitle.SetActive(true);
					mDockIsland.SetActive(true);
					break;

				//ゲーム内
				case GameManager.SCENE.INGAME:
					mDockInGame.SetActive(true);
					break;
			}
		}

		/// <summary>
		/// タイトルからエンドレスで遷移を待つ処理
		/// </summary>
		private void UpdateTransition()
		{
			// Because && short-circuits, the timer's update() is called only while
			// mIsTitleToEndless is true.
			if(mIsTitleToEndless && mTransitionTimer.update())
			{
				if(!GameManager.instance.TransitionToGame())
				{
					// The flag is cleared even when the transition fails, so a failed request is
					// not retried.
					DebugLogManager.I.AddError("Dock.cs UpdateTransition : Transition failed!");
				}
				
				//遷移が終わったのでフラグのリセット
				mIsTitleToEndless = false;
			}
		}

		/// <summary>
		/// タイトル画面へのドックボタンから呼び出す処理
		/// </summary>
		public void TransitionToTitle()
		{
			if(GameManager.instance.TransitionToTitle())
			{
				// The overlay filter comes on only when GameManager accepts the transition.
				mOverlayFilter.SetActive( true );
			}
		}

		/// <summary>
		/// オープニングに遷移する処理
		/// </summary>
		public void TransitionToOpening()
		{
			if(GameManager.instance.TransitionToOpening())
			{
				mOverlayFilter.SetActive( true );
			}
		}

		/// <summary>
		/// ゲーム内に遷移する処理
		/// </summary>
		public void TransitionToGame()
		{
			//現在がタイトル画面の時
			if(GameManager.NowScene == GameManager.SCENE.TITLE)
			{
				//フラグを立てる
				mIsTitleToEndless = true;

				// On the title scene, the scene change is deferred: the flag starts the delay
				// counted in UpdateTransition while the book and camera animations play.
				mOverlayFilter.SetActive(true);

				//サウンド停止処理
				Sound.Controller.StopByOrder(BGMList.StageSelectBeforeClearBGM,0);
				Sound.Controller.StopByOrder(SEList.TitleEnv, 0);
				
				//探して取ってくる
				GameObject tbookObj = GameObject.Find(mTitleBook);
				
				//子をすべてアクティブに
				for( int i = 0; i < tbookObj.transform.childCount; i++ )
				{
					// All children of the book are activated before the Open trigger fires.
					tbookObj.transform.GetChild(i).gameObject.SetActive( true );
				}
				tbookObj.transform.GetChild(0).gameObject.SetActive(true);
				
				//アニメーションの開始
				tbookObj.GetComponent<AnimatorSEController>().PlayAnimationTrigger("Open");
				
				//カメラオブジェクトを探す
				GameObject tcameraObj = GameObject.Find(mTitleCamera);

				//アニメーションの開始
				tcameraObj.GetComponent<Animator>().SetTrigger("Zoom");
				//スクリプト側の更新を呼ぶ
				tcameraObj.GetComponent<TitleCamera>().ActivateTitleCamera();
			}
			//ゲーム内に遷移
			else if(GameManager.instance.TransitionToGame())
			{
				//クリックサウンドを再生
				PlayTouchSE();
				
				//強制的に隠す
				mOverlayFilter.SetActive( true );
			}		
		}

		//リセット
		public void ResetCurrentWave()
		{
			//アイランド
			GameManager.instance.IslandCurrentWave = 0;
			//BGMループ再生
			if(GameManager.NowMode == GameManager.MODE.ISLAND)
			{
				// The BGM follows the current mode: island mode gets the island track and every
				// other mode the regular in-game one.
				Sound.Controller.PlayByContinue(BGMList.IslandInGameBGM, 1);
			}
			else
			{
				Sound.Controller.PlayByContinue(BGMList.InGameBGM, 1);
			}
		}

		//タイムアタックモードに遷移
		public void ModeChangeToEndlessTimeattack()
		{
			//ゲームマネージャーに直接遷移
			GameManager.instance.ModeChange(GameManager.MODE.ENDLESS_TIMEATTACK);
		}

		//パズルモードに遷移
		public void ModeChangeToEndlessPuzzle()
		{
			//ゲームマネージャーに直接遷移
			GameManager.instance.ModeChange(GameManager.MODE.ENDLESS_PUZZLE);
		}

		//ステージセレクトに遷移
		public void ModeChangeToIsland()
		{
			// The docks swap and IslandModeManager is initialized only if GameManager accepts the
			// move to stage select.
			if( GameManager.instance.MoveToStageSelect() )
			{
				SetActiveTitleDock( false );
				SetActiveIslandDock( true );

				//初期化
				mIslandMode.InitializeFromTitle();
			}
		}

		//タイトルに遷移
		public void ModeChangeToTitle()
		{
			if( GameManager.instance.MoveToTitle() )
			{
				SetActiveIslandDock( false );
			}
		}

		public bool SetActiveTitleDock( bool active )
		{
			if( active )
			{
				// The method always returns true; false is passed through to TitleDock's SetAppear
				// and SetDisappear.
				mDockTitle.GetComponent<TitleDock>().SetAppear( false );
			}
			else
			{
				mDockTitle.GetComponent<TitleDock>().SetDisappear( false );
			}

			return true;
		}

		public bool SetActiveIslandDock( bool active )
		{
			// Unlike the title dock, the result here comes from IslandDock.SetEnable.
			return mDockIsland.GetComponent<IslandDock>().SetEnable(active);
		}
		
		/// <summary>
		/// Playes UI turch SE .
		/// </summary>
		public void PlayTouchSE()
		{
			//サウンド再生
			Sound.Play(SEList.UITouch );
		}

		
		/// <summary>
		/// Playes the cancel SE.
		/// </summary>
		public void PlayCancelSE()
		{
			//サウンド再生
			Sound.Play(SEList.UICancel );
		}

		//ステージセレクトで戻れる状態でダサれた場合
		public void BackTransitionInStageSelect()
		{
			//アイランドモードの情報へのアクセスがない場合
			if(mIslandMode == null) return;

			// ポップアップが出ていたら処理を飛ばす
			if( GameObject.FindObjectOfType<PopUpWindow>().isActiveWindow() )
			{
				// Back input is ignored while the popup window is active.
				DebugLogManager.I.AddException( "Dock.cs BackTransitionInStageSelect : Transition Failed; Popup is active." );
				return;
			}

			//モードの取得
			ISLANDSTATE islandState = mIslandMode.GetIslandState();
			// Stage-select states step back to area select. Area select returns to the title. Any
			// other state ignores back input.
			switch(islandState)
			{
			//ステージセレクトモードの時はエリアセレクトに
			case ISLANDSTATE.STAGE_SELECT_FRAME:
			case ISLANDSTATE.STAGE_SELECT_WATER:
			case ISLANDSTATE.STAGE_SELECT_LIGHT:
				mIslandMode.MoveStateAreaSelect();
				PlayCancelSE();
				break;
				
				//エリアセレクト
			case ISLANDSTATE.AREA_SELECT:
				// IslandModeManager moves to its title state before the GameManager move, and that
				// move hides the island dock only if it succeeds.
				mIslandMode.MoveStateTitle();
				ModeChangeToTitle();
				PlayCancelSE();
				break;
				
			default:
				break;
			}
		}

		//フィルター
		public void GUIFiltering(bool active)
		{
			mOverlayFilter.SetActive(active);
		}

		//レビューを送る or 送らないで選んでいる最中シーンチェンジした場合、動いているアニメーションを停止
		public void StopReviewWindow()
		{
			//ポップアップスクリプトの停止処理
			GameObject.FindObjectOfType<submit.PopupWindow>().StopPopupWindow();
		}
	}
}
