/*
 * Builds and shows a target figure. Awake creates MAX_POINT point objects parked at mDeadPos and
 * one line object. CreateAnswer places the first N points on a circle at the slots listed in a
 * PuzzlePlacementData and threads a closed line through them, and the animation methods make the
 * points appear or vanish. AllDeleteAnimation starts a line fade, which LineUpdate runs down over
 * mLineClearTime before ending with AllSleep; AllSleep parks every point and the line again.
 */
using UnityEngine;

namespace cynotor
{
	public class StartAnswerGenerator : MonoBehaviour 
	{
		//---------------------------------------
		// 定数宣言
		//---------------------------------------
		// とりうる点の最小数
		private const int MIN_POINT = 4;
		// とりうる点の最大数
		private const int MAX_POINT = 15;

		//---------------------------------------
		// メンバ変数
		//---------------------------------------
		[Header("魔法陣の配置場所")]
		public Vector3 CenterPos = Vector3.zero;
		[Header("魔法陣の半径")]
		public float Radius = 1.0f;
		[Header("魔法陣の点の大きさ")]
		public float MagicCirclePointRate = 1.0f;
		[Header("魔法陣の点")]
		public GameObject MagicCirclePointPrefab;
		[Header("魔法陣の線")]
		public GameObject LinePrefab;

		//---------------------------------------
		// 内部メンバ変数
		//---------------------------------------
		private AnswerPoint[] mPointArray;
		private MeshStraightLineRender mLine;	// crazylinerenderer用
		private LineMaterialControl mLineControl;
		private int mCurrentPoint;
		private bool mIsLineClear;
		private float mLineClearCurrentTime;
		/// <summary>
		/// Parking position for points and line vertices that are not in use.
		/// </summary>
		private Vector3 mDeadPos = new Vector3( 0.0f, 20.0f, 0.0f );		// 仕舞い
		private float mLineClearTime = 0.3f;

		void Awake() 
		{
			// 点生成
			mPointArray = new AnswerPoint[MAX_POINT];	
			for( int i = 0; i < MAX_POINT; i++ )
			{
				GameObject obj = ( GameObject )Instantiate( MagicCirclePointPrefab );
				obj.transform.parent = transform;
				obj.transform.position = mDeadPos;				
				mPointArray[i] = obj.GetComponent<AnswerPoint>();
				mPointArray[i].ID = i;
				mPointArray[i].PosID = i;
				mPointArray[i].transform.localScale *= MagicCirclePointRate;
			}

			// 線生成
			GameObject obj_line = ( GameObject )Instantiate( LinePrefab );
			obj_line.transform.parent = transform;
			Vector3 pos = Vector3.zero;
			pos.z = 0.0f;
			obj_line.transform.localPosition = pos;
			mLine = obj_line.GetComponent<MeshStraightLineRender>();
			mLineControl = obj_line.GetComponent<LineMaterialControl>();
		}

		void Update ()
		{
			LineUpdate();
		}

		void LineUpdate()
		{
			// 線消し
			if( mIsLineClear )
			{
				if ( mLineClearCurrentTime > 0.0f )
				{
					mLineClearCurrentTime -= Time.deltaTime;
					// t falls from 1 to 0 over mLineClearTime. 0.15 s into the 0.3 s fade, the
					// line alpha is 0.5. Once the time runs out, the next frame calls AllSleep.
					float t = mLineClearCurrentTime / mLineClearTime;	// 線CG用
					if ( t < 0.0f ) t = 0.0f;
					mLineControl.SetAlpha( t );
				}
				else
				{
					AllSleep();
				}
			}
		}

		// 点の数から正解図形を決める
		public void CreateAnswer( PuzzlePlacementData place )
		{
			int MakePoint = place.PlaceList.Count;

			// 範囲外指定でエラー
			if( MakePoint < MIN_POINT || MakePoint > MAX_POINT )
			{
				Debug.LogError( "生成：頂点数が間違っています" );
				return;
			}
						
			mCurrentPoint = MakePoint;
			for( int i = 0; i < mCurrentPoint; i++ )
			{
				mPointArray[i].PosID = place.PlaceList[i];
				
				// この外周点の座標を求める
				Vector3 CirclePos = Vector3.zero; 
				float PI = Mathf.PI; 
				float BaseRotate = PI / 2.0f;
				// Slot k of N sits at angle 90° + 360°·k/N, so slot 0 is straight up and slots run
				// counterclockwise. With N = 4, slot 1 is at 180°, which puts it at x =
				// CenterPos.x - Radius.
				CirclePos.x = CenterPos.x + Radius * Mathf.Cos(BaseRotate + 2.0f * PI / mCurrentPoint * mPointArray[i].PosID);
				CirclePos.y = CenterPos.y + Radius * Mathf.Sin(BaseRotate + 2.0f * PI / mCurrentPoint * mPointArray[i].PosID);
				mPointArray[i].transform.localPosition = CirclePos;
			}

			// crazylinerendererによる描画
			mLine.SetVertexCount( mCurrentPoint+1 );
			// One extra vertex repeats point 0 so the line closes. With 5 points, the vertices are
			// points 0, 1, 2, 3, 4, 0.
			for( int i = 0; i < mCurrentPoint+1; i++ )
			{
				if( i >= mCurrentPoint )
				{
					mLine.SetPosition( i, mPointArray[0].transform.localPosition );
				}
				else
				{
					mLine.SetPosition( i, mPointArray[i].transform.localPosition );
				}
			}
			mLine.RefreshAll();
		}

		// 線のアニメーションスタート
		public void StartLineAnimation()
		{
			mLineControl.SetAlpha( 1.0f );
			mLineControl.StartAnimation();
		}

		// 全部仕舞う
		public void AllSleep()
		{
			for( int i = 0; i < MAX_POINT; i++ )
			{
				mPointArray[i].Sleep();
			}
			// Only the mCurrentPoint+1 vertices of the current figure are moved to mDeadPos.
			for( int it = 0; it < mCurrentPoint+1; it++ )
			{
				mLine.SetPosition( it, mDeadPos, true );
			}
			mIsLineClear = false;
		}

		// 点のアニメーションスタート
		public void AllPointAppearAnimation()
		{
			for( int i = 0; i < mCurrentPoint; i++ )
			{
				mPointArray[i].AppearAnimation();
			}
		}

		// 点の消えるアニメーションと線CG
		public void AllDeleteAnimation()
		{
			for( int i = 0; i < mCurrentPoint; i++ )
			{
				mPointArray[i].DeleteAnimation();
			}
			mIsLineClear = true;
			mLineClearCurrentTime = mLineClearTime;
			mLineControl.SetAlpha( 1.0f );
		}

		public void SetSortingLayer(string name)
		{
			for (int i = 0; i < MAX_POINT; ++i)
			{
				(mPointArray[i].transform.FindChild("Point").GetComponent<SpriteRenderer>()).sortingLayerName = name;
			}
		}
	}
}
