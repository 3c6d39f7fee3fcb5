/*
 * Provides an on-screen tool for building puzzle layouts with EditPuzzleManager.instance. It
 * creates a fresh circle with a chosen point count, saves the current layout into a
 * PuzzlePlacementData prefab under rootPath/SizeN/, reloads a layout from editPuzzlePrefab, and
 * tests whether random swaps reach a stored layout. OnGUI draws the buttons, sliders and toggles
 * each frame and calls the private actions directly. Saves build a GameObject filled through
 * GetPlacementData and write it as a prefab from a coroutine after a short wait, using the
 * UnityEditor API. Start and end layouts share a file number: a start save picks the next number,
 * and an end save reuses it.
 */
using UnityEngine;
using System.Collections;
using System.IO;

namespace cynotor
{
    public class PuzzlePlacementEditor : MonoBehaviour
    {
        private enum eCreateState
        {
            START = 0,
            END,
            PLACE,

            ENUM_MAX,
        }

        #region パブリック
        [Header ( "読み込みたいデータ" )]
        public GameObject                   editPuzzlePrefab;

        public PuzzlePlacementData          clearPuzzleData;

        #endregion

        #region プライベート

        /// <summary>
        /// Number shared by a start layout and its end layout; set by a start save or parsed from
        /// the reloaded prefab's name.
        /// </summary>
        private         int                mFileNum = 0; //ファイル番号管理
        private Rect                        newBtn;
        private Rect                        saveBtn;
        private Rect                        loadBtn;
        private Rect                        checkBtn;
        private Rect                        checkFixBtn;
        private Rect                        newPuzzle;
        private Rect                        countPuzzle;
        private Rect                        countPuzzleText;
        private Rect                        startToggle;
        private Rect                        endToggle;
        private Rect                        placeToggle;

        private bool                        editable    = false;        //編集可能か

        private bool                        mIsEnd      = false;
        private bool                        mIsPlace    = false;
        public bool                         IsDebug = false;

        private string                      prefabName;

        /// <summary>
        /// Point count used for save paths and names; it is copied from the slider only when New
        /// Create Puzzle is pressed.
        /// </summary>
        private int                         mPointCount = 6;            //現在の問題の頂点数
        private int                         mTmpPointCount = 6;         //頂点構成可能数
        private int                         mCheckDragCount = 1;
        /// <summary>
        /// Chooses whether a save names a start layout (suffix S, new file number) or an end layout
        /// (suffix E, current file number).
        /// </summary>
        private bool                        mIsStart = true;

        /// <summary>
        /// Relative to the project folder; saves go into a SizeN subfolder per point count.
        /// </summary>
        private string                      rootPath = "Assets/cynotor/Prefabs/PuzzlePlacement/";

        private string                      mCapturePath = "PuzzleCapture/";

        /// <summary>
        /// Number of shuffle trials each check runs before reporting NOTHING!!.
        /// </summary>
        public int                          CheckNum = 1000;  //チェックの試行回数
#endregion
#region 初期化
        void Start()
        {
            newBtn = new Rect ( 10,  20, 80, 20 );
            saveBtn = new Rect ( 170, 20, 100, 20 );
            loadBtn = new Rect ( 320, 20, 100, 20 );
            checkBtn = new Rect ( 280, 40, 60, 20 );
            checkFixBtn = new Rect ( 280, 70, 100, 20 );
            newPuzzle = new Rect ( 10, 80, 200, 40 );
            countPuzzle = new Rect ( 10, 150, 200, 20 );
            countPuzzleText   = new Rect ( 10, 130, 100, 20 );

            startToggle = new Rect ( 10, 200, 100, 20 );
            endToggle   = new Rect ( 10, 220, 100, 20 );
            placeToggle = new Rect ( 10, 240, 100, 20 );

            
        }
#endregion
        void OnGUI ()
        {
            //新規セーブボタンの実装
            if ( GUI.Button ( newBtn, "Save New" ) )
            {
                if ( mIsStart )
                {
                    DebugLogManager.I.ClearMessage ();
                }
                SaveNewPuzzle ();
                editable = true;
            }

            if ( GUI.Button ( saveBtn, "Save Current" ) )
            {
                if ( mIsStart )
                {
                    DebugLogManager.I.ClearMessage ();
                }
                SaveData ();
                editable = true;
            }

            //リロードボタンの実装
            if ( GUI.Button ( loadBtn, "Reload" ) )
            {
                ReloadPuzzle ();
                editable = true;
            }

            //新規作成ボタンの実装
            if ( GUI.Button ( newPuzzle , "New Create Puzzle" ) )
            {
                CreatePuzzle ();
            }

            //チェック
            if ( GUI.Button ( checkBtn, "check" ) )
            {
                CheckData ();
            }

            //固定配置からのチェック
            if ( GUI.Button ( checkFixBtn, "checkFix" ) )
            {
                CheckDataFix ();
            }

            // The float slider value is truncated to an int, so the point count ranges over 4 to
            // 12 and the check swap count over 1 to 10.
            mTmpPointCount = (int)GUI.HorizontalSlider ( countPuzzle, mTmpPointCount, 4, 12 );
            GUI.Label ( countPuzzleText, "point:" + mTmpPointCount );

            GUI.Label ( new Rect ( 10, 160, 200, 20 ), "check:" + mCheckDragCount );
            mCheckDragCount = (int)GUI.HorizontalSlider ( new Rect ( 10, 180, 200, 20 ), mCheckDragCount, 1, 10 );

            mIsStart = GUI.Toggle( startToggle, mIsStart, "Start" );
            mIsEnd   = GUI.Toggle( endToggle, mIsEnd, "End" );
            mIsPlace = GUI.Toggle( placeToggle, mIsPlace, "Place" );

            if ( !editable ) return;

        }

