/*
 * Plays the opening demo. Over ScrollTime seconds a UI panel scrolls up and the main camera moves
 * from z -30 to z -20, both eased by ScrollCurve. Along the way, the magic circle object switches
 * on at 60% of mChangeRate, and the island animators get their Change flag at mChangeRate. When
 * time runs out, or when GoTitle is called, it asks GameManager for the title scene.
 */
using UnityEngine;

namespace cynotor
{
	public class DemoManager : MonoBehaviour 
	{
		//どれだけの時間をかけてスクロールさせるか
		[Header("スクロール時間")]
		public float ScrollTime;
		//カーブを使用してスクロール移動
		[Header("スクロールアニメーションカーブ")]
		public AnimationCurve ScrollCurve;

		//切り替わる時間割合
		[Header("切り替わる時間割合")]
		[SerializeField] private float mChangeRate = 0.5f;

		//キャンバスの大きさ取得用
		[Header("ベースのキャンバス")]
	    [SerializeField] private RectTransform CanvasBase;

		//スクロールするトランスフォーム
		[Header("スクロール")]
		public RectTransform ScrollTransform;

		//島のアニメーションを保持しておく
		[Header("島アニメーション")]
	    [SerializeField] private Animator[] IslandAnim;

		//魔法陣のアニメーション
		[Header("魔法陣アニメーション")]
	    [SerializeField] private GameObject MagicAnim;

		//スクロール時間
		private float mScrollCurrentTime;
		//シーンチェンジ中かどうか
		private bool mIsSceneChange = false;
		//魔法陣の出現時間を保持
		private float mMagicRate;
		//魔法陣のアニメーションがスタートしているか
		private bool mIsMagic = false;
		private bool mIsChange = false;

		//スクロールの最初の座標
		private Vector3 mStartPos = new Vector3(0, -1, 0);//キャンバスサイズの半分 - scrollsizeの半分となるように調整
		//スクロールの最後の座標
		private Vector3 mGoalPos = new Vector3(0, 1, 0);//キャンバスサイズの半分 - scrollsizeの半分となるように調整

		//カメラの始まり座標
		private Vector3 mCameraStartPos = new Vector3(0, 0, -30);
		//カメラの終わり座標
		private Vector3 mCameraGoalPos = new Vector3(0, 0, -20);

		// Use this for initialization
	    void Start()
	    {
			//スクロール時間格納
			mScrollCurrentTime = ScrollTime;
			// Start and goal are unit y vectors scaled by the canvas height, so a 960-high canvas
			// moves the panel from y -960 to y 960.
			mStartPos *= CanvasBase.sizeDelta.y;
			mGoalPos  *= CanvasBase.sizeDelta.y;

			// With the default mChangeRate of 0.5, the magic circle appears once progress passes
			// 0.3.
			mMagicRate = mChangeRate*0.6f;
		}
		
		// Update is called once per frame
		void Update () 
		{
			//スクロールパターン
			if( mScrollCurrentTime > 0 )
			{
				//時間を減らしていく
				if( mScrollCurrentTime > 0 )
				{
					mScrollCurrentTime -= Time.deltaTime;
					
					if( mScrollCurrentTime < 0 )
					{
						// Clamping to 0 makes the last frame evaluate progress at exactly 1, so it
						// lands on the goal positions. The next frame takes the else branch. If
						// ScrollTime is 0 or less, this branch never runs.
						mScrollCurrentTime = 0;
					}
					
					
					// progress runs from 0 to 1 as time passes. For example, ScrollTime 4 with 1 s
					// left gives 1 - 0.25 = 0.75.
					float progress = mScrollCurrentTime/ScrollTime;
					progress = 1 - progress;

					//ここから魔法陣の出現時間
					if( progress > mMagicRate && mIsMagic == false)
					{
						// The mIsMagic and mIsChange flags make each threshold fire on a single
						// frame only.
						MagicAnim.SetActive( true );
						mIsMagic = true;
					}

					//ここから島の回転時間
					if( progress > mChangeRate && mIsChange == false){
						ChangeAnimation();
						mIsChange = true;
					}

					//経過した割合をカーブと掛け合わせ位置を計算
					Vector3 pos = Vector3.zero;
					// Only y is set from the eased fraction, so the panel's local x and z are
					// forced to 0 every frame.
					pos.y  = mStartPos.y + (mGoalPos.y - mStartPos.y)*ScrollCurve.Evaluate(progress);
					ScrollTransform.localPosition = pos;


					pos = Vector3.zero;
					pos.z = mCameraStartPos.z + (mCameraGoalPos.z - mCameraStartPos.z)*ScrollCurve.Evaluate(progress);
					// The main camera is placed in world space, with x and y forced to 0.
					Camera.main.transform.position = pos;
				}
			}
			else
			{
				//アニメーションが終了したタイミングで次のシーンへ
				GoTitle(false);
			}
		}

		private void ChangeAnimation()
		{
			for( int i = 0; i < IslandAnim.Length; i++ )
			{
				IslandAnim[i].SetBool( "Change", true );
			}
		}

		//タイトルへ直接
		public void GoTitle()
		{
			// The parameterless overload plays the touch sound; Update uses the silent overload.
			GoTitle(true);
		}

		/// <summary>
		/// mIsSceneChange is set only when SetScene accepts the request. A refused request from
		/// Update is therefore retried every frame.
		/// </summary>
		public void GoTitle(bool isSound)
		{
			//二重処理を防ぐ
			if(mIsSceneChange)
				return;
			
			//シーン遷移
			if(GameManager.instance.SetScene(GameManager.SCENE.TITLE, false))
			{
				//音再生
				if(isSound)
					PlaySE();
				//シーンチェンジ中に切り替え
				mIsSceneChange = true;
			}
		}

		//効果音再生
		public void PlaySE()
		{
			//フェードのタイミングで再生する(もうすでに決定押しているときはならない)
			if(mIsSceneChange) return;

			//決定音再生
			Sound.Play(SEList.UITouch);
		}

	}
}
