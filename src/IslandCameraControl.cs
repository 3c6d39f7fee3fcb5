/*
 * Moves the main camera between a fixed set of positions for the title, area select, area focus
 * and stage select screens, either by jumping there at once or by a timed glide. A public Move*
 * call either sets the position directly, or records the start position, the target state and the
 * area, then sets isMove. Update then advances MoveTimer each frame, reads the state's curve at
 * that time and lerps from FromPos to the target. While a glide runs, every Move* call is logged
 * and dropped.
 */
namespace cynotor
{
using UnityEngine;

public class IslandCameraControl : MonoBehaviour
    {
        public Camera CameraObject;                //制御するカメラ

        [SerializeField][Header("カメラのデフォルトの座標(タイトル画面など)")]
        private Vector3 DefaultPosition = Vector3.zero;

        [SerializeField][Header("エリアセレクト画面での全体カメラの座標")]
        private Vector3 AreaSelectPosition = Vector3.zero;

        [SerializeField][Header("エリアセレクト画面での各エリアをフォーカスしたカメラの座標")]
        private Vector3[] ForcusAreaPosition;

        [SerializeField][Header("タイトルからエリアセレクト画面に遷移する際の時間+速度")]
        private AnimationCurve AreaSelectMoveCurve;

        [SerializeField][Header("ステージセレクト画面でのカメラの座標(上から炎森・氷山・光木)")]
        private Vector3[] StageSelectPosition;

        [SerializeField][Header("エリアセレクトからステージセレクトに遷移する際の時間+速度")]
        private AnimationCurve StageSelectMoveCurve;
        /// <summary>
        /// Each state other than NONE picks the target Update lerps toward and the curve it uses.
        /// TITLE_MOVE uses AreaSelectMoveCurve, and both area states use StageSelectMoveCurve.
        /// </summary>
        enum IslandCameraState
        {
            NONE,
            TITLE_MOVE,
            AREASELECT_MOVE,
            AREAFOCUS_MOVE,
            STAGESELECT_MOVE,
        }
        private IslandCameraState State = IslandCameraState.NONE;

        /// <summary>
        /// Set by the animated Move* calls and cleared by Update when the curve reaches 1. While it
        /// is true, all four Move* methods return early.
        /// </summary>
        private bool isMove = false;                                        //動き中か？
        /// <summary>
        /// Seconds since the glide began, passed straight to the curve as its time, so the curve's
        /// time axis sets the glide's duration.
        /// </summary>
        private float MoveTimer = 0.0f;
        /// <summary>
        /// Captured once when a glide starts, so the lerp runs from a fixed point and not from the
        /// camera's moving position.
        /// </summary>
        Vector3 FromPos = Vector3.zero;
        /// <summary>
        /// Cast straight to an index into ForcusAreaPosition or StageSelectPosition. Each array
        /// therefore needs an entry at every area value that gets passed in.
        /// </summary>
        ISLAND_AREA Area = ISLAND_AREA.INVALID;                             // どのエリアへ移動しているか？

        void Start()
        {
            // Replaces whatever was assigned in the inspector. The camera that is moved is always
            // Camera.main as found at Start.
            CameraObject = Camera.main;
            if (CameraObject == null)
            {
                Debug.LogError("[IslandCameraControl] Camera not found");
            }
            State = IslandCameraState.NONE;
        }