        private void CheckData()
        {
            // The target is the layout stored in editPuzzlePrefab; each trial rebuilds the solved
            // circle and applies mCheckDragCount random swaps, stopping at the first trial that
            // lands on the target.
            EditPuzzleManager.instance.SetClear ( editPuzzlePrefab.GetComponent<PuzzlePlacementData> () );
            for ( int i = 0; i < CheckNum; i++ )
            {
                if ( EditPuzzleManager.instance.Shuffle ( mCheckDragCount ) )
                {
                    DebugLogManager.I.AddLog ( "CLEAR!!" );
                    return;
                }
            }

            DebugLogManager.I.AddLog ( "NOTHING!!" );
        }

        private void CheckDataFix ()
        {

            // Same search as CheckData, but every trial starts from clearPuzzleData instead of the
            // solved circle.
            EditPuzzleManager.instance.SetClear ( editPuzzlePrefab.GetComponent<PuzzlePlacementData> () );
            for ( int i = 0; i < CheckNum; i++ )
            {
                // The fixed start layout is reapplied before every trial, because Shuffle with
                // keepLayout true swaps from whatever layout is already present.
                EditPuzzleManager.instance.SetPlacementData ( clearPuzzleData );
                if ( EditPuzzleManager.instance.Shuffle ( mCheckDragCount, true ) )
                {
                    DebugLogManager.I.AddLog ( "CLEAR!!" );
                    return;
                }
            }

            DebugLogManager.I.AddLog ( "NOTHING!!" );
        }

        /**
        *  新しく配置ファイルを作成します
        */
        private void CreatePuzzle ()
        {
            DebugLogManager.I.ClearMessage ();

            // This is the only place the slider value becomes mPointCount; the swap limit is fixed
            // at 100.
            mPointCount = mTmpPointCount;
            EditPuzzleManager.instance.StartGame ( mPointCount, 100 );
        }

        /**
        *  指定したパスのパズル配置を再構築します
        */
        private void ReloadPuzzle ()
        {
            if ( editPuzzlePrefab == null )
            {
                DebugLogManager.I.AddError ( "ファイルが無い！" );
                return;
            }

            DebugLogManager.I.ClearMessage ();
            DebugLogManager.I.AddLog ( ""+ editPuzzlePrefab.name );
            DebugLogManager.I.AddLog ( "START---------------------------" );

            // The layout is applied by the coroutine after a 0.2 second wait.
            StartCoroutine ( _Reloading () );
        }

        private IEnumerator _Reloading ()
        {
            yield return new WaitForSeconds(0.2f);
            
            // The file number is parsed from fixed characters 9 to 11 of the prefab name, which
            // matches the "PuzzleNN_NNN" pattern built in SaveNewPuzzle for two-digit sizes.
            if ( mPointCount < 100 )
            {
                mFileNum = int.Parse ( editPuzzlePrefab.name.Substring(9,3));
            }

            EditPuzzleManager.instance.SetPlacementData ( editPuzzlePrefab.GetComponent<PuzzlePlacementData>() );
        }

