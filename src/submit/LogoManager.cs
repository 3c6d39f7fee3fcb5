/*
 * Runs the startup splash: the first logo shows at full alpha for dispTime and fades out over
 * fadeoutTime, then the second logo fades in over fadeoutTime and holds for dispTime. After that,
 * the next scene, preloaded in Start, is handed to SceneManager. Holding the mouse button at any
 * point skips straight to the scene change. Start also records one app launch for PopupWindow.
 */
using UnityEngine;
using cynotor;

namespace submit{
public class LogoManager : MonoBehaviour
{
    private enum STATE
    {
        FENNEFEN_LOGO_WAIT,
        FENNEFEN_FADE_OUT,
        WAIT,
        TUKUREN_LOGO_WAIT,
        TUKUREN_FADE_OUT
    }
    private STATE mState;
    private STATE mPreState;
    /// <summary>
    /// Starts true so the first frame runs the entry block of the initial state, whose default enum
    /// value equals mPreState.
    /// </summary>
    private bool mIsChangeState = true;

    public float dispTime = 1.0f;
    public float fadeoutTime = 0.5f;
    public string nextSceneName = "submit_Launchar_tate";
    public Sprite fennefenSprite;
    public Sprite tukurenSprite;

    private GameTimer timer;

    private SpriteRenderer mSR;
    private bool mIsChangeScene = false;
    private AsyncOperation mAsync;

	// Use this for initialization
	void Start () {
        mSR = GetComponent<SpriteRenderer>();
        mAsync = Application.LoadLevelAsync(nextSceneName);
        // The scene loads but stays inactive until allowSceneActivation becomes true; this class
        // never sets that itself and instead passes the operation to SceneManager.SceneChange.
        mAsync.allowSceneActivation = false;

        Application.targetFrameRate = 60;

        PopupWindow.AddLaunchCount();
	}
	
	// Update is called once per frame
	void Update () {
        // A state set during one frame is detected at the start of the next frame, which raises
        // mIsChangeState for that frame's entry block only; the flag is cleared after the switch.
        if (mState != mPreState)
        {
            mPreState = mState;
            mIsChangeState = true;
        }
        switch (mState)
        {
            case STATE.FENNEFEN_LOGO_WAIT:
                if (mIsChangeState)
                {
                    mSR.sprite = fennefenSprite;
                    mSR.color = AlphaChange(mSR.color, 1f, 1f);
                    timer = new GameTimer(dispTime);
                }
                if (timer.Update())
                {
                    mState = STATE.FENNEFEN_FADE_OUT;
                }
                break;
            case STATE.FENNEFEN_FADE_OUT:
                if (mIsChangeState)
                {
                    timer = new GameTimer(fadeoutTime);
                }
                timer.Update();
                // Alpha equals the timer's timeInverseRate here, and its timeRate in the WAIT
                // state below, times a maxAlpha of 1.
                mSR.color = AlphaChange(mSR.color, timer.timeInverseRate,1f);
                if (timer.IsTimeUp())
                {
                    mState = STATE.WAIT;
                }
                break;
            case STATE.WAIT:
                if (mIsChangeState)
                {
                    mSR.sprite = tukurenSprite;
                    timer = new GameTimer(fadeoutTime);
                }
                timer.Update();
                mSR.color = AlphaChange(mSR.color, timer.timeRate, 1f);
                if (timer.IsTimeUp())
                {
                    mState = STATE.TUKUREN_LOGO_WAIT;
                }
                break;
            case STATE.TUKUREN_LOGO_WAIT:
                if (mIsChangeState)
                {
                    mSR.color = AlphaChange(mSR.color, 1f, 1f);
                    timer = new GameTimer(dispTime);
                }
                if (timer.Update())
                {
                    mState = STATE.TUKUREN_FADE_OUT;
                }
                break;
            case STATE.TUKUREN_FADE_OUT:
                // The mIsChangeScene guard keeps the scene change to a single call even if the
                // mouse skip has already fired.
                if (mIsChangeState && !mIsChangeScene)
                {
                    SceneManager.SceneChange(mAsync);
                    mIsChangeScene = true;
                }
                break;
        }
        mIsChangeState = false;

        // GetMouseButton is true on every frame the button is held, so the guard is what limits
        // this to one call.
        if (Input.GetMouseButton(0) && !mIsChangeScene)
        {
            SceneManager.SceneChange(mAsync);
            mIsChangeScene = true;
        }
	}

    private Color AlphaChange(Color color, float alpha, float maxAlpha = 1.0f)
    {
        Color newColor = color;
        newColor.a = alpha*maxAlpha;
        return newColor;
    }
}
}
