/*
 * Runs the game's scene flow, sound setup and island-mode bookkeeping from one object kept across
 * scene loads. SetScene starts a fade-out with OnFadeEnd as the callback. When the fade-out ends,
 * FadeOutTransition picks sounds, loads the target scene and sets mFadePreset; the next Update
 * then starts the fade-in and runs OnTransitionEnd. Scene status and mode are static, so other
 * classes read them through NowScene and NowMode. On the title an idle timer can send the game to
 * the opening demo, and island results are saved in TransitionToGame and checked after returning
 * to the title.
 */
using UnityEngine;

namespace cynotor {
    public class GameManager : IMonoSingleton<GameManager> {
        public enum MODE {
            NONE = 0,
            ENDLESS_TIMEATTACK,
            ENDLESS_PUZZLE,
            ISLAND,
            INVALID,
        }

        public enum SCENE {
            OPENING = 0,
            TITLE,
            INGAME,
            INVALID,
        }

        private Fader mFader;

        [Header("アイランドモードを制御するプレハブ")]
        [SerializeField]
        private IslandModeManager IslandMode;

        /// <summary>
        /// Set when a non-seamless SetScene starts its fade-out and cleared after the load or on a
        /// seamless switch. While it is set, the title idle timer does not run.
        /// </summary>
        private bool mIsTransitioning;  //ページ遷移中かどうか

        //遷移するページ先
        private SCENE mNextScene = SCENE.INVALID;

        //現在のシーン状態
        private static SCENE mSceneStatus = SCENE.TITLE;

        [Header("シーン名")]
        [SerializeField]
        private string mSceneOpening;       //オープニング
        [SerializeField]
        private string mSceneTitle;         //タイトル
        [SerializeField]
        private string mSceneInGame;        //ゲーム

        private bool mIsPause;       //ポーズ中かどうか
        private bool mIsCleared;     //ゲームクリアしたかどうか

        //初期モード
        [SerializeField]
        [Header("初期モード")]
        private MODE mDefaultMode = MODE.ENDLESS_TIMEATTACK;

        //現在プレイしてるモード
        private static MODE mMode = MODE.ENDLESS_TIMEATTACK;


        private int mSelectedStageNumber;           // 選択されたステージの番号

        private IslandProgressData mIslandProgressData; //ステージ進行データ

        public int IslandCurrentWave;  //現在のステージ番号

        /// <summary>
        /// A one-shot request that UpdateTransition reads and resets to NONE in the same call. A
        /// FADEIN set by FadeOutTransition therefore acts on the following Update.
        /// </summary>
        Fader.STATUS                mFadePreset = Fader.STATUS.NONE;    //フェードの状態

        public bool IsCleared {
            get { return mIsCleared; }
            set { mIsCleared = value; }
        }

        public int SelectedStageNumber {
            get { return mSelectedStageNumber; }
            // Choosing a stage clears the earlier clear result, so an old IsCleared cannot reach
            // the next island check.
            set {
                this.mSelectedStageNumber = value;
                mIsCleared      = false;
            }
        }

        [Header("オープニングデモ用タイマー")]
        public GameTimer mDemoTimer = new GameTimer();


        //アイランドモードの遷移先情報
        ISLANDSTATE TmpIslandState = ISLANDSTATE.NONE;

        //アイランドモード：現在クリア中ステージのピンボタンを押しているかどうか
        bool isTouchCurrentPin = false;