        /**
        *  配置データの作成
        */
        private void SaveNewPuzzle()
        {
            GameObject go = new GameObject ( "NewPuzzlePlacement" );
            go.AddComponent<PuzzlePlacementData> ();
            
            string path = rootPath;
            path        = path + "Size" + mPointCount + "/";
            DirectoryInfo dirInfo = new DirectoryInfo ( path );

            // Overwritten below when a start layout is saved.
            int count   = dirInfo.GetFiles ( "*.prefab" ).Length + 1;


            string endStr = "";

            if ( mIsStart )
            {
                endStr = "S";
                DebugLogManager.I.ClearMessage ();
                // The pattern catches each start prefab together with its .meta file, hence the
                // halving; for six points with two start layouts already saved, four files match
                // and the new number is 3.
                count        = dirInfo.GetFiles ( "Puzzle" + mPointCount.ToString ( "00" ) + "_*S*" ).Length / 2 + 1;
                mFileNum = count;
                Debug.Log ( mFileNum );
            }
            else
            {
                endStr = "E";
            }

            // With six points, file number 3 and Start on, the name is Puzzle06_003S.
            go.name      = "Puzzle" + mPointCount.ToString ("00" ) + "_" + mFileNum.ToString ( "000" ) + endStr;
            PuzzlePlacementData data = go.GetComponent<PuzzlePlacementData> ();
            data = EditPuzzleManager.instance.GetPlacementData ( data );

            if ( !mIsStart )
            {
                DebugLogManager.I.AddLog ( "END---------------------------" );
            }

            IsDebug = true;

            // Counts existing prefab and .meta pairs whose names begin with this name; with one
            // earlier Puzzle06_003S present, the name becomes Puzzle06_003S_1.
            int sameNameCount = dirInfo.GetFiles ( go.name + "*").Length / 2;               //2で割る

            if ( sameNameCount > 0 )
            {
                go.name = go.name + "_" + sameNameCount;
            }

            prefabName     = go.name;

            DebugLogManager.I.AddLog ( "Create:" + prefabName );

            if ( mIsStart )
            {
                // A start save becomes the target for Save Current, Reload and both checks.
                editPuzzlePrefab        = go;
                DebugLogManager.I.AddLog ( "START---------------------------" );
            }


            // The prefab is written half a second later by _NewPrefab.
            StartCoroutine ( _NewPrefab ( go ) );

            string screenShotPath = mCapturePath;

            path = screenShotPath;
            screenShotPath = path + "Size" + mPointCount + "/" + go.name; 
            screenShotPath += ".png";
        }

        /// <summary>
        /// Builds a placement object named with the fixed marker bousei instead of a file number,
        /// fills it from the current layout, and makes a start save the current editPuzzlePrefab;
        /// no existing files are inspected for the name.
        /// </summary>
        private void BouseiSave ()
        {
            GameObject go = new GameObject ( "NewPuzzlePlacement" );
            go.AddComponent<PuzzlePlacementData> ();

            string path = rootPath;
            path += "Bousei/";

            string endStr = "";

            if ( mIsStart )
            {
                endStr = "S";
            }
            else
            {
                endStr = "E";
            }

            go.name      = "Puzzle" + mPointCount.ToString ("00" ) + "_bousei"  + endStr;
            PuzzlePlacementData data = go.GetComponent<PuzzlePlacementData> ();
            data = EditPuzzleManager.instance.GetPlacementData ( data );

            if ( !mIsStart )
            {
                DebugLogManager.I.AddLog ( "END---------------------------" );
            }

            IsDebug = true;

            prefabName     = go.name;

            DebugLogManager.I.AddLog ( "Create:" + prefabName );

            if ( mIsStart )
            {
                editPuzzlePrefab        = go;
                DebugLogManager.I.AddLog ( "START---------------------------" );
            }
        }

        private IEnumerator _NewPrefab ( GameObject go )
        {
            yield return new WaitForSeconds(0.5f);
            // The path uses mPointCount as it is when the wait ends, not when the save was
            // requested.
            UnityEditor.PrefabUtility.CreatePrefab ( rootPath + "Size" + mPointCount + "/" + go.name + ".prefab", go );
        }
        
        
        /**
        *  データの保存
        */
        private void SaveData ()
        {
            string path = rootPath;
            path        = path + "Size" + mPointCount + "/";

            // PlaceList is emptied first because GetPlacementData appends to it.
            PuzzlePlacementData data = editPuzzlePrefab.GetComponent<PuzzlePlacementData> ();
            data.PlaceList.Clear ();
            data = EditPuzzleManager.instance.GetPlacementData ( data );
            
            // After 1.5 seconds the prefab is written to rootPath/SizeN/ under editPuzzlePrefab's
            // name.
            StartCoroutine ( _SavingPrefab ( editPuzzlePrefab ) );
        }
        
        private IEnumerator _SavingPrefab ( GameObject go )
        {
            yield return new WaitForSeconds(1.5f);
            UnityEditor.PrefabUtility.CreatePrefab ( rootPath + "Size" + mPointCount + "/" + go.name + ".prefab", go );
        }
        
    }
}
