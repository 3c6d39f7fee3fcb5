/*
 * Decides when to show a native review prompt and records the player's answer. The launch count
 * and prompt state persist in PlayerPrefs. AddLaunchCount raises the count unless the player opted
 * out, and the two Display methods start a one-second wait once at least three launches are
 * recorded and the state fits. Update then opens the prompt, zeroes the count, and polls
 * PopupUtility each frame until an answer arrives and is saved.
 */
using UnityEngine;

namespace submit{
public class PopupWindow : MonoBehaviour
{

    public enum STATE
    {
        FIRST,
        LATE_POPUP,
        NO_POPUP_FOREVER
    }

    private static float POPUP_WAIT_TIME = 1.0f;
    private static int POPUP_COUNT = 3;

    private string title;
    private string mes;
    private string yes_str;
    private string late_str;
    private string no_forever_str;
    private string url = UrlToReview.url;

    /// <summary>
    /// Read from PlayerPrefs only in Start; AddLaunchCount writes PlayerPrefs but not this field.
    /// </summary>
    public int mLaunchCount = 0;
    public int mState = 0;
    private bool mIsPopup = false;
    private bool mIsPopupWait = false;
    private bool isPressYes;

    private static string STATE_KEY = "submit_launch_key_state";
    private static string LAUNCH_COUNT_KEY = "submit_launch_key_count";

    private static PopupWindow mInstance = null;
    public static PopupWindow Instance{
        get{
            // Looks up the first PopupWindow in the scene and caches it; the property returns null
            // while none exists.
            if(mInstance == null){
                mInstance = GameObject.FindObjectOfType<PopupWindow>();
            }
            return mInstance;
        }
    }

    private GameTimer mTimer;

    // Use this for initialization
    void Start()
    {
        // GetiOSVersion returns 10, so the iOS 6 texts are never selected.
        if (GetiOSVersion() < 7.0f)
        {
            title = UrlToReview.ios6Title;
            mes = UrlToReview.ios6Mes;
            yes_str = UrlToReview.ios6Yes;
            late_str = UrlToReview.ios6late;
            no_forever_str = UrlToReview.ios6no_forever;
        }
        else
        {
            title = UrlToReview.title;
            mes = UrlToReview.mes;
            yes_str = UrlToReview.yes;
            late_str = UrlToReview.late;
            no_forever_str = UrlToReview.no_forever;
        }

        mTimer = new GameTimer();
        mTimer.limitTime = POPUP_WAIT_TIME;
        mTimer.SetFullTime();

        // State values 0, 1 and 2 follow STATE's order; a missing key reads as 0, which is FIRST.
        mState = PlayerPrefs.GetInt(STATE_KEY, 0);
        mLaunchCount = PlayerPrefs.GetInt(LAUNCH_COUNT_KEY, 0);
    }

    public static void AddLaunchCount(){
        STATE state = (STATE)PlayerPrefs.GetInt(STATE_KEY, 0);
        // Once the player has chosen never, launches stop being counted.
        if(state == STATE.NO_POPUP_FOREVER) return;
        int launchCount = PlayerPrefs.GetInt(LAUNCH_COUNT_KEY, 0);
        launchCount++;
        PlayerPrefs.SetInt(LAUNCH_COUNT_KEY, launchCount);

    }

    public void DisplayPopupWindow()
    {
        // Applies only after the player chose later; with three or more launches the wait starts,
        // for example a count of 3 against POPUP_COUNT 3.
        if (mState != (int)STATE.LATE_POPUP) return;
        if (mLaunchCount >= POPUP_COUNT)  
        {
            mIsPopupWait = true;
            mIsPopup = false;
            mTimer.Reset();
        }        
    }

    public void DisplayPopupWindowHighScore()
    {
        // Applies only while the player has never answered, so this is the first chance to prompt.
        if (mState != (int)STATE.FIRST) return;
        if (mLaunchCount >= POPUP_COUNT)
        {
            mIsPopupWait = true;
            mIsPopup = false;
            mTimer.Reset();
        }
    }

    public void StopPopupWindow()
    {
        mIsPopupWait = false;
        mIsPopup = false;
        mTimer.Reset();
    }

    public bool IsPopupWindow()
    {
        return mIsPopup;
    }

    public static float GetiOSVersion()
    {
        return 10;
    }

    // Update is called once per frame
    void Update()
    {
        if (mIsPopupWait)
        {
            if (mTimer.Update())
            {
                mIsPopup = true;
                mIsPopupWait = false;
                PopupUtility.OpenPopupWindow(title, mes, yes_str, late_str, no_forever_str);
                // Zeroing the count means that after a later answer, three more recorded launches
                // are needed before DisplayPopupWindow can prompt again.
                mLaunchCount = 0;
                PlayerPrefs.SetInt(LAUNCH_COUNT_KEY, 0);
            }
            else
            {
                // A Fire1 press during the wait cancels this prompt without touching the saved
                // state or count.
                if (Input.GetButtonDown("Fire1"))
                {
                    mIsPopup = false;
                    mIsPopupWait = false;
                    mTimer.Reset();
                }
            }
        }
        if (!mIsPopup) return;
        PopupUtility.RESULT result = PopupUtility.getResult();
        switch ((int)result)
        {
            // 選択されていない。既にポップアップが表示されている場合は、入力を受け付けない
            // ただし、ポップアップ表示中にゲームから出た場合、ポップアップが表示された
            // 状態でのゲーム復帰が有り得るので、ほかの状態ではポップアップの再表示を許可する
            case -1:
                break;
            // Yes　-> 評価する
            case 0:
                // Prevents opening the review address more than once while the result keeps
                // reading as yes.
                if (isPressYes) return;
                isPressYes = true;
                Application.OpenURL(url);
                mIsPopup = false;
                mState = (int)STATE.NO_POPUP_FOREVER;
                PlayerPrefs.SetInt(STATE_KEY, mState);
                break;
            // Late　-> あとで
            case 1:
                mIsPopup = false;
                mState = (int)STATE.LATE_POPUP;
                PlayerPrefs.SetInt(STATE_KEY, mState);
                break;
            // No Forever	-> 以後表示しない
            case 2:
                mIsPopup = false;
                mState = (int)STATE.NO_POPUP_FOREVER;
                PlayerPrefs.SetInt(STATE_KEY, mState);
                break;
        }        
    }
}
}
