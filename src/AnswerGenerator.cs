/*
 * Places a ring of pooled points and a closed line through them for one puzzle answer, and fades
 * the line out afterwards. Awake creates fifteen point objects and one line object. CreateAnswer
 * or CreateAnswerEndless then puts the first mCurrentPoint points on a circle and threads the line
 * through them in array order. AllDeleteAnimation starts a half-second fade that LineUpdate runs
 * each frame and ends with AllSleep, which parks every point off-screen.
 */
using UnityEngine;


namespace cynotor
{
public class AnswerGenerator : MonoBehaviour {

	// 最小点の数
	private const int MIN_POINT = 4;
	// 最大点の数
	private const int MAX_POINT = 15;

	[Header("魔法陣の配置場所")]
	public Vector3 CenterPos = Vector3.zero;
	[Header("魔法陣の半径")]
	public float Radius = 1.0f;

	[Header("魔法陣の点の大きさ")]
	public float MagicCirclePointRate = 1.0f;

	// 魔方陣の点のプレハブ（プロパティに透明度と、光るアニメーションを用意しておく）
	[Header("魔法陣の点")]
	public GameObject MagicCirclePointPrefab;

	// 魔方陣の線のプレハブ（プロパティにMeshStraightLineをもたせておく）
	[Header("魔法陣の線")]
	public GameObject LinePrefab;

	/// <summary>
	/// Pool of MAX_POINT points; after a create call only indices below mCurrentPoint are in use.
	/// </summary>
	AnswerPoint[] mPointArray;
	MeshStraightLineRender mLine;
	LineMaterialControl mLineControl;

	// 魔法陣の点の数
	int mCurrentPoint;

	//画面外の座標
	Vector3 mDeadPos = new Vector3(0.0f,20.0f,0.0f);

	//線のアニメーションが終わったか
	bool mIsLineClear = false;
	/// <summary>
	/// Counts down from mLineClearTime to zero while the fade runs.
	/// </summary>
	float mLineClearCurrentTime;//クリアまで
	float mLineClearTime = 0.5f;
	
	void Awake ()
	{
		//魔方陣の配列を作っておく
		mPointArray = new AnswerPoint[MAX_POINT];

		// Scales this parent, so the pooled points and the line parented below it are scaled too.
		transform.localScale = transform.localScale * MagicCirclePointRate;

		//魔方陣の点の配列を作る
		for (int i = 0; i < MAX_POINT; ++i)
		{
			GameObject pointObj = Instantiate(MagicCirclePointPrefab);
			pointObj.transform.parent = transform;
			pointObj.transform.position = mDeadPos;

			mPointArray[i] = pointObj.GetComponent< AnswerPoint >();
			mPointArray[i].ID = i;
			mPointArray[i].PosID = i;

		}

		//魔方陣のラインを作る
		GameObject lineObj = Instantiate(LinePrefab);
		lineObj.transform.parent = transform;
	
		//ラインの座標を魔法陣の座標に合わせる
		Vector3 linepos = Vector3.zero;
		linepos.z = 0.0f;
		lineObj.transform.position = linepos;

		mLine = lineObj.GetComponent< MeshStraightLineRender >();
		mLineControl = lineObj.GetComponent< LineMaterialControl >();
	}
	
	void Update()
	{
		LineUpdate();
	}

	void LineUpdate()
	{
		if (mIsLineClear) 
		{
			if (mLineClearCurrentTime > 0.0f) 
			{
				mLineClearCurrentTime -= Time.deltaTime;

				// Remaining fraction of the fade. For example, 0.25 s after AllDeleteAnimation,
				// 0.25 / 0.5 gives alpha 0.5. It is clamped because the last frame can overshoot
				// below zero.
				float rate = mLineClearCurrentTime / mLineClearTime;

				if(rate < 0.0f)
				{
					rate = 0.0f;
				}

				mLineControl.SetAlpha(rate);
			}
			else
			{
				//もし生成後に消項目入れたいなら使う
				AllSleep();
			}
		}
	}

