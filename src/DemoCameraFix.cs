/*
 * Sets the camera's field of view at startup. It also scales the stored in-game camera position by
 * the ratio of the default aspect to the screen aspect.
 */
using UnityEngine;

namespace cynotor
{
	public class DemoCameraFix : MonoBehaviour
	{
		//デフォルトサイズ
		[Header("デフォルト解像度")]
		public Vector2 DefaultResolution = new Vector2(640,960);

		//デフォルトのサイズ
		[Header("デフォルトサイズ")]
		[SerializeField]private float mDefaultSize = 51.3f;


		[HideInInspector]
		public Vector2 ScreenResolution;
		[HideInInspector]
		public float ScreenRate;

		//ゲーム中のカメラの座標
		[Header("InGameでのカメラ座標")]
		[SerializeField]private Vector3 mInGamePosition = Vector3.back*10;

		void Awake()
		{
			//カメラ情報
			GetComponent<Camera>().fieldOfView = mDefaultSize;

			//画面解像度を取得
			ScreenResolution.x = Screen.width;
			ScreenResolution.y = Screen.height;

			//画面解像度からするとデフォルトサイズは何倍か
			float screenAspect = ScreenResolution.x / ScreenResolution.y;
			float defaultAspect = DefaultResolution.x / DefaultResolution.y;
			// Example: the default 640x960 gives an aspect of 0.667 and a 1080x1920 screen gives
			// 0.5625. ScreenRate is then about 1.185, and (0,0,-10) becomes about (0,0,-11.85).
			ScreenRate =  defaultAspect/screenAspect;

			//ゲーム中のカメラ座標を修正
			mInGamePosition *= ScreenRate;
		}

		
		// Update is called once per frame
		void Update () {
		
		}
	}
}
