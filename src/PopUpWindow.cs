/*
 * Shows one shared pop-up window that slides and fades in and out along Inspector curves, and
 * shows one of ten content panels inside it, chosen by window type. SetPopUp records the type,
 * starts the POP state and enables the blocking filters. SetWindow then moves the matching panel
 * under this window. Update advances a single GameTimer through POP and DEPOP until the window
 * settles in ACTIVE or INACTIVE. mWindowStack and mIsWait chain windows: PushPopUp closes the
 * current window and opens another, and PushWait closes it until ResumeWindow reopens it. Pause
 * windows also stop and restart the in-game BGM and pause and resume the game through GameManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


namespace cynotor
{
    public class PopUpWindow : MonoBehaviour
    {
        /// <summary>
        /// The normal cycle is INACTIVE, then POP, then ACTIVE, then DEPOP, then back to INACTIVE;
        /// SetPopUp works only from INACTIVE and SetDepop only from ACTIVE.
        /// </summary>
        public enum STATUS
        {
            INACTIVE,
            POP,
            ACTIVE,
            DEPOP,
            INVALID,
        }

        /// <summary>
        /// Chooses which content panel, sprite and size SetWindow applies; NONE is the value before
        /// the first pop-up.
        /// </summary>
        public enum TYPE
        {
            OPTION,
            RANKING,
            HELP,
            STAGESELECT,
            PAUSE,
            RESULT,
            CREDIT,
            ENDLESSTYPESELECT,
            RETRY,
            CONFIRM,
            NONE,
            INVALID,
        }

        [Header("Dock")]
        [SerializeField]
        Dock    mDock = null;

        [Header("ポップアップ時の挙動")]
        [SerializeField]
        AnimationCurve mXPopAnimation    = null;
        [SerializeField]
        AnimationCurve mYPopAnimation    = null;
        [SerializeField]
        AnimationCurve mAlphaPopAnimation= null;
        [Header("デポップ時の挙動")]
        [SerializeField]
        AnimationCurve mXDepopAnimation     = null;
        [SerializeField]
        AnimationCurve mYDepopAnimation     = null;
        [SerializeField]
        AnimationCurve mAlphaDepopAnimation = null;

        /// <summary>
        /// POP and DEPOP share this timer; each start sets mTimeCnt to 0, and Start sets the limit
        /// to mAnimationTime.
        /// </summary>
        GameTimer mTimer = new GameTimer();

        STATUS  mStatus = STATUS.INACTIVE;
        TYPE    mType   = TYPE.NONE;
        Image   mWindowImage = null;

        [Header("挙動の重み")]
        [SerializeField]
        float   mPopDepopAnimationWeight = 1.0f;

        RectTransform   T = null;

        /// <summary>
        /// The position the window has in the scene when Start runs; every animation offset is
        /// added to it.
        /// </summary>
        Vector3         mDefaultPosition = Vector3.zero;

        [Header("ウィンドウのスプライト")]
        [SerializeField]
        Sprite  mSpritePaper = null;
        [SerializeField]
        Sprite  mSpriteOther = null;

        [Header("アニメーションにかかる時間")]
        [SerializeField]
        float   mAnimationTime = 1.0f;

        [Header("ポップアップウィンドウの明るさ")]
        [SerializeField]
        float   mWindowIntensity = 0.5f;

        [Header("ウィンドウのサイズ")]
        [SerializeField]
        Vector2 mSizePaper;
        [SerializeField]
        Vector2 mSizeOther;

        [Header("コンポーネントスタック")]
        [SerializeField]
        GameObject  mObjectComponentStack = null;

        [Header("ウィンドウのオブジェクト")]
        [SerializeField]
        GameObject  mObjectOption           = null;
        [SerializeField]
        GameObject  mObjectRanking          = null;
        [SerializeField]
        GameObject  mObjectHelp             = null;
        [SerializeField]
        GameObject  mObjectStageSelect      = null;
        [SerializeField]
        GameObject  mObjectPause            = null;
        [SerializeField]
        GameObject  mObjectResult           = null;
        [SerializeField]
        GameObject  mObjectCredit           = null;
        [SerializeField]
        GameObject  mObjectEndlessTypeSelect= null;
        [SerializeField]
        GameObject  mObjectRetry            = null;
        [SerializeField]
        GameObject  mObjectConfirm          = null;

        [Header("ポップアップより下のボタンを無効化するフィルター")]
        [SerializeField]
        GameObject  mPopUpFilter            = null;
        [Header("全てのボタンを無効化するフィルター")]
        [SerializeField]
        GameObject  mOverlayFilter          = null;

        [Header("LastQuestionに表示するオブジェクト")]
        [SerializeField]
        GameObject  mObjectLastQuestion     = null;

        // ウィンドウのスタック配列
        List<TYPE>  mWindowStack            = new List<TYPE>();
        // ポップ中に投げられた、次のウィンドウがあるかどうか
        bool        mIsWait                 = false;
        // オーバーレイフィルターをロックするかどうか
        bool        mIsOverlayFilterLocked  = false;

        // Use this for initialization
        void Start ()
        {
            // These components come first because each later step of Start uses them.
            mWindowImage = GetComponent<Image>();
            T            = GetComponent<RectTransform>();

            // Captured before the window moves, so it stays the visible position that all curve
            // offsets start from.
            mDefaultPosition = T.position;
            
            mPopDepopAnimationWeight = Screen.width;
            // Places the window at the end of its depop path, so it starts in the same hidden
            // place a closed window returns to.
            T.position = mDefaultPosition + new Vector3(mXDepopAnimation.Evaluate(1.0f) * mPopDepopAnimationWeight,
                                                        mYDepopAnimation.Evaluate(1.0f) * mPopDepopAnimationWeight,
                                                        0.0f);

            mTimer.mTimeLimit = mAnimationTime;

            // Hides every panel and moves them all into the component stack, so the window starts
            // empty.
            InitializeWindowParts();

            // Alpha 0 keeps the window invisible until a pop; the intensity tints R, G and B
            // equally, so 0.5 gives a mid grey.
            mWindowImage.material.color 
                = new Color(mWindowIntensity, mWindowIntensity, mWindowIntensity, 0.0f);

            // Both filters start off so that the screen behind the window takes input.
            mPopUpFilter.SetActive(false);
            mOverlayFilter.SetActive(false);
        }

        // Update is called once per frame
        void Update ()
        {
            UpdateStatus();
        }

        // ステータスの解釈
        void UpdateStatus()
        {
            // POP and DEPOP move the window each frame; INACTIVE and ACTIVE keep it still.
            switch (mStatus)
            {
                // 何もしない
                case STATUS.INACTIVE:
                    break;
                // ウィンドウを上昇させる
                case STATUS.POP:
                    // ポップ終了
                    if (mTimer.update())
                    {
                        // A true result from the timer ends the pop; the alpha and position code
                        // below still runs in this frame with the current rate.
                        mStatus = STATUS.ACTIVE;
                        // Only the overlay is lifted, so the open window's own buttons work while
                        // the pop-up filter still blocks the screen behind.
                        mOverlayFilter.SetActive(false);
                    }

                    mWindowImage.material.color
                        = new Color(mWindowIntensity, mWindowIntensity, mWindowIntensity,
                                    mAlphaPopAnimation.Evaluate(mTimer.mTimeRate));

                    // For example, an X curve value of 0.2 with a weight of 1000 puts the window
                    // 200 units right of mDefaultPosition.
                    Vector3 popAnimation = new Vector3(mXPopAnimation.Evaluate(mTimer.mTimeRate) * mPopDepopAnimationWeight,
                                                       mYPopAnimation.Evaluate(mTimer.mTimeRate) * mPopDepopAnimationWeight,
                                                       0.0f);
                    // 移動
                    T.position = mDefaultPosition + popAnimation;
                    break;
                // 何もしない
                case STATUS.ACTIVE:
                    break;
                // ウィンドウを下降させる
                case STATUS.DEPOP:
                    // デポップ終了
                    if (mTimer.update())
                    {
                        // The depop ends here; SetPopUp below can succeed in the same frame
                        // because the status is already INACTIVE.
                        mStatus = STATUS.INACTIVE;

                        // オプションなら入力欄を非アクティブにする
                        if (mType == TYPE.OPTION)
                        {
                            // Ends editing in any input field of the option panel before the panel
                            // is hidden.
                            InputField[]  inputFields
                            = GetComponentsInChildren<InputField>();
                            foreach (InputField x in inputFields)
                            {
                                x.DeactivateInputField();
                            }
                        }
                        
                        // ウィンドウの戻し
                        InitializeWindowParts();

                        // 復帰ウェイトが無いとき
                        if (!mIsWait)
                        {
                            // フィルター排除
                            mPopUpFilter.SetActive(false);
                            // オーバーレイフィルターをロックしていない場合
                            if(!mIsOverlayFilterLocked)
                            {
                                // A locked overlay stays on after the window closes.
                                mOverlayFilter.SetActive(false);
                            }

                            // ウィンドウスタックの参照設定
                            int popUpStackNum = mWindowStack.Count;
                            // 1以上なら、既にウィンドウスタック中なので
                            if (popUpStackNum > 0)
                            {
                                // スタックからPopUpして、配列から削除
                                SetPopUp(mWindowStack[popUpStackNum - 1]);
                                // PushPopUp put the next window type last, so it opens now; for
                                // example, a stack of [OPTION, CONFIRM] opens CONFIRM and leaves
                                // [OPTION].
                                mWindowStack.RemoveAt(popUpStackNum - 1);
                                // Skips the depop alpha and position below, since SetPopUp has
                                // just restarted the timer and the pop animation takes over from
                                // the next frame.
                                break;
                            }

                        }
                    }

                    // On a frame where the depop ends with nothing to reopen, this applies the
                    // final fade and position.
                    mWindowImage.material.color
                        = new Color(mWindowIntensity, mWindowIntensity, mWindowIntensity, 
                                    mAlphaDepopAnimation.Evaluate(mTimer.mTimeRate));

                    Vector3 depopAnimation = new Vector3(
                        mXDepopAnimation.Evaluate(mTimer.mTimeRate) * mPopDepopAnimationWeight,
                        mYDepopAnimation.Evaluate(mTimer.mTimeRate) * mPopDepopAnimationWeight,
                        0.0f
                    );
                    // 移動
                    T.position = mDefaultPosition + depopAnimation;

                    break;
                default:
                    break;
            }

        }

        // ウィンドウの表示設定
        void SetWindow()
        {
            // パーツの非表示化
            InitializeWindowParts();

            // Each case picks a sprite and size, moves its panel out of the component stack under
            // this window, centres it and shows it, so the panel moves with the window animation.
            switch (mType)
            {
                case TYPE.OPTION:
                    mWindowImage.sprite = mSpriteOther;
                    T.sizeDelta = mSizeOther;
                    mObjectOption.transform.SetParent(transform);
                    mObjectOption.transform.position = transform.position;
                    mObjectOption.SetActive(true);
                    break;
                case TYPE.RANKING:
                    mWindowImage.sprite = mSpriteOther;
                    T.sizeDelta = mSizeOther;
                    mObjectRanking.transform.SetParent(transform);
                    mObjectRanking.transform.position = transform.position;
                    mObjectRanking.SetActive(true);
                    break;
                case TYPE.HELP:
                    mWindowImage.sprite = mSpriteOther;
                    T.sizeDelta = mSizeOther;
                    mObjectHelp.transform.SetParent(transform);
                    mObjectHelp.transform.position = transform.position;
                    mObjectHelp.SetActive(true);
                    break;
                case TYPE.STAGESELECT:
                    mWindowImage.sprite = mSpritePaper;
                    T.sizeDelta = mSizePaper;
                    mObjectStageSelect.transform.SetParent(transform);
                    mObjectStageSelect.transform.position = transform.position;
                    mObjectStageSelect.SetActive(true);
                    break;
                case TYPE.PAUSE:
                    mWindowImage.sprite = mSpritePaper;
                    T.sizeDelta = mSizePaper;
                    mObjectPause.transform.SetParent(transform);
                    mObjectPause.transform.position = transform.position;
                    mObjectPause.SetActive(true);

                    // BGM一旦停止
                    if (Sound.Controller.IsPlaying(BGMList.InGameBGM))
                    {
                        // Stops whichever in-game BGM is playing; SetDepop starts it again when
                        // the pause window closes.
                        Sound.Controller.StopByOrder(BGMList.InGameBGM, 1);
                    }
                    else if(Sound.Controller.IsPlaying(BGMList.IslandInGameBGM))
                    {
                        Sound.Controller.StopByOrder(BGMList.IslandInGameBGM, 1);
                    }

                    // ポーズセット
                    IMonoSingleton<GameManager>.instance.SetPause();
                    break;
                case TYPE.RESULT:
                    mWindowImage.sprite = mSpriteOther;
                    T.sizeDelta = mSizeOther;
                    mObjectResult.transform.SetParent(transform);
                    mObjectResult.transform.position = transform.position;
                    // ResultSettings.InitializeValues runs only once per component, so opening
                    // RESULT again leaves the score and record marker as they were.
                    mObjectResult.SetActive(true);
                    // 値を開放
                    mObjectResult.GetComponent<ResultSettings>().InitializeValues();
                    break;
                case TYPE.CREDIT:
                    mWindowImage.sprite = mSpriteOther;
                    T.sizeDelta = mSizeOther;
                    mObjectCredit.transform.SetParent(transform);
                    mObjectCredit.transform.position = transform.position;
                    mObjectCredit.SetActive(true);
                    break;
                case TYPE.ENDLESSTYPESELECT:
                    mWindowImage.sprite = mSpritePaper;
                    T.sizeDelta = mSizePaper;
                    mObjectEndlessTypeSelect.transform.SetParent(transform);
                    mObjectEndlessTypeSelect.transform.position = transform.position;
                    mObjectEndlessTypeSelect.SetActive(true);
                    break;
                case TYPE.RETRY:
                    mWindowImage.sprite = mSpritePaper;
                    T.sizeDelta = mSizePaper;
                    mObjectRetry.transform.SetParent(transform);
                    mObjectRetry.transform.position = transform.position;
                    mObjectRetry.SetActive(true);
                    break;
                case TYPE.CONFIRM:
                    mWindowImage.sprite = mSpritePaper;
                    T.sizeDelta = mSizePaper;
                    mObjectConfirm.transform.SetParent(transform);
                    mObjectConfirm.transform.position = transform.position;
                    mObjectConfirm.SetActive(true);
                    break;
                default:
                    // NONE and INVALID end up here, with all panels hidden and the sprite and size
                    // unchanged, so an empty window still animates.
                    DebugLogManager.I.AddError("PopUpWindow.cs SetWindow : Undefined window type detected!");
                    break;
            }


        }


        // ウィンドウのパーツを全て非表示にする
        void InitializeWindowParts()
        {
            // Every panel is hidden first; the loop below then moves all children of this window,
            // including any not named here, to the component stack.
            mObjectOption           .SetActive(false);
            mObjectRanking          .SetActive(false);
            mObjectHelp             .SetActive(false);
            mObjectStageSelect      .SetActive(false);
            mObjectPause            .SetActive(false);
            mObjectResult           .SetActive(false);
            mObjectCredit           .SetActive(false);
            mObjectEndlessTypeSelect.SetActive(false);
            mObjectRetry            .SetActive(false);
            mObjectConfirm          .SetActive(false);
            
            // 子オブジェクトを、コンポーネントスタックに移動しておく
            for (int i = 0, childCount = transform.childCount; i < childCount; ++i)
            {
                // Each move takes the first child away, so the next one is first in turn.
                transform.GetChild(0)
                         .transform
                         .SetParent(mObjectComponentStack.transform);
            }

        }

        // アプリ復帰時は強制的にポーズする
        void OnApplicationPause(bool paused)
        {
            // paused is false when the app comes back to the foreground, so the game reopens on
            // the pause window.
            if (paused == false)
            {
                ForceSetPauseWindow();
            }
        }


        // ポップアップ
        public bool SetPopUp(TYPE windowType)
        {
            // 休止中でなければ、ポップアップしない
            if (mStatus != STATUS.INACTIVE)
            {
                // False means no window opened; callers use it to decide whether to play a sound
                // effect.
                return false;
            }

            // ポーズはInGame以外なら、ポーズしない
            // (InGame以外は、一度セットしたら解除を押すまで開放できないため)
            if (windowType == TYPE.PAUSE)
            {
                // InGame以外だったら
                if (GameManager.NowScene != GameManager.SCENE.INGAME)
                {
                    // Outside the in-game scene a pause window could not be closed again, so it is
                    // refused.
                    return false;
                }

                // Searches the scene on each PAUSE request; a missing StatePuzzle logs a warning
                // and refuses the pause.
                StatePuzzle state = FindObjectOfType<StatePuzzle>();
                if (state == null)
                {
                    DebugLogManager.I.AddWarning("PopUpWindow.cs SetPopUp : StatePuzzle is not exist in this scene!");
                    return false;
                }
                // 待機中でなければ、ポーズしない
                if (state.State != eGAME_STATE.WAIT)
                {
                    return false;
                }
            }

            // The type is set before SetWindow, which chooses the panel from mType.
            mType = windowType;
            // Restarts the shared timer, so a pop that follows an unfinished depop also starts at
            // rate 0.
            mTimer.mTimeCnt = 0.0f;
            mStatus = STATUS.POP;

            // ウィンドウセット
            SetWindow();

            // フィルター起動
            mPopUpFilter.SetActive(true);
            // The overlay blocks every button until the pop ends in UpdateStatus.
            mOverlayFilter.SetActive(true);

            return true;
        }
        
        // オプションメニューを開く
        public void SetOptionWindow()
        {
            // No sound plays when another window is still open or animating and SetPopUp refuses.
            if(SetPopUp(TYPE.OPTION))
                mDock.PlayTouchSE();
        }
        // ランキングメニューを開く
        public void SetRankingWindow()
        {
            if(SetPopUp(TYPE.RANKING)) 
                mDock.PlayTouchSE();
        }
        // ヘルプメニューを開く
        public void SetHelpWindow()
        {
            if(SetPopUp(TYPE.HELP)) 
                mDock.PlayTouchSE();
        }
        // ステージ選択画面を開く(デフォルトフラグで)
        public void SetStageSelectWindow()
        {
            // The no-argument form opens stage 0 as not cleared.
            SetStageSelectWindow(0, false);
        }
        // ステージ選択画面を開く
        public bool SetStageSelectWindow(int stageNum, bool isCleared)
        {
            if(SetPopUp(TYPE.STAGESELECT))
            {
                // Runs after SetWindow has shown the panel, so the stage data is filled in on an
                // active object.
                mObjectStageSelect.GetComponent<StageSelectSettings>().Initialize(stageNum, isCleared);
                mDock.PlayTouchSE();
                return true;
            }
            return false;
        }
        // ポーズメニューを開く
        public void SetPauseWindow()
        {
            // ゲーム中でなければセットしない
            if(GameManager.NowScene != GameManager.SCENE.INGAME)
                return;

            // ネクストステージ中はセットしない
            if(IMonoSingleton<PuzzleManager>.instance.IsNextStage())
                return;

            // タイムアタックでない場合、ドラッグ回数が切れていたらセットしない
            if(GameManager.NowMode != GameManager.MODE.ENDLESS_TIMEATTACK &&
               IMonoSingleton<PuzzleManager>.instance.GetRestDragCount() <= 0)
                return;

            // SetPopUp also checks the scene and the puzzle WAIT state; PauseSettings is set up
            // only when the pause actually opens.
            if(SetPopUp(TYPE.PAUSE))
            {
                mObjectPause.GetComponent<PauseSettings>().Initialize();
                mDock.PlayTouchSE();
            }
        }

        // 専用関数：一時停止時(強制ポーズ)遷移
        public void ForceSetPauseWindow()
        {
            // ゲーム中でなければ起動しない
            if (GameManager.NowScene != GameManager.SCENE.INGAME)
            {
                return;
            }

            // もし何かのウィンドウが下降中だった場合
            if (mStatus == STATUS.DEPOP)
            {
                // 停止ウィンドウ以外は動かさない
                if (mType != TYPE.PAUSE)
                {
                    // A closing window of any other type is left alone, and no pause opens.
                    return;
                }
                // ステータスを休止に戻す
                mStatus = STATUS.INACTIVE;
            }
                
            // A pause window that was closing is set back to INACTIVE so SetPopUp accepts it
            // again, and its depop is cut off. SetDepop had already resumed the game and BGM, and
            // SetWindow for PAUSE stops them again.
            SetPauseWindow();
        }

        // リザルトメニューを開く
        public void SetResultWindow()
        {
            // The result window opens without a sound effect.
            SetPopUp(TYPE.RESULT);
        }
        // クレジットメニューを開く
        public void SetCreditWindow()
        {
            if(SetPopUp(TYPE.CREDIT))
                mDock.PlayTouchSE();
        }

        public void SetEndlessTypeSelectWindow()
        {
            if(SetPopUp(TYPE.ENDLESSTYPESELECT))
            {
                // Hides the title dock while this window is open; SetDepopByCancel shows it again.
                FindObjectOfType<TitleDock>().SetDisappear();
                mDock.PlayTouchSE();
            }
        }
        public void SetRetryWindow()
        {
            if (SetPopUp(TYPE.RETRY))
            {
            }

        }

        // 親ウィンドウを挟んで、ポップアップさせる
        public void PushPopUp(TYPE windowType)
        {
            // Pushes the current type and then the new one, and the end of the depop opens the
            // last entry; for example, OPTION open with PushPopUp(CONFIRM) gives [OPTION,
            // CONFIRM], CONFIRM opens, and OPTION opens again when CONFIRM closes.
            mWindowStack.Add(mType);
            mWindowStack.Add(windowType);

            SetDepop();
        }

        // 待機を挟んで、元のウィンドウを開く
        public void PushWait()
        {
            mDock.PlayTouchSE();

            // Only the current type is pushed, and mIsWait stops the end of the depop from
            // reopening it; ResumeWindow brings it back later.
            mWindowStack.Add(mType);
            mIsWait = true;

            SetDepop();
        }

        public bool IsWait()
        {
            return mIsWait;
        }


        /*************
         * PUSHウィンドウ関数
         *************/
        public void PushOptionWindow()
        {
            // These Push helpers play the sound effect before the push, whether or not the depop
            // starts.
            mDock.PlayTouchSE();
            PushPopUp(TYPE.OPTION);
        }
        public void PushHelpWindow()
        {
            mDock.PlayTouchSE();
            PushPopUp(TYPE.HELP);
        }
        public void PushCreditWindow()
        {
            mDock.PlayTouchSE();
            PushPopUp(TYPE.CREDIT);
        }
        public void PushConfirmWindow()
        {
            mDock.PlayTouchSE();
            PushPopUp(TYPE.CONFIRM);
        }

        // デポップ
        public void SetDepop()
        {
            // 動作中でなければ起動しない
            if (mStatus != STATUS.ACTIVE)
            {
                // Nothing happens while a window is animating or closed.
                return;
            }
            // もしポーズを閉じるなら
            if (mType == TYPE.PAUSE && mWindowStack.Count <= 0)
            {
                // モードでBGM変化
                if (GameManager.NowMode == GameManager.MODE.ISLAND)
                {
                    // BGM and game resume only when the pause closes with an empty stack; a pause
                    // closed to open a pushed window keeps the game paused.
                    Sound.Controller.PlayByContinue(BGMList.IslandInGameBGM, 1);
                }
                else
                {
                    Sound.Controller.PlayByContinue(BGMList.InGameBGM, 1);
                }

                // ゲームを再開する
                IMonoSingleton<GameManager>.instance.SetResume();
            }

            // Restarts the shared timer for the depop animation.
            mTimer.mTimeCnt = 0.0f;
            mStatus = STATUS.DEPOP;

            // 戻るときのオーバーレイフィルター有効化
            mOverlayFilter.SetActive(true);
        }

        // 戻るボタンが押された時の下降
        public void SetDepopByCancel()
        {
            // SetDepop may refuse, so the status check below shows whether closing actually
            // started.
            SetDepop();

            // ステータスが動いている時、下降後の処理
            if (mStatus == STATUS.DEPOP)
            {
                // Per-type cleanup that applies only to a cancel, not to every depop.
                switch (mType)
                {
                    case TYPE.OPTION:
                        // 入力欄を非アクティブにする
                        InputField[]  inputFields
                        = GetComponentsInChildren<InputField>();
                        foreach (InputField x in inputFields)
                        {
                            x.DeactivateInputField();
                        }
                        break;
                    case TYPE.RANKING:
                        break;
                    case TYPE.HELP:
                        break;
                    case TYPE.STAGESELECT:
                        // Turns InputManager input back on when the stage select is cancelled.
                        InputManager.I.isEnabled = true;
                        break;
                    case TYPE.PAUSE:
                        break;
                    case TYPE.RESULT:
                        break;
                    case TYPE.CREDIT:
                        break;
                    case TYPE.ENDLESSTYPESELECT:
                        FindObjectOfType<TitleDock>().SetAppear();
                        break;
                    case TYPE.RETRY:
                        break;
                    case TYPE.CONFIRM:
                        break;
                    default:
                        DebugLogManager.I.AddError("PopUpWindow.cs SetWindow : Undefined window type detected!");
                        break;
                }


            }
        }

        // ウィンドウスタック中の呼び戻し
        public bool ResumeWindow()
        {
            // 待機状態でない場合
            if (!mIsWait)
            {
                // Only a window closed with PushWait can be resumed.
                return false;
            }
            // ウィンドウが動いている場合
            if (mStatus != STATUS.INACTIVE)
            {
                // The depop has to finish first; until then the call does nothing and returns
                // false.
                return false;
            }
            
            // キャンセルSE
            mDock.PlayCancelSE();

            // 待機解除
            mIsWait = false;
            // ポップアップ用フィルター排除
            mPopUpFilter.SetActive(false);
            // オーバーレイフィルターをロックしていない場合
            if (!mIsOverlayFilterLocked)
            {
                // As at the end of a depop, a locked overlay stays on.
                mOverlayFilter.SetActive(false);
            }

            // ウィンドウスタック配列の一番後ろを呼び戻す
            // ウィンドウスタックの参照設定
            int popUpStackNum = mWindowStack.Count;
            // 1以上なら、ウィンドウスタックだったので
            if (popUpStackNum > 0)
            {
                // スタックからPopUpして、配列から削除
                SetPopUp(mWindowStack[popUpStackNum - 1]);
                // SetPopUp turns the filters back on for the reopened window; true is returned
                // even when the stack was empty and nothing reopened.
                mWindowStack.RemoveAt(popUpStackNum - 1);
            }

            // 戻った
            return true;
        }
        // 一緒に使用するオブジェクトの非表示化
        public void ResumeWindow(GameObject obj)
        {
            // After a successful resume, mType is the type that was reopened, or the last type
            // shown if the stack was empty.
            if (ResumeWindow())
            {
                // Hides a companion object that the caller showed during the wait.
                obj.SetActive(false);

                switch (mType)
                {
                    case TYPE.OPTION:
                        break;
                    case TYPE.RANKING:
                        break;
                    case TYPE.HELP:
                        break;
                    case TYPE.STAGESELECT:
                        break;
                    case TYPE.PAUSE:
                        break;
                    // リザルトのとき
                    case TYPE.RESULT:
                        IMonoSingleton<PuzzleManager>.instance.EventReset();
                        break;
                    case TYPE.CREDIT:
                        break;
                    case TYPE.ENDLESSTYPESELECT:
                        break;
                    case TYPE.RETRY:
                        break;
                    case TYPE.CONFIRM:
                        break;
                    default:
                        DebugLogManager.I.AddError("ResumeWindow.cs SetWindow : Undefined window type detected!");
                        break;
                }
            }
        }

        // 決まった答えをやり直す
        public void ResetLastQuestion()
        {
            // ゲーム中でなければ起動しない
            if (GameManager.NowScene != GameManager.SCENE.INGAME)
            {
                return;
            }


            // The last answer is reset and the sound effect played only in the in-game scene.
            IMonoSingleton<PuzzleManager>.instance.ResetLastAnswer();
            mDock.PlayTouchSE();
        }

        // オーバーレイ設定の変更
        public void LockOverlayFilter(bool locked)
        {
            // Only the depop end and ResumeWindow check this lock; SetPopUp and SetDepop still
            // turn the overlay on, and the end of a pop still turns it off.
            mIsOverlayFilterLocked = locked;
        }

        public GameObject GetOverlayFilter()
        {
            return mOverlayFilter;
        }

        // ステータスがインアクティブ以外で返す
        public bool isActiveWindow()
        {
            // True during POP, ACTIVE and DEPOP, so it reports whether a window is open or
            // animating.
            return (mStatus != STATUS.INACTIVE);
        }
    }
}