	// 解答を１パターン生成
	public void CreateAnswer(PuzzlePlacementData place)
	{
		int PointNum = place.PlaceList.Count;

		// Out-of-range counts are logged and ignored, and the previous layout stays in place.
		if (PointNum < MIN_POINT || PointNum > MAX_POINT) 
		{
			Debug.LogError("生成：頂点数が間違っています");
			return;
		}

		//ポイントのIDをセットしておく
		mCurrentPoint = PointNum;
		
		for (int i = 0;i < mCurrentPoint; i++) 
		{
			// PosID picks the slot on the ring, while i decides the order in which the line visits
			// the points, so the order of PlaceList sets the shape that is drawn.
			mPointArray[i].PosID = place.PlaceList[i];
		
			Vector3 Pos = Vector3.zero;

			float PI = Mathf.PI;
			float StartAngle = PI / 2.0f;

			// Slot angles start at the top (π/2) and step 2π/N counterclockwise. With N = 4 and
			// PosID 1 the angle is π, which gives (CenterPos.x − Radius, CenterPos.y); z stays 0.
			Pos.x = CenterPos.x + Radius * Mathf.Cos(StartAngle + ( 2.0f * PI / mCurrentPoint * mPointArray[i].PosID));
			Pos.y = CenterPos.y + Radius * Mathf.Sin(StartAngle + ( 2.0f * PI / mCurrentPoint * mPointArray[i].PosID));
			
			mPointArray[i].transform.position = Pos;
		}
		
		// One extra vertex lets the line return to its first point and close the loop.
		mLine.SetVertexCount (mCurrentPoint + 1);

		//ラインの座標を魔法陣の座標に合わせる
		for( int i = 0 ; i < mCurrentPoint + 1 ; ++i )
		{
			// i % mCurrentPoint maps the extra last index back to point 0.
			mLine.SetPosition(i, mPointArray[i % mCurrentPoint].transform.position, false );

			//placeの数が４つだけの場合、現在だと最初の場所までラインが行かない
			//そのためラインの場所を最初の場所にセットする
			if(i >= mCurrentPoint)
			{
				mLine.SetPosition(i, mPointArray[0].transform.position, false );
			}
		}
		//ラインの座標をセットしなおし
		mLine.RefreshAll();

		mLineControl.ResetColor();
	}

	// 解答を事前に決めた数で生成
	public void CreateAnswerEndless(int pointNum)
	{
		if (pointNum < MIN_POINT || pointNum > MAX_POINT) 
		{
			Debug.LogError("生成：頂点数が間違っています");
			return;
		}
		
		//ポイントのIDをセットしておく
		mCurrentPoint = pointNum;
		
		for (int i = 0;i < mCurrentPoint; i++) 
		{
			// Slots follow array order, so the line traces a regular convex polygon.
			mPointArray[i].PosID = i;

			Vector3 Pos = Vector3.zero;

			float PI = Mathf.PI;
			float StartAngle = PI / 2.0f;

			Pos.x = CenterPos.x + Radius * Mathf.Cos(StartAngle + ( 2.0f * PI / mCurrentPoint * mPointArray[i].PosID));
			Pos.y = CenterPos.y + Radius * Mathf.Sin(StartAngle + ( 2.0f * PI / mCurrentPoint * mPointArray[i].PosID));
			
			mPointArray[i].transform.position = Pos;
		}
		
		mLine.SetVertexCount (mCurrentPoint + 1);
		
		//ラインの座標を魔法陣の座標に合わせる
		for( int i = 0 ; i < mCurrentPoint + 1 ; ++i )
		{
			mLine.SetPosition(i, mPointArray[i % mCurrentPoint].transform.position, false );
			
			//placeの数が４つだけの場合、現在だと最初の場所までラインが行かない
			//そのためラインの場所を最初の場所にセットする
			if(i >= mCurrentPoint)
			{
				mLine.SetPosition(i, mPointArray[0].transform.position, false );
			}
		}
		//ラインの座標をセットしなおし
		mLine.RefreshAll();
		
		mLineControl.ResetColor();
	}

	//線の発光アニメーションを開始
	public void StartLineAnimation()
	{
		// ResetAnimation also clears the DeepLine state. Alpha is set back to 1 in case a fade
		// left it lower.
		mLineControl.ResetAnimation ();
		mLineControl.SetAlpha (1.0f);
		mLineControl.StartAnimation ();
	}

	//再生いないの座標にスリープさせる
	public void AllSleep()
	{
		// Parks the whole pool, not only the points in use.
		for( int i = 0 ; i < MAX_POINT ; ++i )
		{
			mPointArray[i].Sleep();
		}

		//ラインの座標を魔法陣の座標に合わせる
		for( int i = 0 ; i < mCurrentPoint + 1 ; ++i )
		{
			//全座標をリセット（死亡）座標に設定する
			//現在はリフレッシュする
			mLine.SetPosition(i, mDeadPos, true );
		}

		// Clearing the flag stops LineUpdate from calling AllSleep again on every frame.
		mIsLineClear = false;
	}
	
	//現在出ている魔方陣の点のすべてが出現アニメーションをする
	public void AllPointAppearAnimation()
	{
		for( int i = 0 ; i < mCurrentPoint ; ++i )
		{
			mPointArray[i].AppearAnimation();
		}
	}


	//現在出ている魔方陣の点のすべてが消えタイマー終了のアニメーションをする
	public void AllDeleteAnimation()
	{
		for( int i = 0 ; i < mCurrentPoint ; ++i )
		{
			mPointArray[i].DeleteAnimation();
		}

		// Starts the fade in LineUpdate from full alpha.
		mIsLineClear = true;
		mLineClearCurrentTime = mLineClearTime;
		mLineControl.SetAlpha (1.0f);
	}

	public void SetLineColor(Color color,float time)
	{
		mLineControl.SetColor(color,time);
	}

	public void DeepLine()
	{
		mLineControl.DeepLine();
	}
}
}
