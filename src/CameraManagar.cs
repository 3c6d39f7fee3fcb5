/*
 * Keeps one persistent camera, pushes it along z by the ratio of a reference aspect to the real
 * screen aspect, and later moves it to either an in-game position or a stored default. Awake does
 * the scaling once; the InitializePosition overload without arguments picks its target from
 * GameManager's current scene.
 */
namespace cynotor
{
    using UnityEngine;

    public class CameraManagar : IMonoSingleton<CameraManagar>
    {
        [HideInInspector]
        public Vector2 ScreenResolution;
        [HideInInspector]
        public float ScreenRate;
        [Header("デフォルト解像度")]
        public Vector2 DefaultResolution = new Vector2(640, 960);
        [UnityEngine.SerializeField, Header("デフォルトサイズ")]
        private float mDefaultSize = 51.3f;
        [UnityEngine.SerializeField, Header("InGameでのカメラ座標")]
        private Vector3 mInGamePosition = Vector3.back * 10f;
        private Vector3 mPosition = Vector3.zero;


        void Awake()
        {
            // A second copy destroys its own GameObject, so only the instance IMonoSingleton holds
            // survives scene loads.
            if (this != IMonoSingleton<CameraManagar>.instance)
            {
                Debug.Log("CameraManagar.cs Awake() : CameraManagar is already instantiated.");
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(this);

            GetComponent<Camera>().fieldOfView = mDefaultSize;

            ScreenResolution.x = Screen.width;
            ScreenResolution.y = Screen.height;
            float screenRate = ScreenResolution.x / ScreenResolution.y;
            float defaultRate = DefaultResolution.x / DefaultResolution.y;
            // Reference aspect over screen aspect: 640x960 (0.667) on a 1080x1920 screen (0.5625)
            // gives about 1.185, so a taller screen moves the camera farther back.
            ScreenRate = defaultRate / screenRate;
            Vector3 orig = transform.position;
            Vector3 newVec = new Vector3(orig.x, orig.y, orig.z * ScreenRate);
            transform.position = newVec;
            mPosition = newVec;
            // The in-game position gets the same factor, on all three components.
            mInGamePosition *= ScreenRate;

        }

        void Update()
        {

        }

        public void SetDefaultPosition(Vector3 position)
        {
            mPosition = position;
        }
        public void SetDefaultPosition()
        {
            SetDefaultPosition(transform.position);
        }
        public void InitializePosition(Vector3 position)
        {
            transform.position = position;
        }
        public void InitializePosition()
        {
            // Does nothing until a GameManager instance exists.
            if (IMonoSingleton<GameManager>.instance == null) return;

            if (GameManager.NowScene == GameManager.SCENE.INGAME)
            {
                InitializePosition(mInGamePosition);
            }
            else {
                InitializePosition(mPosition);
            }
        }
    }
}