        void Awake() {
            //シングルトンなので、インスタンス生成したものとは別でインスタンスがあったら削除する
            if(this != instance) {
                // A second GameManager destroys its own object and returns before touching the
                // static mode. Only the object returned by instance sets mMode and loads the
                // progress data.
                Debug.Log("GameManager.cs Awake() : GameManager is already instantiated.");
                Destroy(gameObject);
                return;
            }

            // The object is kept across loads, so its Awake and Start run once. Setup for later
            // scenes happens in FadeOutTransition instead.
            DontDestroyOnLoad(gameObject);
            Application.targetFrameRate = 60;

            // The static mode is seeded from the inspector value only here. Later changes come
            // from ModeChange, MoveToStageSelect and MoveToTitle.
            mMode = mDefaultMode;

            mIslandProgressData = Resources.Load<IslandProgressData>("cynotor/Script/IslandProgressData");

            mIslandProgressData.Initialize();

            // The IslandMode reference is checked only when the game starts on the title scene.
            if(Application.loadedLevelName != mSceneTitle) {
                return;
            }
            if(IslandMode == null) {
                Debug.LogError("[GameManager] IslandModeManager not found");
            }
            
        }

        /// <summary>
        /// A missing preference counts as IntTrue, so BGM and SE start unmuted.
        /// </summary>
        void Start() {
            if(PlayerPrefs.GetInt(PrefKeys.BGMSwitch, PrefKeys.IntTrue) == PrefKeys.IntTrue)
                Sound.Controller.GetSoundGroup("BGM").Mute = false;
            else
                Sound.Controller.GetSoundGroup("BGM").Mute = true;

            if(PlayerPrefs.GetInt(PrefKeys.SESwitch, PrefKeys.IntTrue) == PrefKeys.IntTrue)
                Sound.Controller.GetSoundGroup("SE").Mute = false;
            else
                Sound.Controller.GetSoundGroup("SE").Mute = true;

			// フェード用コンポーネント取得
			mFader = GetComponent<Fader>();



            // シーン毎に初期化処理を行う
            string active_scene = Application.loadedLevelName;
            // Sets the starting status and sound from the scene loaded at launch. A name matching
            // none of the three leaves mSceneStatus at TITLE.
            if(active_scene == mSceneTitle) {
                mSceneStatus = SCENE.TITLE;

                if (mMode != MODE.ISLAND)
                {
                    Sound.Play(SEList.TitleEnv);
                }
            }
            else if (active_scene == mSceneInGame) {
                mSceneStatus = SCENE.INGAME;

                Sound.Play(BGMList.InGameBGM);
            }
            else if (active_scene == mSceneOpening) {
                mSceneStatus = SCENE.OPENING;

                Sound.Play(BGMList.OpeningDemoBGM);
            }
        }

        void Update() {

            UpdateScenes();

            UpdateTransition();
            
        }

        // フェード終了時に次シーンに切り替える処理
        void UpdateScenes()
        {
            // Only the title does per-frame work. OPENING and INGAME do nothing, and any other
            // value is logged.
            switch (mSceneStatus)
            {
                case SCENE.OPENING:

                    break;


                case SCENE.TITLE:
                    if (mMode != MODE.ISLAND)
                    {
                        if(!mIsTransitioning)
                        {
                            // Any touch resets the demo counter, so the opening demo starts only
                            // after an unbroken idle stretch counted by mDemoTimer.
                            if(InputManager.I.getTouches(false).Length == 0)
                            {
                                if(mDemoTimer.update() == true)
                                {
                                    // ポップアップ表示中もしくはロード中はOPに飛ばない
                                    if(GameObject.FindObjectOfType<PopUpWindow>().isActiveWindow())
                                    {
                                         // While a popup is open the counter restarts instead of
                                         // leaving the title.
                                         mDemoTimer.mTimeCnt = 0f;
                                         break;  
                                    }
										// The overlay filter is switched on before SetScene starts
										// the fade to the opening.
										GameObject.FindObjectOfType<PopUpWindow>().GetOverlayFilter().SetActive(true);
                                    SetScene(GameManager.SCENE.OPENING);
                                }
                            }
                            else
                            {
                                mDemoTimer.mTimeCnt = 0f;
                            }
                        }
                    }
                    break;

                case SCENE.INGAME:

                    break;

                default:
                    DebugLogManager.I.AddError("GameManager.cs UpdateScenes : Undefined scene status detected!");
                    break;
            }
        }