        void Update()
        {
            if (isMove)
            {
                Vector3 pos = Vector3.zero;
                float t = 0;

                // Example: the curve is 0.5 at 1s, FromPos is (0,0,0) and the target is (0,10,0).
                // After 1s the camera sits at (0,5,0).
                MoveTimer += Time.deltaTime;
                switch (State)
                {
                    case IslandCameraState.TITLE_MOVE:
                        t = AreaSelectMoveCurve.Evaluate(MoveTimer);
                        pos = Vector3.Lerp(FromPos, DefaultPosition, t);
                        break;

                    case IslandCameraState.AREASELECT_MOVE:
                        t = AreaSelectMoveCurve.Evaluate(MoveTimer);
                        pos = Vector3.Lerp(FromPos, AreaSelectPosition, t);
                        break;

                    case IslandCameraState.AREAFOCUS_MOVE:
                        t = StageSelectMoveCurve.Evaluate(MoveTimer);
                        pos = Vector3.Lerp(FromPos, ForcusAreaPosition[(int)Area], t);
                        break;

                    case IslandCameraState.STAGESELECT_MOVE:
                        t = StageSelectMoveCurve.Evaluate(MoveTimer);
                        pos = Vector3.Lerp(FromPos, StageSelectPosition[(int)Area], t);
                        break;
                    // Not reached while isMove is true, because every path that sets isMove also
                    // sets a real state.
                    default:
                        break;
                }

                CameraObject.transform.position = pos;

                // The glide ends only once the curve returns 1 or more. Until then isMove stays
                // true and every Move* call is ignored.
                if (t >= 1.0f)
                {
                    State = IslandCameraState.NONE;
                    isMove = false;
                    MoveTimer = 0.0f;
                }
            }
        }

        /// <summary>
        /// エリアセレクト画面へ
        /// </summary>
        /// <param name="_isAnimation"></param>
        public void MoveAreaSelect(bool _isAnimation)
        {
            // A call made mid-glide is dropped, not queued, so callers can check IsMove first.
            if (isMove)
            {
                Debug.Log("[IslandCameraContorol] 現在遷移アニメーション中なので無視しまーす");
                return;
            }

            if (_isAnimation)
            {
                isMove = true;
                State = IslandCameraState.AREASELECT_MOVE;
                MoveTimer = 0.0f;
                // The start point is the camera's current position, so a glide can begin from
                // wherever an instant jump last left it.
                FromPos = CameraObject.transform.position;
            }
            else
            {
                // An instant jump changes only the position and leaves State and Area as they
                // were.
                CameraObject.transform.position = AreaSelectPosition;
            }
        }

        /// <summary>
        /// 指定したエリアにフォーカス
        /// </summary>
        /// <param name="_isAnimation"></param>
        /// <param name="_inArea">フォーカスするエリア</param>
        public void MoveForcusAreaSelect(bool _isAnimation, ISLAND_AREA _inArea)
        {
            if (isMove)
            {
                Debug.Log("[IslandCameraContorol] 現在遷移アニメーション中なので無視しまーす");
                return;
            }

            if (_isAnimation)
            {
                isMove = true;
                State = IslandCameraState.AREAFOCUS_MOVE;
                MoveTimer = 0.0f;
                Area = _inArea;
                FromPos = CameraObject.transform.position;
            }
            else
            {
                // Unlike the animated branch, this does not store the area in Area.
                CameraObject.transform.position = ForcusAreaPosition[(int)_inArea];
            }
        }

        /// <summary>
        /// 指定したエリアでのステージセレクト画面
        /// </summary>
        /// <param name="_isAnimation"></param>
        /// <param name="_inArea">セレクトするエリア</param>
        public void MoveStageSelect(bool _isAnimation, ISLAND_AREA _inArea)
        {
            if (isMove)
            {
                Debug.Log("[IslandCameraContorol] 現在遷移アニメーション中なので無視しまーす");
                return;
            }

            if (_isAnimation)
            {
                isMove = true;
                State = IslandCameraState.STAGESELECT_MOVE;
                MoveTimer = 0.0f;
                Area = _inArea;
                FromPos = CameraObject.transform.position;
            }
            else
            {
                CameraObject.transform.position = StageSelectPosition[(int)_inArea];
            }
        }

        public void MoveTitle(bool _isAnimation)
        {
            if (isMove)
            {
                Debug.Log("[IslandCameraContorol] 現在遷移アニメーション中なので無視しまーす");
                return;
            }

            if (_isAnimation)
            {
                isMove = true;
                State = IslandCameraState.TITLE_MOVE;
                MoveTimer = 0.0f;
                // The title target is not indexed by area, so Area is set to INVALID here.
                Area = ISLAND_AREA.INVALID;
                FromPos = CameraObject.transform.position;
            }
            else
            {
                CameraObject.transform.position = DefaultPosition;
            }
        }

        /// <summary>
        /// Read-only view of isMove, so other code can wait until a glide has finished.
        /// </summary>
        public bool IsMove { get{ return isMove; } }
    }
}
