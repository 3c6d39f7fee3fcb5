/*
 * Fades the whole screen by stretching a 1x1 white texture over it in OnGUI, tinted with mColor
 * and an alpha that Update derives from a GameTimer. SetFadeOut raises the alpha from 0 to 1, and
 * SetFadeIn lowers it from 1 to 0. Each can take a callback that runs when the timer completes.
 * Update computes the alpha and reports completion, and OnGUI then draws that frame and clears the
 * fading flags.
 */
using UnityEngine;

namespace cynotor
{
    public class Fader : MonoBehaviour
    {
        [SerializeField]
		[Header("フェードカラー")]
        private Color mColor = Color.white;

        [SerializeField]
		[Header("フェードにかかる時間")]
        private float mFadeTime = 1.0f;

        public enum STATUS
        {
            FADEIN = 0,	// フェードイン
			FADEOUT,	// フェードアウト
			NONE,		// なし
			INVALID,	// 無効
        }

        // 自身のフェードステータス
        private STATUS mFadeStatus = STATUS.NONE;

        //フェードの画像
        private Texture2D mScreenTexture;
        //フェードの完了時間
        private GameTimer mTimer = new GameTimer();

        private float mAlpha;           //フェードのアルファ値
        private bool mIsFading;         //フェード中かどうか
        private bool mIsFadeEnd;        //フェードが終了したか
        private bool mIsBlackOut;       //画面を黒幕にするか
        private bool mIsWait;           //フェード待機

        public delegate void OnComplete(bool isFadeIn);
        private OnComplete mCallBackMethod;

        // Use this for initialization
        void Start()
        {
            //フェード画像
            mScreenTexture = new Texture2D(1,1, TextureFormat.RGB24, false);
            mScreenTexture.SetPixel(0, 0, Color.white);
            mScreenTexture.Apply();

			// The limit is copied only once, here, so later changes to mFadeTime do not affect the
			// timer.
			mTimer.mTimeLimit = mFadeTime; //時間設定
        }

        // Update is called once per frame
        void Update()
        {
			if (mIsWait)
			{
				// A newly started fade skips one Update, so the timer begins counting on the
				// following frame.
				mIsWait = false;
				return;
			}

            if (mIsFading)
            {
                //フェード終了
                if (mTimer.update())
                {
                     mIsFadeEnd = true;
                    // The callback runs while mIsFading is still true, so any SetFadeIn or
                    // SetFadeOut called from inside it returns false. mIsFading is cleared later,
                    // in OnGUI.
                    if (mCallBackMethod != null)
                    {
                        if (mFadeStatus == STATUS.FADEIN) 
                            mCallBackMethod(true);
                        else if (mFadeStatus == STATUS.FADEOUT) 
                            mCallBackMethod(false);
                    }
                }

                //フェードインの場合ポリゴンのアルファ値を小さく
                if (mFadeStatus == STATUS.FADEIN) mAlpha = 1f - mTimer.mTimeRate;
                //フェードアウトの場合ポリゴンのアルファ値を大きく
                else if (mFadeStatus == STATUS.FADEOUT) mAlpha = mTimer.mTimeRate;
            }
        }

        // 画面を覆う
        void OnGUI()
        {
            if (mIsFading || mIsBlackOut)
            {
                GUI.color = new Color(mColor.r, mColor.g, mColor.b, mAlpha);
                // After a fade-out finishes, mIsBlackOut keeps the overlay drawn at alpha 1. A
                // fade-in clears that flag, so nothing is drawn once it ends.
                GUI.DrawTexture(new Rect(0.0f,0.0f,Screen.width,Screen.height), mScreenTexture);
            }

            if (mIsFadeEnd)
            {
                mIsFading = false;
                mIsFadeEnd = false;
            }
        }

        /// <summary>
        /// フェードアウトの開始
        /// </summary>
        public bool SetFadeOut(OnComplete callback = null)
        {
            // While a fade is running, this returns false and changes nothing.
            if (mIsFading) return false;
            mIsFading = true;
            mIsBlackOut = true; 
            mFadeStatus = STATUS.FADEOUT;
            mTimer.mTimeCnt = 0;
			mIsWait = true;
            mCallBackMethod = callback;
            return true;
        }

        /// <summary>
        /// フェードインの開始
        /// </summary>
        public bool SetFadeIn(OnComplete callback = null)
        {
            if (mIsFading) return false;
            mIsFading = true; 
            mIsBlackOut = false;
            mFadeStatus = STATUS.FADEIN;
            mTimer.mTimeCnt = 0;
			mIsWait = true;
            mCallBackMethod = callback;
            return true;
        }

        /// <summary>
        /// フェード処理中かどうか
        /// </summary>
        public bool IsFading()
        {
            return mIsFading;
        }
    }
}