        //シーン遷移をゲームのモードによって調整するために、固定フェードで遷移してるからそれをやる";
        void UpdateTransition()
        {
            // FADEIN starts the fade-in and runs OnTransitionEnd at once, without waiting for the
            // fade to finish.
            switch (mFadePreset)
            {
                case Fader.STATUS.FADEIN:

                    mFader.SetFadeIn(OnFadeEnd);

                    OnTransitionEnd();


                    break;

                case Fader.STATUS.FADEOUT:

                    mFader.SetFadeOut(OnFadeEnd);

                    break;

                default:
                    break;
            }
            // Reset after every pass so each request acts only once.
            mFadePreset = Fader.STATUS.NONE;
        }



        // フェードアウト終了時に遷移先でやる処理
        void FadeOutTransition()
        {
            // Returns unless a non-seamless SetScene set the flag, so a fade-out ending at any
            // other time loads nothing.
            if (!mIsTransitioning) { return; }

            Sound.Controller.ResetAllContinue();

            string next_scene;
            switch (mNextScene)
            {
                case SCENE.OPENING:
                    next_scene = mSceneOpening;

                    //カメラの移動処理
                    Destroy(CameraManagar.instance.gameObject);

                    Sound.Controller.Stop(BGMList.OpeningDemoBGM);
                    Sound.Play(BGMList.OpeningDemoBGM);
                    // Going to the opening clears the saved island state, so a later
                    // ClearCheckInGame restores NONE.
                    ResetIslandState();
                    break;


                case SCENE.TITLE:
                    next_scene = mSceneTitle;
                    if (mMode == MODE.ISLAND)
                    {
                        // アイランドモードの場合
                        if (mSceneStatus == SCENE.INGAME)
                        {
                        }
                    }
                    else
                    {
                        Sound.Controller.ResetFade(SEList.TitleEnv);
                        Sound.Play(SEList.TitleEnv);
                    }
                    break;


                case SCENE.INGAME:
                    next_scene = mSceneInGame;

                    if (mMode == MODE.ISLAND)
                    {
                        Sound.Controller.ResetFade(BGMList.IslandInGameBGM);

                        // If the track is already playing it is marked with SetEnableContinue;
                        // otherwise it is started with PlayByContinue.
                        if (Sound.Controller.IsPlaying(BGMList.IslandInGameBGM))
                            Sound.Controller.SetEnableContinue(BGMList.IslandInGameBGM);
                        else
                            Sound.Controller.PlayByContinue(BGMList.IslandInGameBGM);
                    }
                    else
                    {

                        if (Sound.Controller.IsPlaying(BGMList.InGameBGM))
                            Sound.Controller.SetEnableContinue(BGMList.InGameBGM);
                        else
                            Sound.Controller.PlayByContinue(BGMList.InGameBGM);


                    }
                    break;

                default:
                    DebugLogManager.I.AddError("GameManager.cs FadeOutTransition : Undefined scene detected!");
                    // An unknown target logs and returns before the load, which leaves
                    // mIsTransitioning and mSceneStatus unchanged.
                    return;
            }

            // Status is set before the load request, so NowScene reports the target scene while
            // the load is in progress.
            mSceneStatus = mNextScene;

            //シーンのロードは毎回行う
            Application.LoadLevel(next_scene);

            InputManager.I.isEnabled = true;
            mDemoTimer.mTimeCnt = 0;
            mIsPause = false;
            mIsTransitioning = false;


            // The fade-in starts on the next Update through UpdateTransition, not from inside this
            // callback.
            mFadePreset = Fader.STATUS.FADEIN;
        }

        void OnTransitionEnd() {
            //アプリ開始時、カメラを定位置に移動させる
            if(mSceneStatus == SCENE.OPENING)
            {
                //何もしなくていい
                //カメラセットポジションをするとおかしくなる
            }
            else
            {
                // Every scene except the opening resets the camera position.
                CameraManagar.instance.InitializePosition();
            }

            if (mSceneStatus == SCENE.TITLE)
            {
                // Returning to the title in island mode runs the clear check, using the data
                // SaveIslandData stored before the game started.
                if (mMode == MODE.ISLAND)
                {
                    ClearCheckInGame();
                }
            }
        }

