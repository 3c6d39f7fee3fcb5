/*
 * Covers the screen with a color while a scene loads, then uncovers it and removes itself.
 * ChangeFadeScene starts a load that is held back from activating. Update then raises the Image
 * alpha along a GameTimer rate until the timer is full and the load reaches 0.9 progress. At that
 * point it destroys other active objects outside its own hierarchy, releases activation, and
 * lowers the alpha once the load is done. The parent is kept across the load with
 * DontDestroyOnLoad and destroyed when the state returns to NONE; Rot spins its object a fixed
 * step each frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using cynotor;
using UnityEngine.UI;

namespace submit
{
    /// <summary>
    /// mState starts at NONE, and Update destroys the parent on NONE, so ChangeFadeScene has to be
    /// called before this object's first Update runs.
    /// </summary>
    public class Fade : MonoBehaviour
    {
        public enum STATE
        {
            NONE = 0,
            FADE_IN,
            LOAD_WAIT,
            FADE_OUT,
        };

        STATE mState;
        STATE mPreState;
        Color mColor;

        /// <summary>
        /// Only the RGB part is used; the alpha is overwritten from the timer every frame.
        /// </summary>
        public Color fadeColor = Color.black;
        public float fadeTime = 0.5f;

        /// <summary>
        /// Built in Start from fadeTime, so changing fadeTime afterwards does not change the fade
        /// length.
        /// </summary>
        GameTimer mFadeTimer;
        /// <summary>
        /// Null until a ChangeFadeScene call; FADE_IN and FADE_OUT read it, which is why they only
        /// run after one.
        /// </summary>
        AsyncOperation mAsync;
        Image mImage;
        public GameObject loadingObj;

        // Use this for initialization
        void Start()
        {
            // DontDestroyOnLoad only takes effect on a root object, so the parent is expected to
            // sit at the top of the hierarchy.
            DontDestroyOnLoad(gameObject.transform.parent.gameObject);
            mFadeTimer=new GameTimer(fadeTime);
            mColor = fadeColor;
            mColor.a = 0.0f;
            // Takes the first Image on this object or its children; its color is what fades.
            mImage=GetComponentInChildren<Image>();

            loadingObj.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
            if (mState != mPreState)
            {
                mPreState = mState;
            }

            switch (mState)
            {
                case STATE.NONE:
                    Destroy(this.transform.parent.gameObject);
                    break;

                case STATE.FADE_IN:
                    mFadeTimer.Update();

                    // With fadeTime 0.5, after 0.25 s the rate is 0.5 and the alpha is 0.5; the
                    // indicator appears on the first frame past that point.
                    mColor.a = Mathf.Lerp(0.0f, 1.0f, mFadeTimer.timeRate);
                    mImage.color = mColor;
                    if (mFadeTimer.timeRate > 0.5f && loadingObj.activeSelf == false)
                    {
                        loadingObj.SetActive(true);
                    }
                    // A load held back from activation stops at 0.9 progress, so this waits for
                    // both a full fade and a finished load.
                    if (mFadeTimer.IsTimeUp() && mAsync.progress >= 0.9f)
                    {
                        // Runs while activation is still held, so the objects it finds belong to
                        // the current scene; the new scene's objects appear only after
                        // allowSceneActivation is set.
                        DestroyAll();
                        System.GC.Collect();
                        mState = STATE.FADE_OUT;

                        // The same timer drives the fade-out, so it restarts from rate 0.
                        mFadeTimer.Reset();
                        mAsync.allowSceneActivation = true;
                    }
                    break;

                case STATE.FADE_OUT:
                    // Keeps the screen fully covered until activation has completed.
                    if (mAsync.isDone)
                    {
                        mFadeTimer.Update();
                        loadingObj.SetActive(false);

                        mColor.a = Mathf.Lerp(1.0f, 0.0f, mFadeTimer.timeRate);
                        mImage.color = mColor;
                        if (mFadeTimer.IsTimeUp())
                        {
                            // The next frame's NONE case destroys the whole fade hierarchy.
                            mState = STATE.NONE;
                            mFadeTimer.Reset();
                        }
                    }
                    break;
            }
        }

        public void ChangeFadeScene(string sceneName)
        {
            // Calls made while a fade is running are ignored.
            if (mState == STATE.NONE)
            {
                // Loads the named scene in place of the current one, with activation held so that
                // it only appears when FADE_IN releases it.
                mAsync = Application.LoadLevelAsync(sceneName);
                mAsync.allowSceneActivation = false;

                mState = STATE.FADE_IN;
            }
        }

        public void ChangeFadeScene(AsyncOperation asyncOperation)
        {
            if (mState == STATE.NONE)
            {
                // The operation is used as given, with allowSceneActivation as the caller left it;
                // FADE_IN sets it to true when the fade completes.
                mAsync = asyncOperation;
                mState = STATE.FADE_IN;
            }
        }

        /// <summary>
        /// Starts the same held-back load as ChangeFadeScene and yields once per frame until
        /// progress reaches 0.9; it does not change mState.
        /// </summary>
        IEnumerator LoadAsync(string nextScene)
        {
            mAsync = Application.LoadLevelAsync(nextScene);
            mAsync.allowSceneActivation = false;
            while(mAsync.progress< 0.9f)
            {
                Debug.Log("mAsync.isDone");
                yield return new WaitForEndOfFrame();
            }
            yield return mAsync;
        }

        void DestroyAll()
        {
            // FindObjectsOfType returns only active objects, so inactive ones are left in place.
            GameObject[] gameObjects = GameObject.FindObjectsOfType<GameObject>();
            for (int i = 0; i < gameObjects.Length; i++)
            {
                // Matching is by name, so any other object named like this one or its parent also
                // survives. The fade's own hierarchy, the loading indicator included, survives too.
                if(gameObjects[i].name!=gameObject.name && gameObjects[i].name!=gameObject.transform.parent.name && gameObjects[i].transform.root!=transform.root)
                {
                    // Destroy takes effect at the end of the frame, and destroying an object also
                    // removes its children.
                    Destroy(gameObjects[i]);
                }
            }
        }

        //How far along the fade process are we ?
        public float getRate()
        {
            // Before Start builds the timer, the rate is reported as 0.
            if (mFadeTimer == null)
            {
                return 0.0f;
            }
            else
            {
                return mFadeTimer.timeRate;
            }
        }

        //Current Fade state:
        public STATE getState()
        {
            return mState;
        }

        public void playStartSE()
        {
        }

    }

    /// <summary>
    /// ゲームタイマー
    /// </summary>
    [System.Serializable]
    public class GameTimer
    {

        /// <summary>
        /// タイマーの種類
        /// </summary>
        public enum TYPE
        {
            /** 通常 */
            NORMAL,
            /** 1回で止める */
            ONE_SHOT,
            /** ループ */
            LOOP,
            /** 早送り対応時専用ループ（あまり時間が定かではないのでよっぽどの時以外使わない） */
            LOOP_SMOOTH,
            /** 行って戻ってくる */
            LOOP_PINGPONG,
        }


        /// <summary>
        /// 制限時間
        /// </summary>
        public float limitTime;
        /** 経過時間 */
        public float leftTime;
        /** 時間の割合（Get専用） */
        public float timeRate { get; private set; }
        /** 時間の割合の反転（Get専用） */
        public float timeInverseRate { get { return 1 - this.timeRate; } }
        /** 経過時間（Get専用） */
        public float elapsedTime { get { return limitTime - leftTime; } }
        /** タイプ */
        public TYPE type;
        /// <summary>
        /// Set once a ONE_SHOT timer has reported time-up; Reset clears it.
        /// </summary>
        private bool mIsEndOneShot;
        /// <summary>
        /// Holds the result of the last Update or IsTimeUp; Reset leaves it unchanged.
        /// </summary>
        private bool mIsTimeUp;
        /// <summary>
        /// While true, leftTime grows; a LOOP_PINGPONG timer counts down only when it is false.
        /// </summary>
        private bool mIsPingPongUp = true;


        public GameTimer()
        {

        }


        public GameTimer(float _limitTime)
        {
            limitTime = _limitTime;
        }

        public GameTimer(float _limitTime, TYPE _type)
        {
            limitTime = _limitTime;
            type = _type;
        }

        public bool Update()
        {
            // Uses scale 1, so the timer advances by Time.deltaTime, which already follows
            // Time.timeScale.
            return Update(1.0f);
        }

        public bool Update(float scale)
        {
            // タイマーが0の時は無限ループか
            if (limitTime == 0)
            {
                // With no limit, a ONE_SHOT timer reports true on its first call and false
                // afterwards, until Reset.
                if (type == TYPE.ONE_SHOT)
                {
                    if (!this.mIsEndOneShot)
                    {
                        this.mIsEndOneShot = true;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // Other types report a full rate and time-up on every call.
                    timeRate = 1;
                    return true;
                }
            }

            // カウンタを足す
            if (this.mIsPingPongUp || type != TYPE.LOOP_PINGPONG)
            {
                leftTime += Time.deltaTime * scale;
            }
            else
            {
                leftTime -= Time.deltaTime * scale;
            }

            // 種類によって計算式を変える
            switch (type)
            {
                case TYPE.NORMAL:
                    // Clamped at limitTime, so once full the timer stays at rate 1 and keeps
                    // returning true.
                    leftTime = Mathf.Min(leftTime, limitTime);
                    timeRate = leftTime / limitTime;
                    mIsTimeUp = (timeRate >= 1.0f);
                    break;
                case TYPE.ONE_SHOT:
                    leftTime = Mathf.Min(leftTime, limitTime);
                    timeRate = leftTime / limitTime;
                    mIsTimeUp = (timeRate >= 1.0f);
                    // Returns true only on the first Update that reaches the limit; later calls
                    // return false until Reset, though timeRate stays at 1.
                    if (mIsTimeUp && !this.mIsEndOneShot)
                    {
                        this.mIsEndOneShot = true;
                        mIsTimeUp = true;
                    }
                    else
                    {
                        mIsTimeUp = false;
                    }
                    break;
                case TYPE.LOOP:
                    // The overshoot is dropped. With limit 1, leftTime 0.95 and a 0.1 s frame,
                    // leftTime clamps to 1, the rate is 1, the call returns true, and the next
                    // cycle starts from 0.
                    leftTime = Mathf.Min(leftTime, limitTime);
                    timeRate = leftTime / limitTime;
                    mIsTimeUp = (timeRate >= 1.0f);
                    if (mIsTimeUp)
                    {
                        leftTime = 0;
                    }
                    break;
                case TYPE.LOOP_SMOOTH:
                    // Keeps the overshoot, so the same 0.95 + 0.1 becomes 0.05 with rate 0.05.
                    // Only one limit is subtracted, so a frame that carries leftTime past twice
                    // the limit leaves a rate of 1 or more.
                    mIsTimeUp = (leftTime >= limitTime);
                    if (mIsTimeUp)
                    {
                        leftTime -= limitTime;
                    }
                    timeRate = leftTime / limitTime;
                    break;
            }

            return mIsTimeUp;
        }

        public void Reset()
        {
            // Only the time and the one-shot flag are cleared; type and limitTime stay as they
            // were.
            leftTime = 0.0f;
            timeRate = 0.0f;
            this.mIsEndOneShot = false;
        }
        public void SetFullTime()
        {
            leftTime = limitTime;
            timeRate = 1.0f;
        }

        public void SetLeftTime(float time)
        {
            leftTime = time;
            // With limitTime 0, the float division gives infinity or NaN rather than throwing.
            timeRate = leftTime / limitTime;
        }

        public void SetTimeRate(float rate)
        {
            timeRate = rate;
            // Not clamped: a rate of 1.5 with limit 2 sets leftTime to 3.
            leftTime = limitTime * rate;
        }

        public bool IsTimeUp()
        {
            // Recomputed from timeRate, so it ignores the type. A ONE_SHOT timer answers true here
            // on every call once full, and a value set with SetTimeRate is seen at once.
            mIsTimeUp = (timeRate >= 1.0f);
            return mIsTimeUp;
        }
    }
    public class Rot : MonoBehaviour
    {
        // Update is called once per frame
        void Update()
        {
            // Turns 3 degrees per frame about the local z axis, so its speed follows the frame
            // rate: 180 degrees per second at 60 fps.
            transform.Rotate(Vector3.forward*-3);
        }
    }
}

class l
{
    
}
