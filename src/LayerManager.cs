using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

namespace cynotor {
    // Layerの管理
    public class LayerManager :MonoBehaviour {

        // MonoBehaviourを継承したクラスのインスタンスを持つことでSingletonを実現
        private static LayerManager instance = null;
        public static LayerManager I{
            get{
                if(instance == null){
                    // Found lazily on first access; if no LayerManager is in the scene, an error
                    // is logged and null is returned.
                    instance = (LayerManager)FindObjectOfType(typeof(LayerManager));
                    if(instance == null){Debug.LogError("LayerManager.cs I : LayerManager doesn't exist in Scene:" + Application.loadedLevelName + ".");}
                }
                return instance;
            }
        }
        
        private const int DefaultLayerLength = 8;// ビルドイン・レイヤーの数（変更不可） 0～7

        /// <summary>
        /// Built in Awake, so the lookup methods need Awake to have run.
        /// </summary>
        [HideInInspector]public Dictionary<string, int> Layer;// StringとLayerIndexのペア
        [HideInInspector]public int LayerLength = DefaultLayerLength;// Layerの数
        [HideInInspector]public string[] LayerNames = new string[]{"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", ""};// ビルドイン・レイヤーの名前（変更不可） 0～7
        [Serializable] public class LayerCollision{
            /// <summary>
            /// One row per layer in LayerNames; in row i, entry k holds the flag for layer
            /// LayerNames.Length - k - 1, as read in setLayerCollision.
            /// </summary>
            public bool[] targetLayer;
        }
        [HideInInspector]public LayerCollision[] layerCollision;
        [HideInInspector]public LayerCollision[] layerCollision2D;
        [SerializeField]private bool isUsePhysics = true;
        [SerializeField]private bool isUsePhysics2D = true;


        #region InspectorのGUI用

        [HideInInspector]public bool LayerNameFoldOut = false;//レイヤー名のfoldout
        [HideInInspector]public int SelectIndex;// SelectedLayer : 選択中のレイヤーのindex。
        [HideInInspector]public bool LayerCollisionFoldOut = false;
        [HideInInspector]public bool LayerCollisionFoldOut2D = false;
        [HideInInspector]public bool IsCollisionInitialized = false;

        #endregion

        // 初期化処理
        #region 
        // 徹底的なシングルトンパターン
        void Awake(){
            if(this != I){// LayerManager.Iを通してインスタンス（唯一のインスタンス）にアクセスする。
                Debug.Log("LayerManager.cs Awake() : LayerManager is already instantiated.");
                Destroy(this.gameObject);
                return;
            }
            DontDestroyOnLoad(this.gameObject);
            setLayerDictionary();
            setLayerCollision();
        }

        // Layerの辞書を作成 Stringをkeyに、Layer indexをValueに
        private void setLayerDictionary(){
            Layer = new Dictionary<string, int>();
            try{
                for(int i = 0; i < LayerNames.Length; i++){
                    // Index 31 is the last of the 32 layers Unity supports; a longer name array
                    // throws here, the handler logs it, and names added so far stay in the table.
                    if(i > 31){throw new System.IndexOutOfRangeException();}// 0～31以上のレイヤー名は登録できない
                    if(LayerNames[i] == string.Empty || Layer.ContainsKey(LayerNames[i])){continue;}// レイヤー名が空欄であれば、スキップ
                    // A duplicate name is skipped, so it keeps the index of its first entry.
                    Layer.Add(LayerNames[i], i);
                }
            }
            catch (System.ArgumentException e) {
                // A null name makes the dictionary throw ArgumentNullException, which this handler
                // catches as an ArgumentException, so registration stops at that entry.
                Debug.LogError(e.Message);
            }
            catch (System.IndexOutOfRangeException e) {
                Debug.LogError(e.Message);
            }
        }

        // Layer Collisionの登録
        private void setLayerCollision(){
            for(int i = 0; i < LayerNames.Length; i++){// Collisionの表から読み込み
                if(LayerNames[i] == string.Empty){continue;}// 注目Layerの名前が空欄であれば、スキップ
                // j starts at i, so each unordered pair is set once, including each layer with
                // itself.
                for(int j = i; j < LayerNames.Length; j++){
                    if(LayerNames[j] == string.Empty){continue;}// 注目Layerの名前が空欄であれば、スキップ
                    if(isUsePhysics){
                        // The flag for pair (i, j) is read from row i at the mirrored column; with
                        // 8 names, pair (0, 0) reads targetLayer[7] and pair (0, 7) reads
                        // targetLayer[0]. A true value makes the two layers ignore each other.
                        Physics.IgnoreLayerCollision(
                            getLayerIndex(LayerNames[i]), getLayerIndex(LayerNames[j]),
                            layerCollision[i].targetLayer[LayerNames.Length - j - 1]// 見やすさのためにコリジョンマトリクスは左下ほどの値を除いて、左右反転する形になる
                        );
                    }
                    if(isUsePhysics2D){
                        Physics2D.IgnoreLayerCollision(
                            getLayerIndex(LayerNames[i]), getLayerIndex(LayerNames[j]),
                            layerCollision2D[i].targetLayer[LayerNames.Length - j - 1]// 見やすさのためにコリジョンマトリクスは左下ほどの値を除いて、左右反転する形になる
                        );
                    }
                }
            }
        }
        #endregion

        #region その他メソッド

        // Layer名からLayerIndexを返す。
        public int getLayerIndex(string layerName){
            if(Layer.ContainsKey(layerName)){
                return Layer[layerName];
            }
            else{
                Debug.LogError("LayerManager.cs getLayerIndex() : Not found " + layerName + " in layers.");
                // -1 marks an unknown name; callers receive it rather than an exception.
                return -1;
            }
        }

        // Layer Indexの値からLayer名を返す。
        public string getLayerName(int index){
            if(Layer.ContainsValue(index)){
                // Reverse lookup by scanning the values; because duplicate names are skipped, each
                // index maps to at most one name.
                return Layer.FirstOrDefault(x => x.Value == index).Key;
            }
            else{
                Debug.LogError("LayerManager.cs getLayerName() : Layer dictionary does not contain value " + index + ".");
                return null;
            }
        }

        // layerName から　LayerMask.LayerToName()の値を取得
        public string getLayerMaskName(string layerName){
            return getLayerMaskName(getLayerIndex(layerName));
        }
        // index から　LayerMask.LayerToName()の値を取得
        public string getLayerMaskName(int index){
            string layerName = LayerMask.LayerToName(index);
            // NullReferenceExceptionが発生する値
            if(layerName == string.Empty){
                return null;
            }
            return layerName;
        }

        #endregion

        #region ゲッター
        public bool getIsUsePhysics(){return isUsePhysics;}
        public bool getIsUsePhysics2D(){return isUsePhysics2D;}
        #endregion
    }
}
