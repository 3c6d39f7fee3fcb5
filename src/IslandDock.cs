/*
 * Fades a group of child images in and out and enables their buttons only when the group is fully
 * shown. A four-state machine driven from Update runs the appear or disappear fade; while a start
 * delay remains, Update only counts it down. SetAppear and SetDisappear are the only entry points
 * that start a fade. Each resets the shared GameTimer and returns false when the current state
 * does not allow the change. Alpha comes from the appear or disappear curve, sampled at the
 * timer's rate.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cynotor
{
public class IslandDock : MonoBehaviour
{
    /// <summary>
    /// Fades run only in APPEAR and DISAPPEAR; INVALID is just the value before Awake sets the real
    /// one.
    /// </summary>
    public enum State
    {
        INACTIVE,   // 操作できない状態
        APPEAR,     // FI中
        ACTIVE,     // 操作できる状態
        DISAPPEAR,  // FO中
        INVALID,
    }

    [Header("FI/FOにかかる時間")]
    [SerializeField]
    private float mAppearTime = 1.0f;
    [SerializeField]
    private float mDisappearTime = 1.0f;

    [Header("FI/FOのアニメーション")]
    [SerializeField]
    private AnimationCurve mAppearAnimation = null;
    [SerializeField]
    private AnimationCurve mDisappearAnimation = null;

    [Header("FI/FO開始のディレイ")]
    [SerializeField]
    private float mAppearDelay = 0.0f;
    [SerializeField]
    private float mDisappearDelay = 0.0f;

    /// <summary>
    /// Appear and Disappear treat a true result from update() as the end of the fade and read
    /// mTimeRate as the curve input.
    /// </summary>
    private GameTimer mTimer = new GameTimer();

    private Image[] mImages = null;
    private Button[] mButtons = null;

    [Header("ボタンの色")]
    [SerializeField]
    private Color mButtonColor = Color.white;
    private float mDelay = 0.0f;
    private State mState = State.INVALID;

    void Awake()
    {
        // Children are gathered once in Awake, so images or buttons added later are never faded or
        // toggled.
        mImages = GetComponentsInChildren<Image>();
        mButtons = GetComponentsInChildren<Button>();

        Initialize();
    }

    // 初期化
    private void Initialize()
    {
        // Only the title scene in island mode starts shown; everything else starts hidden with the
        // disappear curve's end alpha.
        if (GameManager.NowScene == GameManager.SCENE.TITLE && GameManager.NowMode == GameManager.MODE.ISLAND)
        {
            mState = State.ACTIVE;

            foreach (var image in mImages)
            {
                Color c = image.color;
                // Startup keeps each image's own color and replaces only its alpha, while the
                // fades overwrite the whole color with mButtonColor.
                c.a = mAppearAnimation.Evaluate(1.0f);
                image.color = c;
            }
            SetActiveButton(true);
        }
        else
        {
            mState = State.INACTIVE;

            foreach (var image in mImages)
            {
                Color c = image.color;
                c.a = mDisappearAnimation.Evaluate(1.0f);
                image.color = c;
            }
            SetActiveButton(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateState();
    }

    // 状態更新
    private void UpdateState()
    {
        // ディレイが残ってるなら、処理を通さずにタイマー更新
        if (mDelay > 0.0f)
        {
            mDelay -= Time.deltaTime;
            return;
        }

        // 状態分岐
        switch(mState)
        {
        case State.INACTIVE:
            break;
        case State.APPEAR:
            Appear();
            break;
        case State.ACTIVE:
            break;
        case State.DISAPPEAR:
            Disappear();
            break;
        default:
            DebugLogManager.I.AddError("IslandDock.cs UpdateState : Undefined state detected!");
            break;
        }
    }

    // 表示中の更新
    private void Appear()
    {
        // 時間が経過したらステート更新
        if (mTimer.update())
        {
            // Buttons turn on only at the end of the appear fade; that frame still writes the
            // alpha for the final rate.
            SetActiveButton(true);
            mState = State.ACTIVE;
        }

        // 透明度の更新
        Color c = mButtonColor;
        c.a = mAppearAnimation.Evaluate(mTimer.mTimeRate);
        foreach (var image in mImages)
        {
            image.color = c;
        }
    }

    // 非表示中の更新
    private void Disappear()
    {
        // 時間が経過したらステート更新
        if (mTimer.update())
        {
            // No button change here, since SetDisappear has already disabled them.
            mState = State.INACTIVE;
        }

        // 透明度の更新
        Color c = mButtonColor;
        c.a = mDisappearAnimation.Evaluate(mTimer.mTimeRate);
        foreach (var image in mImages)
        {
            image.color = c;
        }
    }

    // ボタンのアクティブ切り替え
    private void SetActiveButton(bool active)
    {
        foreach (var button in mButtons)
        {
            button.enabled = active;
        }
    }

    // 表示命令
    public bool SetAppear(float delay)
    {
        // Requests while APPEAR or ACTIVE are refused; reversing a disappear mid-fade restarts the
        // timer at zero, so alpha jumps to the appear curve's start.
        if (mState != State.INACTIVE && mState != State.DISAPPEAR)
        {
            return false;
        }

        mState = State.APPEAR;
        mDelay = delay;
        mTimer.mTimeCnt = 0.0f;
        mTimer.mTimeLimit = mAppearTime;

        return true;
    }

    // 表示命令
    public bool SetAppear()
    {
        return SetAppear(mAppearDelay);
    }

    // 非表示命令
    public bool SetDisappear(float delay)
    {
        if (mState != State.ACTIVE && mState != State.APPEAR)
        {
            return false;
        }

        mState = State.DISAPPEAR;
        mDelay = delay;
        mTimer.mTimeCnt = 0.0f;
        mTimer.mTimeLimit = mDisappearTime;
        // Buttons are disabled at once, before the delay and the fade, so the dock cannot be used
        // while fading out.
        SetActiveButton(false);

        return true;
    }

    // 非表示命令
    public bool SetDisappear()
    {
        return SetDisappear(mDisappearDelay);
    }

    // 表示/非表示命令
    public bool SetEnable(bool enable)
    {
        // Each overload returns the result of the state check, so a caller can tell whether the
        // request was taken.
        return enable ? SetAppear() : SetDisappear();
    }
}
}
