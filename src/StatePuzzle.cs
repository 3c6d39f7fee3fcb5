/*
 * Runs the in-game puzzle as a per-frame state machine: Update dispatches on mState, and each
 * handler does one-time setup while mIsStateInit is true, then polls timers, input or effect flags
 * until it calls ChangeState, ChangeStateDelay or EndState. Handlers drive PuzzleManager,
 * AnswerGenerator, the docks, the book and the timer, and branch on GameManager's mode: endless
 * modes build puzzles from the level table, while island mode walks the selected stage's wave list
 * through a start popup. Every state change pauses the timer, and EndState, which enters WAIT,
 * calls Play on it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cynotor
{
    public class StatePuzzle : StateBase
    {
        private const float BOOK_OPEN_DELAY = 0.0f;
        [Header("加算時間")]
        public float ADD_TIME = 5f;
        [Header("本時間")]
        public float BookTime = 0.5f;
        [Header("アイランドモード時のほんの落ちるスピード")]
        public float BookSpeedRate = 0.2f;
        [Header("エンドレスレベルデータ")]
        public DataTable Data;
        [Header("加算時間配列")]
        public float[] TimeBonusArray;
        [Header("クリア色")]
        public Color[] ClearColor;
        [Header("ゲームオーバー色")]
        public Color DeathColor;
        [Header("チュートリアルがでるまでの時間")]
        public float TutorialTime = 2f;
        [UnityEngine.SerializeField, Header("チュートリアル")]
        private GameObject mTutorialAnimation;
        [UnityEngine.SerializeField, Header("アイランドチュートリアル")]
        private GameObject mIslandTutorialAnimation;
        [Header("タイムGUI"), SerializeField] private GameObject mTimeGUI;
        [Header("ライフGUI"), SerializeField] private GameObject mLifeGUI;
        /// <summary>
        /// Endless modes begin at START; Awake switches island mode to START_POPUP.
        /// </summary>
        private eGAME_STATE mState = eGAME_STATE.START;
        /// <summary>
        /// Target state held while SCENE_CHANGE_DELAY counts down.
        /// </summary>
        private eGAME_STATE mNextState;
        private InGameDock mInGameDock;
        private Animator mBookCoverAnim;
        private BookControl mBookAnim;
        private PopUpWindow mPopUpWindow;
        private EndlessTimer mTimer;
        private ExactlyCount mExactlyCount;
        private Dock mDock;
        private EndlessPuzzleDock mEndlessPuzzleDock;
        private IslandStageDataSet mStageData;
        private IslandStageDataList mStageDataList;
        private PuzzleWaveData mCurrentWaveData;
        private AnswerGenerator mAnswerGenerator;
        private StartPopupWindow mStartPopup;
        private GameObject mTutorial;
        private GameObject mTapToClose;
        /// <summary>
        /// Magic kind of the current page; fixed by the stage element in island mode, reshuffled
        /// after each clear in the other modes.
        /// </summary>
        private eMagic mMagicKind;

        /// <summary>
        /// Set by ClearIslandGame; IslandEndUpdate uses it to choose between leaving for the title
        /// and showing the retry window.
        /// </summary>
        private bool mIsIslandClear = false;

        /// <summary>
        /// True on the first frame a handler runs after a state change, so its setup block runs
        /// once; ChangeState and ChangeStateDelay set it, EndState does not.
        /// </summary>
        private bool mIsStateInit = true;
        /// <summary>
        /// True until the first clear; selects the longer opening delay, the start effect and the
        /// tutorial, and in island mode whether closing the popup starts a fresh game or only loads
        /// the next wave.
        /// </summary>
        private bool mIsStart = true;
        /// <summary>
        /// Lets the book cover open only on the first pass through ResultUpdate.
        /// </summary>
        private bool mIsFirstResult = true;

        public eGAME_STATE State { get { return mState; } }
        /// <summary>
        /// Row of Data.LevelDataTable in use; LevelUp keeps it below the table length.
        /// </summary>
        private int mLevel = 0;
        /// <summary>
        /// Clears made at the current level, compared with that row's NextLevel.
        /// </summary>
        private int mLevelCount = 0;
        private float mStartCurrentTime = 0f;
        private float mBookCurrentTime = 0f;
        private float mClearDelayCurrentTime = 0f;
        private float mChangeDelayCurrentTime = 0f;
        /// <summary>
        /// Base clear delay; ClearUpdate scales it by mClearDelayRate, ClearWaitUpdate uses it
        /// unscaled.
        /// </summary>
        private float mClearDelayTime = 0.2f;
        private float mChangeDelayTime = 1f;
        private float mTutorialCurrentTime = 0f;
        private float mLastDelayTime = 0.8f;
        private float mLastDelayCurrentTime = 0f;
        /// <summary>
        /// Tripled in island mode, so the 0.2 s delay before the clear animations becomes 0.6 s.
        /// </summary>
        private float mClearDelayRate = 1f;

        public override void OnEnterScene()
        {
            mTimer.StartGame();
        }
        public override void OnExitScene()
        {
        }

        /// <summary>
        /// Child lookups by path assume the prefab hierarchy under this object; the selected stage
        /// is loaded in every mode, so its element also sets the first page's magic in endless
        /// modes.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            //--------------
            // 変数の初期化
            mInGameDock = FindObjectOfType<InGameDock>();
            mEndlessPuzzleDock = FindObjectOfType<EndlessPuzzleDock>();
            mDock = FindObjectOfType<Dock>();
            mAnswerGenerator = FindObjectOfType<AnswerGenerator>();
            mStartPopup = FindObjectOfType<StartPopupWindow>();

            mBookAnim = transform.FindChild("BG/Book").GetComponent<BookControl>();
            mBookCoverAnim = transform.FindChild("BG/BookCover/BookClose").GetComponent<Animator>();
            mPopUpWindow = FindObjectOfType<PopUpWindow>();
            mTimer = transform.FindChild("GUI/PuzzleTimer").GetComponent<EndlessTimer>();
            mExactlyCount = transform.FindChild("GUI/ExactlyCount").GetComponent<ExactlyCount>();
            mTutorial = transform.FindChild("GUI/Tutorial").gameObject;
            mTapToClose = transform.FindChild("GUI/TapToClose").gameObject;
            mTapToClose.SetActive(false);

            mStageDataList = Resources.Load<IslandStageDataList>("cynotor/Script/IslandStageDataList");
            // The countdown starts full and only runs in WAIT, through DrawTutorial.
            mTutorialCurrentTime = TutorialTime;

            //------------------
            // ステージの初期化
            int stageNumber = GameManager.instance.SelectedStageNumber;
            mStageData = mStageDataList.GetStageData(stageNumber);
            mMagicKind = (eMagic)mStageData.Element;
            mBookAnim.SetNextPageMagicTex(mMagicKind);
            // アイランドモード
            if (GameManager.NowMode == GameManager.MODE.ISLAND)
            {
                mState = eGAME_STATE.START_POPUP;
                mTutorial.SetActive(false);
                mClearDelayRate *= 3;
            }

            CrystalBall ball = transform.FindChild("BG/CrystalBall").GetComponent<CrystalBall>();
            if (GameManager.NowMode == GameManager.MODE.ENDLESS_TIMEATTACK)
            {
                ball.SetColorTime();
            }
            else
            {
                ball.SetColorPuzzle();
            }

            //-------
            // GUI
            mExactlyCount.SetCount(GameManager.instance.IslandCurrentWave);
            switch (GameManager.NowMode)
            {
                case GameManager.MODE.NONE:
                break;
                case GameManager.MODE.ENDLESS_TIMEATTACK:
                mTimeGUI.SetActive(true);
                break;
                case GameManager.MODE.ENDLESS_PUZZLE:
                mLifeGUI.SetActive(true);
                break;
                case GameManager.MODE.ISLAND:
                mLifeGUI.SetActive(true);
                break;
                default:
                DebugLogManager.I.AddError("InGameDock.cs Start : Undefined mode detected!");
                break;
            }
        }

        /// <summary>
        /// Calls one handler per frame; a state change made inside a handler takes effect on the
        /// next frame.
        /// </summary>
        void Update()
        {
            switch (mState)
            {
                case eGAME_STATE.START_POPUP:
                    StartPopupUpdate();
                    break;
                case eGAME_STATE.START_POPUP_WAIT:
                    StartPopupWaitUpdate();
                    break;
                case eGAME_STATE.START:
                    StartUpdate();
                    break;
                case eGAME_STATE.WAIT:
                    WaitUpdate();
                    break;
                case eGAME_STATE.CLEAR:
                    ClearUpdate();
                    break;
                case eGAME_STATE.CLEAR_WAIT:
                    ClearWaitUpdate();
                    break;
                case eGAME_STATE.RESULT:
                    ResultUpdate();
                    break;
                case eGAME_STATE.RESULT_LAST_ANSWER:
                    ResultLastAnswerUpdate();
                    break;
                case eGAME_STATE.GAME_OVER:
                    GameOverUpdate();
                    break;
                case eGAME_STATE.GAME_OVER_WAIT:
                    GameOverWaitUpdate();
                    break;
                case eGAME_STATE.SCENE_CHANGE_DELAY:
                    SceneChangeDelayUpdate();
                    break;
                case eGAME_STATE.START_WAIT:
                    StartWaitUpdate();
                    break;
                case eGAME_STATE.BOOK_WAIT:
                    BookWaitUpdate();
                    break;
                case eGAME_STATE.ISLAND_CLEAR:
                    IslandClearUpdate();
                    break;
                case eGAME_STATE.ISLAND_END:
                    IslandEndUpdate();
                    break;
                default:
                    Debug.LogError("STATE Err");
                    break;
            }
        }
        /// <summary>
        /// Island entry and between-wave step: the first frame shows the popup for the wave at the
        /// current count, with its target shape and drag count, then a touch after the popup has
        /// finished animating moves on.
        /// </summary>
        private void StartPopupUpdate()
        {
            // 最初
            if (mIsStateInit)
            {
                mStartPopup.Wakeup();
                mStartPopup.Appear();
                SetOnBookObject(false);
                // The number of cleared waves doubles as the wave index, so with no clears
                // WaveData[0] is used.
                mCurrentWaveData = mStageData.WaveData[mExactlyCount.GetCount()];
                mStartPopup.Generate(mCurrentWaveData.CleartPlacementData);
                mTimer.Pause();
                mStartPopup.SetDragNum(mCurrentWaveData.DragCount);

                // The time limit and fairy setting are applied only before the first clear, not
                // between waves.
                if (mIsStart)
                {
                    // タイマー有効化
                    mTimer.SetTimer(mStageData.TimeLimit);

                    // アイランドモードでの妖精の出現状態を設定する
                    if (mStageData.Mode == IslandStageModeType.TIMEATTACK)
                    {
                        IMonoSingleton<PuzzleManager>.instance.SetIsFairy(false);
                    }
                }

                mIsStateInit = false;
            }
            // 最初以外
            else
            {
                // Touches are ignored while the popup's opening animation is still playing.
                if (!mStartPopup.IsStartPlay())
                {
                    DebugKey();

                    if (InputManager.I.isTouchDown())
                    {
                        ChangeState(eGAME_STATE.START_POPUP_WAIT);
                    }
                }
            }
        }
        /// <summary>
        /// Plays the popup's closing animation; once it ends, either starts the game or swaps in
        /// the next wave's start and clear placements without resetting level or timer.
        /// </summary>
        private void StartPopupWaitUpdate()
        {
            if (mIsStateInit)
            {
                mStartPopup.Delete();
                mIsStateInit = false;
            }

            DebugKey();

            if (!mStartPopup.IsDeletePlay())
            {
                SetOnBookObject(true);
                mStartPopup.Sleep();
                if (mIsStart)
                {
                    ChangeState(eGAME_STATE.START);
                }
                else  // 次のステージに仕切り直す時
                {
                    // Ends the previous clear on PuzzleManager before the next wave's placements
                    // are loaded.
                    IMonoSingleton<PuzzleManager>.instance.EndClear();
                    mCurrentWaveData = mStageData.WaveData[mExactlyCount.GetCount()];
                    IMonoSingleton<PuzzleManager>.instance.IslandStartGame(mCurrentWaveData.StartPlacementData, mCurrentWaveData.DragCount);
                    IMonoSingleton<PuzzleManager>.instance.SetClearData(mCurrentWaveData.CleartPlacementData);
                    GenerateAnswer(mCurrentWaveData.CleartPlacementData);
                    if (GameManager.NowMode == GameManager.MODE.ISLAND && mStageData.Mode == IslandStageModeType.PUZZLE)
                    {
                        mEndlessPuzzleDock.ReactivateUndo();
                    }
                    ChangeState(eGAME_STATE.START_WAIT);
                }
            }
        }
        /// <summary>
        /// Runs StartGame once and moves on in the same frame; ChangeState re-arms setup for
        /// START_WAIT.
        /// </summary>
        private void StartUpdate()
        {
            if (mIsStateInit)
            {
                StartGame();
                mIsStart = true;
                mIsStateInit = false;
            }
            ChangeState(eGAME_STATE.START_WAIT);
        }
        /// <summary>
        /// The playing state: loss is checked before clear, so if both trigger in one frame the
        /// later ChangeState toward CLEAR is the one that stays.
        /// </summary>
        private void WaitUpdate()
        {
            if (mIsStateInit)
            {
                mIsStateInit = false;
            }
            DebugKey();

            // ゲームオーバーチェック
            CheckGameOver();

            // チュートリアル表示チェック
            DrawTutorial();

            // クリアチェック
            if (IMonoSingleton<PuzzleManager>.instance.IsNextStage())
            {
                if (GameManager.NowMode == GameManager.MODE.ISLAND)
                {
                    // Island clears pass through SCENE_CHANGE_DELAY for 0.2 s first.
                    ChangeStateDelay(eGAME_STATE.CLEAR, 0.2f);
                }
                else {
                    ChangeState(eGAME_STATE.CLEAR);
                }
            }
        }
        /// <summary>
        /// Recolours the lines in island mode and blocks undo, then after the scaled delay plays
        /// the delete animations, removes fairies and starts the clear on PuzzleManager.
        /// </summary>
        private void ClearUpdate()
        {
            // 初期化
            if (mIsStateInit)
            {
                // アイランドモードだったら色を変える
                if (GameManager.NowMode == GameManager.MODE.ISLAND)
                {
                    mAnswerGenerator.SetLineColor(ClearColor[(int)mMagicKind], 0.2f);
                    IMonoSingleton<PuzzleManager>.instance.SetLineColor(ClearColor[(int)mMagicKind], 0.5f);
                }
                mEndlessPuzzleDock.InactivateUndo();
                mClearDelayCurrentTime = mClearDelayTime * mClearDelayRate;
                mIsStateInit = false;
            }

            // ディレイ中
            if (mClearDelayCurrentTime > 0)
            {
                mClearDelayCurrentTime -= Time.deltaTime;

                // ディレイ終了
                if (mClearDelayCurrentTime <= 0)
                {
                    IMonoSingleton<PuzzleManager>.instance.AllDeleteAnimation();
                    IMonoSingleton<FairyManager>.instance.AllDeleteFairy();
                    mAnswerGenerator.AllDeleteAnimation();
                    IMonoSingleton<PuzzleManager>.instance.StartClear();
                    ChangeState(eGAME_STATE.CLEAR_WAIT);
                }
            }
        }
        /// <summary>
        /// Two phases: a short delay ending in the clear effect, sound and magic effect, then, once
        /// the effect has stopped, scoring and the choice of the next state.
        /// </summary>
        private void ClearWaitUpdate()
        {
            // 初期化
            if (mIsStateInit)
            {
                mClearDelayCurrentTime = mClearDelayTime;
                mIsStateInit = false;
            }

            // ディレイ中
            if (mClearDelayCurrentTime > 0)
            {
                mClearDelayCurrentTime -= Time.deltaTime;

                // ディレイ終了
                if (mClearDelayCurrentTime <= 0)
                {
                    if (GameManager.NowMode == GameManager.MODE.ISLAND)
                    {
                        // AddPoint has not run yet, so with 3 waves this holds while the count is
                        // 2, the final wave.
                        if (mExactlyCount.GetCount() + 1 >= mStageData.WaveData.Count)
                        {
                            mInGameDock.PlayClearFX(true);
                            mBookAnim.SetCurrentPageColor(ClearColor[(int)mMagicKind]);
                        }
                        else {
                            mInGameDock.PlayClearFX(true);
                        }
                    }
                    else {
                        mInGameDock.PlayClearFX(false);
                    }

                    Sound.Play(SEList.InGameClear);
                    eMagic magic = mMagicKind;
                    IMonoSingleton<PuzzleManager>.instance.PlayMagicEffect(magic);
                    // Endless modes shuffle a new magic kind for the next page; island mode keeps
                    // the stage element.
                    if (GameManager.NowMode != GameManager.MODE.ISLAND)
                    {
                        magic = IMonoSingleton<PuzzleManager>.instance.ShuffleMagicEffect();
                        mMagicKind = magic;
                    }
                    mBookAnim.SetNextPageMagicTex(magic);
                    if (mTutorial.activeSelf)
                    {
                        mTutorial.SetActive(false);
                    }
                    if (mTutorialAnimation.activeSelf)
                    {
                        mTutorialAnimation.SetActive(false);
                    }
                    if (mIslandTutorialAnimation.activeSelf)
                    {
                        mIslandTutorialAnimation.SetActive(false);
                    }
                    mIsStart = false;

                }
            }
            else if (!mInGameDock.IsClearFXPlaying())
            {
                AddPoint();

                // Returns early when this clear ends the run, skipping level progress and the page
                // turn.
                if (CheckClearDirection()) return;

                mLevelCount++;
                // With NextLevel 3, the third clear at this level calls LevelUp, which resets the
                // count.
                if (mLevelCount >= Data.LevelDataTable[mLevel].NextLevel)
                {
                    LevelUp();
                }
                ChangeState(eGAME_STATE.BOOK_WAIT);
            }
        }
        /// <summary>
        /// Turns the page and hides the on-book controls, waits BookTime, then island mode returns
        /// to the popup while endless modes build the next puzzle from the current level row.
        /// </summary>
        private void BookWaitUpdate()
        {
            if (mIsStateInit)
            {
                mBookAnim.NextPage();
                SetOnBookObject(false);
                Sound.Play(SEList.InGameTurnThePage);
                mBookCurrentTime = BookTime;
                mIsStateInit = false;
            }
            else
            {
                // ページめくり中
                if (mBookCurrentTime > 0)
                {
                    mBookCurrentTime -= Time.deltaTime;
                }
                else
                {
                    // アイランドモードだったらStartPopUpへ
                    if (GameManager.NowMode == GameManager.MODE.ISLAND)
                    {
                        ChangeState(eGAME_STATE.START_POPUP);
                        return;
                    }

		            // エンドレスだったらここで出す
                    int pointNum = Data.LevelDataTable[mLevel].PointNum;
                    int dragNum = Data.LevelDataTable[mLevel].DragNum;

                    IMonoSingleton<PuzzleManager>.instance.NextStage(pointNum, dragNum);
                    GenerateAnswerEndless();

                    SetOnBookObject(true);

                    if (GameManager.NowMode == GameManager.MODE.ENDLESS_PUZZLE)
                    {
                        mEndlessPuzzleDock.ReactivateUndo();
                    }

                    IMonoSingleton<PuzzleManager>.instance.EndClear();
                    ChangeState(eGAME_STATE.START_WAIT);
                }
            }
        }
        /// <summary>
        /// Waits for the points to appear: the first start uses ApperaDelayTime times
        /// StartDelayRate and then also waits for the start effect; later puzzles enter WAIT as
        /// soon as the delay ends.
        /// </summary>
        private void StartWaitUpdate()
        {
            if (mIsStateInit)
            {
                if (mIsStart)
                {
                    mStartCurrentTime = IMonoSingleton<PuzzleManager>.instance.ApperaDelayTime * IMonoSingleton<PuzzleManager>.instance.StartDelayRate;
                }
                else
                {
                    mStartCurrentTime = IMonoSingleton<PuzzleManager>.instance.ApperaDelayTime;
                }
                mIsStateInit = false;
            }
            else
            {
                // 出現待ち
                if (mStartCurrentTime > 0)
                {
                    mStartCurrentTime -= Time.deltaTime;
                    if (mStartCurrentTime <= 0)
                    {
                        IMonoSingleton<PuzzleManager>.instance.StartLineAnimation();
                        if (mIsStart)
                        {
                            Sound.Play(SEList.InGameStart);
                            mInGameDock.PlayStartFX();
                        }
                        else
                        {
                            EndState();
                        }
                    }
                }
                else if (!mInGameDock.IsStartFXPlaying() && mIsStart)
                {
                    EndState();
                }
            }
        }
        /// <summary>
        /// Removes fairies, then once the popup window reports waiting, moves on to showing the
        /// last answer; the book cover opens only the first time.
        /// </summary>
        private void ResultUpdate()
        {
            if (mIsStateInit)
            {
                mIsStateInit = false;
                IMonoSingleton<FairyManager>.instance.AllDeleteFairy();
            }
            else
            {
                if (mPopUpWindow.IsWait())
                {
                    if(mIsFirstResult)
                    {
                	    mIsFirstResult = false;
		                    mBookCoverAnim.SetBool("Close", false);
                        mBookCoverAnim.SetBool("Open", true);
                    }

		                ChangeState(eGAME_STATE.RESULT_LAST_ANSWER);
                }
            }
        }
        /// <summary>
        /// Runs two countdowns side by side: the appear delay builds the last answer and starts its
        /// lines, and a fixed 0.8 s delay shows the on-book last-question objects and hides pause.
        /// When the window stops waiting, the result window is set and the state returns to RESULT.
        /// </summary>
        private void ResultLastAnswerUpdate()
        {
            if (mIsStateInit)
            {
                int dragNum = Data.LevelDataTable[mLevel].DragNum;
                IMonoSingleton<FairyManager>.instance.EnterFairy(dragNum, 0.2f);
                IMonoSingleton<PuzzleManager>.instance.CreateLastAnswer();
                mStartCurrentTime = IMonoSingleton<PuzzleManager>.instance.ApperaDelayTime;
                mLastDelayCurrentTime = mLastDelayTime;
                mIsStateInit = false;
            }

            // 出現待ち
            if (mStartCurrentTime > 0)
            {
                mStartCurrentTime -= Time.deltaTime;

                if (mStartCurrentTime <= 0)
                {
                    GenerateAnswerEndless();
                    IMonoSingleton<PuzzleManager>.instance.StartLineAnimation();
                }
            }
            if (mLastDelayCurrentTime > 0)
            {
                mLastDelayCurrentTime -= Time.deltaTime;
                if (mLastDelayCurrentTime <= 0)
                {
                    mInGameDock.SetActiveOnBookObject(true, 0);
                    mInGameDock.SetActiveOnBookLastQestionObject(true);
                    mInGameDock.SetActivePauseButton(false, 0);
                }
            }
            if (!mPopUpWindow.IsWait())
            {
                mInGameDock.SetActiveOnBookLastQestionObject(false);
                mPopUpWindow.SetResultWindow();
                ChangeState(eGAME_STATE.RESULT);
                IMonoSingleton<FairyManager>.instance.AllDeleteFairy();
                // Clears the flag ChangeState just set, so ResultUpdate skips its setup block and
                // goes straight to polling.
                mIsStateInit = false;
            }
        }
        /// <summary>
        /// Closes the book cover; island mode only slows the animation, since GameOverWaitUpdate
        /// already stopped play, while endless modes end the game and play the time-up effect here.
        /// Both then wait for that effect to stop.
        /// </summary>
        private void GameOverUpdate()
        {
            if (mIsStateInit)
            {
                mBookCoverAnim.SetBool("Close", true);
                mBookCoverAnim.SetBool("Open", false);
                Sound.Play(SEList.InGameCloseBook);
                if (GameManager.NowMode == GameManager.MODE.ISLAND)
                {
                    mBookCoverAnim.speed *= BookSpeedRate;
                }
                else {
                    IMonoSingleton<PuzzleManager>.instance.EndGame();
                    mEndlessPuzzleDock.InactivateUndo();
                    SetOnBookObject(false);
                    mInGameDock.PlayTimeUpFX(false);
                    Sound.Play(SEList.InGameGameOver);
                }
                mIsStateInit = false;
            }
            if (!mInGameDock.IsTimeUpFXPlaying())
            {
                if (GameManager.NowMode == GameManager.MODE.ISLAND)
                {
                    ChangeState(eGAME_STATE.ISLAND_END);
                }
                else {
                    mPopUpWindow.SetResultWindow();
                    ChangeState(eGAME_STATE.RESULT);
                }
            }
        }
        /// <summary>
        /// Island loss: stops play, blocks undo, shows the tap-to-close prompt and waits for a
        /// touch before the book closes.
        /// </summary>
        private void GameOverWaitUpdate()
        {
            if (mIsStateInit)
            {
                IMonoSingleton<PuzzleManager>.instance.EndGame();
                mEndlessPuzzleDock.InactivateUndo();
                mTapToClose.SetActive(true);
                SetOnBookObject(false);
                mInGameDock.PlayTimeUpFX(false);
                Sound.Play(SEList.InGameGameOver);
                mIsStateInit = false;
            }
            if (InputManager.I.isTouchDown())
            {
                ChangeState(eGAME_STATE.GAME_OVER);
            }
        }
        /// <summary>
        /// Counts down the time ChangeStateDelay stored, then enters mNextState with a fresh setup
        /// frame.
        /// </summary>
        private void SceneChangeDelayUpdate()
        {
            if (mIsStateInit)
            {
                mChangeDelayCurrentTime = mChangeDelayTime;
                mIsStateInit = false;
            }
            if (mChangeDelayCurrentTime > 0)
            {
                mChangeDelayCurrentTime -= Time.deltaTime;
            }
            else
            {
                ChangeState(mNextState);
            }
        }
        private void IslandClearUpdate()
        {
            // 初期化
            if (mIsStateInit)
            {
                mInGameDock.PlayClearFX(false);
                Sound.Play(SEList.InGameIslandLevelClear);
                mIsStateInit = false;
            }
            else if (!mInGameDock.IsClearFXPlaying())
            {
                ChangeState(eGAME_STATE.ISLAND_END);
            }

        }
        /// <summary>
        /// After a clear the setup leaves for the title; after a loss it waits 0.3 s and then opens
        /// the retry window once.
        /// </summary>
        private void IslandEndUpdate()
        {
            if (mIsStateInit)
            {
                if (mIsIslandClear)
                {
                    EndIslandGame();
                }
                else {
                    // Reuses the start countdown field for the retry delay.
                    mStartCurrentTime = 0.3f;

                }
                mIsStateInit = false;
            }
            else
            {
                if (mStartCurrentTime > 0)
                {
                    mStartCurrentTime -= Time.deltaTime;
                    if (mStartCurrentTime <= 0)
                    {
                        mPopUpWindow.SetRetryWindow();
                    }
                }
            }
        }

        /// <summary>
        /// Every transition pauses the timer and re-arms the next handler's setup block.
        /// </summary>
        private void ChangeState(eGAME_STATE state)
        {
            mState = state;
            mIsStateInit = true;
            mTimer.Pause();
        }
        /// <summary>
        /// Routes through SCENE_CHANGE_DELAY; the time overwrites mChangeDelayTime, which that
        /// state reads on its setup frame.
        /// </summary>
        private void ChangeStateDelay(eGAME_STATE state, float time = 1f)
        {
            mState = eGAME_STATE.SCENE_CHANGE_DELAY;
            mNextState = state;
            mChangeDelayTime = time;
            mIsStateInit = true;
            mTimer.Pause();
        }
        /// <summary>
        /// Leaves mIsStateInit as it is; WaitUpdate's setup block does nothing, so this has no
        /// effect there.
        /// </summary>
        private void EndState()
        {
            mState = eGAME_STATE.WAIT;
            mTimer.Play();
        }

        /// <summary>
        /// Clamps to the last table row, so the final level repeats; with 5 rows mLevel stays at 4.
        /// </summary>
        private void LevelUp()
        {
            mLevelCount = 0;
            mLevel++;
            DebugLogManager.I.AddLog("LevelUp!" + mLevel + "→" + (mLevel + 1));
            if (mLevel >= Data.LevelDataTable.Length)
            {
                mLevel = Data.LevelDataTable.Length - 1;
            }
            IMonoSingleton<PuzzleManager>.instance.SetLevel(mLevel);
            IMonoSingleton<PuzzleManager>.instance.CleanSaveMagicPoint();
        }
        /// <summary>
        /// Resets level progress; island mode builds the current wave from its placement data and
        /// sets the stage time limit, endless modes build level 0 from the table.
        /// </summary>
        private void StartGame()
        {
            mLevel = 0;
            mLevelCount = 0;
            // アイランドモードの時は特別
            if (GameManager.NowMode == GameManager.MODE.ISLAND)
            {
                IMonoSingleton<PuzzleManager>.instance.SetScore(mExactlyCount.GetCount());               
                mCurrentWaveData = mStageData.WaveData[mExactlyCount.GetCount()];
                IMonoSingleton<PuzzleManager>.instance.IslandStartGame(mCurrentWaveData.StartPlacementData, mCurrentWaveData.DragCount);
                IMonoSingleton<PuzzleManager>.instance.SetClearData(mCurrentWaveData.CleartPlacementData);
                GenerateAnswer(mCurrentWaveData.CleartPlacementData);
                mTimer.StartGame();
                mTimer.SetTimer(mStageData.TimeLimit);
            }
            else {

                int pointNum = Data.LevelDataTable[mLevel].PointNum;
                int dragNum = Data.LevelDataTable[mLevel].DragNum;
                IMonoSingleton<PuzzleManager>.instance.StartGame(pointNum, dragNum);
                GenerateAnswerEndless();
                mTimer.StartGame();
            }
        }

        /// <summary>
        /// Time attack ends on the timer and endless puzzle on drags running out; island and any
        /// other mode defer to IslandCheckGameOver.
        /// </summary>
        private void CheckGameOver()
        {
            // ゲームオーバーチェック
            if (GameManager.NowMode == GameManager.MODE.ENDLESS_TIMEATTACK)
            {
                if (mTimer.IsEnd())
                {
                    ChangeState(eGAME_STATE.GAME_OVER);
                }
            }
            else if (GameManager.NowMode == GameManager.MODE.ENDLESS_PUZZLE)
            {
                if (IMonoSingleton<PuzzleManager>.instance.GetRestDragCount() <= 0)
                {
                    ChangeState(eGAME_STATE.GAME_OVER);
                }

            }
            else
            {
                IslandCheckGameOver();
            }

        }

        private void IslandCheckGameOver()
        {
            if (mStageData.Mode == IslandStageModeType.TIMEATTACK)
            {
                if (mTimer.IsEnd())
                {
                    GameOverIsland();
                }
            }
            else if (mStageData.Mode == IslandStageModeType.PUZZLE)
            {
                if (IMonoSingleton<PuzzleManager>.instance.GetRestDragCount() <= 0)
                {
                    GameOverIsland();
                }
            }
        }

        /// <summary>
        /// Turns the lines to DeathColor, stops point rotation and blocks undo before waiting for a
        /// touch.
        /// </summary>
        private void GameOverIsland()
        {
            IMonoSingleton<PuzzleManager>.instance.SetLineColor(DeathColor, 0.5f);
            IMonoSingleton<PuzzleManager>.instance.AllPointStopRotate();
            mAnswerGenerator.DeepLine();
            mEndlessPuzzleDock.InactivateUndo();
            ChangeState(eGAME_STATE.GAME_OVER_WAIT);
        }

        /// <summary>
        /// Counts the clear and, in time attack only, adds a time bonus: DragNum 5 with 3 drags
        /// gives -5 + 3 + 4 = 2, so TimeBonusArray[2] is added.
        /// </summary>
        private void AddPoint()
        {
            mExactlyCount.AddCount();
            // Kept in step with the on-screen count so Awake can restore it.
            GameManager.instance.IslandCurrentWave++;

            // タイム加算
            int dragCount = IMonoSingleton<PuzzleManager>.instance.GetDragCount();
            int bonusIndex = -Data.LevelDataTable[mLevel].DragNum + dragCount + 4;
            if (bonusIndex < 0) bonusIndex = 0;
            if (bonusIndex >= TimeBonusArray.Length) bonusIndex = TimeBonusArray.Length - 1;

            if (GameManager.NowMode == GameManager.MODE.ENDLESS_TIMEATTACK)
            {
                mTimer.AddTimer(TimeBonusArray[bonusIndex]);
            }
        }

        /// <summary>
        /// Returns true when this clear ends the run: time attack adds one point and ends if the
        /// timer ran out, island ends once every wave is cleared.
        /// </summary>
        private bool CheckClearDirection()
        {

            // エンドレスモード
            if (GameManager.NowMode == GameManager.MODE.ENDLESS_TIMEATTACK)
            {
                if (mTimer.IsEnd())
                {
                    IMonoSingleton<PuzzleManager>.instance.SetScore(IMonoSingleton<PuzzleManager>.instance.GetScore() + 1);
                    IMonoSingleton<PuzzleManager>.instance.SleepAllMagicCircle();
                    ChangeState(eGAME_STATE.GAME_OVER);
                    return true;
                }
            }
            // アイランドモード
            else if (GameManager.NowMode == GameManager.MODE.ISLAND)
            {
                // AddPoint has already counted this clear, so with 3 waves the count reaches 3
                // here.
                if (mExactlyCount.GetCount() >= mStageData.WaveData.Count)
                {
                    IMonoSingleton<PuzzleManager>.instance.SleepAllMagicCircle();
                    ClearIslandGame();
                    ChangeStateDelay(eGAME_STATE.ISLAND_CLEAR, 0.2f);
                    return true;
                }
            }

            return false;
        }

        private void ClearIslandGame()
        {
            GameManager.instance.IsCleared = true;
            mIsIslandClear = true;
        }

        private void EndIslandGame()
        {
            mDock.TransitionToTitle();
        }

        /// <summary>
        /// Shows or hides the on-book objects and the pause button together.
        /// </summary>
        private void SetOnBookObject(bool isActive)
        {
            mInGameDock.SetActiveOnBookObject(isActive, 0f);
            mInGameDock.SetActivePauseButton(isActive, 0f);
        }
        private void GenerateAnswer(PuzzlePlacementData place)
        {
            mAnswerGenerator.CreateAnswer(place);
            mAnswerGenerator.AllPointAppearAnimation();
            mAnswerGenerator.StartLineAnimation();
        }
        /// <summary>
        /// Uses the point count of the current level row for the target shape.
        /// </summary>
        private void GenerateAnswerEndless()
        {
            mAnswerGenerator.CreateAnswerEndless(Data.LevelDataTable[mLevel].PointNum);
            mAnswerGenerator.AllPointAppearAnimation();
            mAnswerGenerator.StartLineAnimation();
        }

        /// <summary>
        /// Counts down only while the game is not paused and fires once, since later frames fail
        /// the outer check; the endless tutorial needs no clear yet, the island one only stage 0.
        /// </summary>
        private void DrawTutorial()
        {
            if(mTutorialCurrentTime > 0)
            {
                if(!GameManager.instance.IsPause())
                {
                    mTutorialCurrentTime -= Time.deltaTime;
                }
                if(mTutorialCurrentTime <= 0)
                {
                    if(mIsStart && GameManager.NowMode != GameManager.MODE.ISLAND)
                    {
                        mTutorialAnimation.SetActive(true);
                    }
                    if(GameManager.instance.SelectedStageNumber == 0 && GameManager.NowMode == GameManager.MODE.ISLAND)
                    {
                        mIslandTutorialAnimation.SetActive(true);
                    }
                }
            }
        }

        private void DebugKey()
        {
        }
    }
}