        void FadeInTransition() {    // フェードインが終了したら呼ばれる

            // Only checks that the status is a known scene; no per-scene work runs after a
            // fade-in.
            switch (mSceneStatus) {
                case SCENE.OPENING:
                    break;
                case SCENE.TITLE:
                    break;
                case SCENE.INGAME:
                    break;

                default:
                    DebugLogManager.I.AddError("GameManager.cs FadeInTransition : Undefined scene detected!");
                    return;
            }
        }

        // 外部からフェードイン、フェードアウト終了時に呼ばれる
        void OnFadeEnd(bool is_fade_in) {
            // The fader passes true for a finished fade-in and false for a finished fade-out.
            if(is_fade_in) {
                FadeInTransition();
                DebugLogManager.I.AddNotice("FadeInEnd");
            } else {
                FadeOutTransition();
                DebugLogManager.I.AddNotice("FadeOutEnd");
            }
        }

        // 現在のシーン状態を取得
        public static SCENE NowScene {
            get { return mSceneStatus; }
        }

        // 現在のゲームモード状態を取得
        public static MODE NowMode {
            get { return mMode; }
        }

        

        // ---------------------------- シーンに関する関数 ---------------------------- 

        public bool SetScene(SCENE nextScene, bool isSeamless = false) {
            // シーンのシームレス切り替え
            if(isSeamless) {
                // A seamless switch only changes the status and clears the input, pause and
                // transition flags. No fade or scene load happens, and mNextScene is left as it
                // was.
                mSceneStatus = nextScene;

                InputManager.I.isEnabled = true;
                mIsPause = false;
                mIsTransitioning = false;

                return true;
            }

            // フェードアウト開始、終了時に関数を呼ぶように設定
            if(mFader.SetFadeOut(OnFadeEnd)) {
                mIsTransitioning = true;
                mNextScene = nextScene;

                // A paused in-game BGM is played again before the stop calls below.
                if (Sound.Controller.IsPause(BGMList.InGameBGM))
                    Sound.Controller.PlayByOrder(BGMList.InGameBGM, 1);
                else if (Sound.Controller.IsPause(BGMList.IslandInGameBGM))
                    Sound.Controller.PlayByOrder(BGMList.IslandInGameBGM, 1);

                // 各シーン共通の終了処理
                if (mSceneStatus != mNextScene)
                {
                    // These stops run only when the target differs from the current scene;
                    // reloading the same scene keeps these sounds.
                    Sound.Controller.StopByOrder(BGMList.InGameBGM, 0);
                    Sound.Controller.StopByOrder(BGMList.IslandInGameBGM, 0);
                    Sound.Controller.StopByOrder(BGMList.StageSelectBeforeClearBGM, 0);
                    Sound.Controller.StopByOrder(BGMList.OpeningDemoBGM, 0);
                    Sound.Controller.StopByOrder(SEList.TitleEnv, 0);
                    Sound.Controller.StopByOrder(SEList.TitleAdditiveEnv, 0);
                    Sound.Controller.StopByOrder(SEList.IslandFireIslandBefore, 0);
                    Sound.Controller.StopByOrder(SEList.IslandFireIslandAfter, 0);
                    Sound.Controller.StopByOrder(SEList.IslandIceIslandBefore, 0);
                    Sound.Controller.StopByOrder(SEList.IslandIceIslandAfter, 0);
                    Sound.Controller.StopByOrder(SEList.IslandTreeIslandBefore, 0);
                    Sound.Controller.StopByOrder(SEList.IslandTreeIslandAfter, 0);
                }
                return true;
            }
            return false;
        }

        // 遷移系

