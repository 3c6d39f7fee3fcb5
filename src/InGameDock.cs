/*
 * Shows the in-game dock that matches the play mode and plays the Start, Clear and TimeUp text
 * effects. Start loads the selected island stage, hides both mode docks, then shows one chosen by
 * GameManager.NowMode, or, in island mode, by the stage's own mode. The on-book docks and the
 * pause button are not switched right away: the SetActive methods record a target and a delay, and
 * Update counts the delay down before applying it. stageData, read in Start, is shared by both
 * island branches.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cynotor
{
public class InGameDock : MonoBehaviour
{
    [SerializeField]
    [Header("各モードごとのDock")]
    GameObject mDockEndlessTimeattack = null;
    [SerializeField]
    GameObject mDockEndlessPuzzle = null;

    [SerializeField]
    [Header("文字エフェクト：Start")]
    private RectTransAnimator mStartFX = null;
    [Header("文字エフェクト：Clear")]
    [SerializeField]
    private RectTransAnimator mClearFX = null;
    [SerializeField]
    [Header("文字エフェクト：TimeUp")]
    private RectTransAnimator mTimeUpFX = null;

    [Header("ポーズボタン")]
    [SerializeField]
    private GameObject mObjectPause = null;
    /// <summary>
    /// Pending-request flag for the on-book docks; Update clears it when it applies
    /// mIsActiveOnBookDock.
    /// </summary>
    private bool mIsSwitchOnBookDock = false;

    [Header("各モードごとの本の上のDock")]
    [SerializeField]

    private GameObject[] mObjectsEndlessTimeattack = null;
    [SerializeField]
    private GameObject[] mObjectsEndlessPuzzle = null;

    [SerializeField]
    [Header("LastQuestionオブジェクト")]
    private GameObject mObjectLastQuestion = null;

    /// <summary>
    /// mIsActiveOnBookDock and mIsActivePause hold the requested visibility, and the two timers
    /// hold the seconds left before it is applied.
    /// </summary>
    private bool mIsActiveOnBookDock = true;
    private float mDelayTimerOnBockDock = 0.0f;
    private bool mIsSwitchPause = false;
    private bool mIsActivePause = true;
    private float mDelayTimerPause = 0.0f;

    /// <summary>
    /// Filled in Start and read later by SwitchIslandOnBookObject, so island-mode switching relies
    /// on Start having run.
    /// </summary>
    IslandStageDataSet stageData = null;

    private void Start()
    {
        // ステージデータ読み込み
        IslandStageDataList stageList = Resources.Load<IslandStageDataList>("cynotor/Script/IslandStageDataList");
        // The stage data is loaded in every mode, not only in island mode.
        int currentStageNumber = GameManager.instance.SelectedStageNumber;
        stageData = stageList.GetStageData(currentStageNumber);

        // Both docks are hidden first so that at most one is visible afterwards; in NONE mode both
        // stay hidden.
        InitializeDock();

        // 各モードで表示するDockの切り替え
        switch(GameManager.NowMode)
        {
        case GameManager.MODE.NONE:
            break;
        case GameManager.MODE.ENDLESS_TIMEATTACK:
            mDockEndlessTimeattack.SetActive(true);
            break;
        case GameManager.MODE.ENDLESS_PUZZLE:
            mDockEndlessPuzzle.SetActive(true);
            break;
        case GameManager.MODE.ISLAND:
            IslandInitialize();
            break;
        default:
            DebugLogManager.I.AddError("InGameDock.cs Start : Undefined mode detected!");
            break;
        }
    }

    private void IslandInitialize()
    {
        // ステージごとのモードで表示DOckを切り替え
        switch(stageData.Mode)
        {
        // NONE and PUZZLE stages both use the puzzle dock; INVALID leaves both hidden.
        case IslandStageModeType.NONE:
        mDockEndlessPuzzle.SetActive(true);
        break;
        case IslandStageModeType.PUZZLE:
        mDockEndlessPuzzle.SetActive(true);
        break;
        case IslandStageModeType.TIMEATTACK:
        mDockEndlessTimeattack.SetActive(true);
        break;
        case IslandStageModeType.INVALID:
            break;
        default:
            DebugLogManager.I.AddError("InGameDock.cs IslandStart : Undefined mode detected!");
            break;
        }
    }

    private void InitializeDock()
    {
        mDockEndlessTimeattack.SetActive(false);
        mDockEndlessPuzzle.SetActive(false);
    }

    // Start,Clear,TimeUpのエフェクトが再生中か
    public bool IsStartFXPlaying()
    {
        return mStartFX.IsPlay();
    }
    public bool IsClearFXPlaying()
    {
        return mClearFX.IsPlay();
    }
    public bool IsTimeUpFXPlaying()
    {
        return mTimeUpFX.IsPlay();
    }

    // noLoading:フェードを入れずに開始する
    public void PlayStartFX(bool isNoLoading = false)
    {
        mStartFX.gameObject.SetActive(true);
        mStartFX.Play(isNoLoading);
    }
    public void PlayClearFX(bool isNoLoading = false)
    {
        mClearFX.gameObject.SetActive(true);
        mClearFX.Play(isNoLoading);
    }
    public void PlayTimeUpFX(bool isNoLoading = false)
    {
        mTimeUpFX.gameObject.SetActive(true);
        mTimeUpFX.Play(isNoLoading);
    }

	void Update ()
    {
        // 本のそばのDock表示変更
        if (mIsSwitchOnBookDock)
        {
            // ディレイがあるなら、切り替えずにタイマー更新
            if (mDelayTimerOnBockDock > 0.0f)
            {
                // The switch happens on the first frame after the timer reaches zero or below;
                // with a 0.05 s delay at 0.02 s per frame it goes 0.03, 0.01, -0.01, and the docks
                // change on the fourth frame.
                mDelayTimerOnBockDock -= Time.deltaTime;
            }
            else
            {
                // The flag is cleared before applying, so each request is carried out once, even
                // when the mode is unknown.
                mIsSwitchOnBookDock = false;
                switch(GameManager.NowMode)
                {
                case GameManager.MODE.ENDLESS_TIMEATTACK:
                    foreach(var dock in mObjectsEndlessTimeattack)
                    {
                        dock.SetActive(mIsActiveOnBookDock);
                    }
                    break;
                case GameManager.MODE.ENDLESS_PUZZLE:
                    foreach(var dock in mObjectsEndlessPuzzle)
                    {
                        dock.SetActive(mIsActiveOnBookDock);
                    }
                    break;
                case GameManager.MODE.ISLAND:
                    SwitchIslandOnBookObject();
                    break;
                default:
                    // NONE mode also lands here, and since the flag is already cleared the request
                    // is dropped.
                    DebugLogManager.I.AddWarning("InGameDock.cs Update : Activation is reverted because undefined mode detected.");
                    break;
                }
            }
        }

        // ポーズボタンの表示変更
        if (mIsSwitchPause)
        {
            // Same countdown as the on-book docks, but it applies the request to the single pause
            // object.
            if (mDelayTimerPause > 0.0f)
            {
                mDelayTimerPause -= Time.deltaTime;
            }
            else
            {
                mIsSwitchPause = false;
                mObjectPause.SetActive(mIsActivePause);
            }
        }
	}

    private void SwitchIslandOnBookObject()
    {
        // ステージごとのモードで表示Dockを切り替え
        switch(stageData.Mode)
        {
        // Uses the same stage-mode to dock mapping as IslandInitialize, so the on-book objects
        // follow the dock chosen in Start.
        case IslandStageModeType.NONE:
            foreach(var dock in mObjectsEndlessPuzzle)
            {
                dock.SetActive(mIsActiveOnBookDock);
            }
            break;
        case IslandStageModeType.PUZZLE:
            foreach(var dock in mObjectsEndlessPuzzle)
            {
                dock.SetActive(mIsActiveOnBookDock);
            }
            break;
        case IslandStageModeType.TIMEATTACK:
            foreach(var dock in mObjectsEndlessTimeattack)
            {
                dock.SetActive(mIsActiveOnBookDock);
            }
            break;
        case IslandStageModeType.INVALID:
            break;
        default:
            DebugLogManager.I.AddError("SwitchIslandOnBookObject.cs IslandStart : Undefined mode detected!");
            break;
        }
    }

    // 本のそばのDock表示変更
    public void SetActiveOnBookObject( bool active, float delay = 0.0f )
    {
        // A later call before the delay runs out replaces the pending target and restarts the
        // countdown, so the last call wins.
        mIsSwitchOnBookDock = true;
        mIsActiveOnBookDock = active;
        mDelayTimerOnBockDock = delay;
    }

    // 本のそばのLastQuestionオブジェクトの表示変更
    public void SetActiveOnBookLastQestionObject( bool active )
    {
        // Unlike the other setters, this one applies immediately with no delay.
        mObjectLastQuestion.SetActive( active );
    }

    // ポーズボタンの表示変更
    public void SetActivePauseButton( bool active, float delay = 0.0f )
    {
        // Setting a delay of zero still defers the change to the next Update.
        mIsSwitchPause = true;
        mIsActivePause = active;
        mDelayTimerPause = delay;
    }
    
}
}