        public bool TransitionToGame() {
            // Camera and island saves happen only when starting from the title. The island data
            // must be stored before the fade so ClearCheckInGame can use it after the return.
            if (mSceneStatus == SCENE.TITLE)
            {
                //カメラの移動処理
                CameraManagar.instance.SetDefaultPosition();


                //アイランドモードになったらデータを保存
                if (mMode == MODE.ISLAND)
                {
                    SaveIslandData();
                }
            }

            return SetScene(SCENE.INGAME);
        }

        public bool TransitionToTitle() {
            return SetScene(SCENE.TITLE);
        }

        public bool TransitionToOpening() {
            return SetScene(SCENE.OPENING);
        }

        public bool MoveToStageSelect() {
            // Stage select and title switch only the mode, without a scene change, and only on the
            // title scene. Each call returns false when the mode already matches.
            if(mSceneStatus != SCENE.TITLE) {
                DebugLogManager.I.AddError("GameManager.cs MoveToStageSelect : Current scene is not title!");
                return false;
            }

            if(mMode == MODE.ISLAND) {
                return false;
            }

            mMode = MODE.ISLAND;
            return true;
        }

        public bool MoveToTitle() {
            if(mSceneStatus != SCENE.TITLE) {
                DebugLogManager.I.AddError("GameManager.cs MoveToTitle : Current scene is not title!");
                return false;
            }

            if(mMode != MODE.ISLAND) {
                return false;
            }
            // Leaving stage select sets NONE, not an endless mode.
            mMode = MODE.NONE;
            Sound.Controller.StopByOrder(BGMList.StageSelectBeforeClearBGM, 2);
            return true;
        }
        
        // ゲームモードをチェンジ
        public void ModeChange(MODE mode) {
            mMode = mode;
        }

        public void ModeChangeEndlessTimeattack() {
            ModeChange(MODE.ENDLESS_TIMEATTACK);
        }





        // ポーズ中の有効化と無効化
        public void SetPause() {
            // Pausing disables input and resets the puzzle's events. SetResume re-enables input
            // but calls nothing on the puzzle.
            mIsPause = true;
            InputManager.I.isEnabled = false;
            // 動作を停止
            PuzzleManager.instance.EventReset();
        }

        public void SetResume() {
            mIsPause = false;
            InputManager.I.isEnabled = true;
        }

        public bool IsPause() {
            return mIsPause;
        }


        //----------------------------------------------------------
        //アイランドモードにてクリアチェック
        private void ClearCheckInGame()
        {
            //ゲームシーンにいるときにステージセレクトに戻った時のクリアチェック

            IslandMode = GameObject.FindWithTag("IsLandManager").GetComponent<IslandModeManager>();

            if (IslandMode == null)
            {
                Debug.LogError("[GameManager] IslandModeManager Missing!!");
            }

            // The state stored by SaveIslandData, or NONE after the opening, is restored before
            // the result is applied.
            IslandMode.SetIslandState(TmpIslandState);

            // A clear counts only when the game was cleared and the current stage's pin had been
            // touched when leaving stage select. Any other case is reported as failed.
            if (IsCleared && isTouchCurrentPin)
            {
                IslandMode.ClearInGame();
            }
            else
            {
                IslandMode.FailedInGame();
            }

            //クリア判定のフラグをリセット
            IsCleared = false;
        }

        //----------------------------------------------------------
        //ステージセレクトからゲーム開始へ行くときにデータを保存しておく
        private void SaveIslandData()
        {
            // Falls back to a scene search when no manager is assigned in the inspector.
            if (IslandMode == null)
            {
                IslandMode = FindObjectOfType<IslandModeManager>();
            }

            // Both values are kept on this persistent object so they outlive the stage select
            // scene.
            TmpIslandState = IslandMode.GetIslandState();
            isTouchCurrentPin = IslandMode.ChkTouchCurrentPin();

            //クリア判定のデータはフェードインしてゲームに戻ったときにリセット
        }

        //--------------------------------------------------
        //アイランドモードへのフェード処理を挟んだ後ステートをリセット
        private void ResetIslandState()
        {
            TmpIslandState = ISLANDSTATE.NONE;
        }

    }
}
