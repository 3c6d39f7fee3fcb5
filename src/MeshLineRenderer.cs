using System.Collections.Generic;
using UnityEngine;

namespace cynotor
{
	/// <summary>
	/// Maya20XXのjoinLineと同様な動きをするメッシュレンダラー
	/// </summary>
	[ExecuteInEditMode]
	public class MeshLineRenderer : MonoBehaviour
	{
		private const int _PositionVertices = 4;							// 座標計算
		private const int _PositionAdditiveVertices = 4;					// 座標計算(頂点の増加分)
		private const int _MeshGeneratemPositions = 2;						// 最低作成座標数

		private const int _TriangleVertices = 6;							// 三角形を作る際の頂点数

		private MeshFilter mFilter = null;																// メッシュフィルター
		private Mesh mMesh = null;																		// メッシュ情報

		// 誤認防止のためTYPEを使用
		public enum TYPE
		{
			SPACEBACK_BASED,				// Spaceの後ろ基準
			PERSPECTIVECAMERA_BASED,		// PerspectiveCamera基準
			ORTHOGRAPHICCAMERA_BASED,		// OrthographicCamera基準
			LOCALPOSITION_BASED,			// localPosition基準
			LOCALPOSITIONOUT_BASED,			// localPositionの外側基準
			WORLDPOSITION_BASED,			// WorldPosition基準
			WORLDPOSITIONOUT_BASED,			// WorldPositionの外側基準
			NONE,							// どこにも属さない 真ん中は0になるように
			INVALID
		};

		[Header("メッシュ名")]
		[SerializeField]
		private string mMeshName = "MeshLine";							// メッシュ名

		[Header("タイプ")]
		public TYPE SurfaceType = TYPE.SPACEBACK_BASED;					// どの方向のタイプにするか

		[Header("基準点オフセット")]
		public Vector3 Offset = Vector3.zero;							// SurfaceTypeの基準位置と原点のオフセット

		[Header("チェックポイント")]
		public Vector3[] Checkpoint = null;								// 作成するラインの座標

		[Header("太さ")]
		public float Width = 1;											// 線の太さ

		[Header("細かさ")]
		[Range(0.0f, 10.0f)]
		public float Detail = 1.0f;										// ラインの細かさ

		[Header("UVデータ")]
		public Vector2[] DefaultUV = {									// UVデータ
			Vector2.zero,
			Vector2.right,
			Vector2.up,
			Vector2.one,
		};

		private int[]		mTrianglesIndex = {							// trianglesの配置場所を作るのに使う
			1, 0, 2, 2, 3, 1
		};

		private Vector3[]	mPositions = null;							// 作成された座標保存用
		private Vector3[]	mVertices = null;							// 作成された頂点データ保存用
		private Vector2[]	mUV = null;									// 作成されたUVデータ保存用
		private bool		isUpdated = false;							// 更新が必要かどうか

		void Start()
		{
			// メッシュフィルター取得
			mFilter = GetComponent<MeshFilter>();

			// メッシュ作成
			mMesh = new Mesh();
			mPositions = new Vector3[1];
			mVertices = new Vector3[1];
			mUV = new Vector2[1];
			mMesh.RecalculateNormals();
			mMesh.RecalculateBounds();
			mFilter.sharedMesh = mMesh;
			mFilter.sharedMesh.name = mMeshName;
		}

		void Update()
		{
			// Checkpoint変更確認
			if (Checkpoint.Length < _MeshGeneratemPositions)
			{
				// Fewer than two checkpoints make no line, so a drawn mesh is cleared.
				Clear();
			}

			if(isUpdated)
			{
				// 頂点とポジションを計算し直す
				updatePositions();
				updateVertices();
				updateMesh();

				// 終了
				isUpdated = false;
			}
		}

		/// <summary>
		/// ラインを構成する座標の更新
		/// </summary>
		private void updatePositions()
		{
			// 点が足りなければ何もしない
			if(Checkpoint.Length < _MeshGeneratemPositions)
				return;

			// 座標リスト
			List<Vector3> wPositions = new List<Vector3>();

			// Detailで座標配列を作る
			float wDetailRange = 1.0f / Detail;												//何ずつ座標を作るか
			// The spline is rebuilt from the whole Checkpoint array on every update, so any change
			// to a point reshapes the whole line.
			Spline wSpline = new Spline(Checkpoint);										//制御点通ってく

			// 線の長さの取得
			float wLength = 0.0f;
			for(int iCnt=0; iCnt<Checkpoint.Length - 1; iCnt++)
			{
				wLength += Vector3.Magnitude(Checkpoint[iCnt] - Checkpoint[iCnt + 1]);
			}
			// Sample count is the summed straight-line distance between checkpoints divided by
			// 1/Detail, so it grows with both length and Detail, with at least one step. Example:
			// points 10 units apart with Detail 2 give 20 steps and 21 positions.
			int wPositionVertices = Mathf.Max(1, (int)(wLength / wDetailRange));

			// 座標計算
			for(int iCnt=0; iCnt<=wPositionVertices; iCnt++)
				wPositions.Add(wSpline.CalcPosition((float)iCnt / wPositionVertices));			//等間隔な値をCalcPositionに渡す

			mPositions = wPositions.ToArray();
		}

		/// <summary>
		/// 頂点とUVデータの更新
		/// </summary>
		private void updateVertices()
		{
			if (mPositions.Length < _MeshGeneratemPositions)
				return;

			// 座標配列計算(ちらつく)
			// 計算法則
			// Position数 4 Position数を増やしていくと4ずつ頂点が増える1あたりで(4 + (1 - 2) * 4)
			// position数の2個は処理を行わないので-2

			// 座標配置計算
			mVertices = new Vector3[_PositionVertices + (mPositions.Length - _MeshGeneratemPositions) * _PositionAdditiveVertices];
			// Vertex count is 4 + (positions - 2) * 4, which is 4 per segment. Example: 5
			// positions give 4 + 3 * 4 = 16 vertices for 4 quads.
			mUV = new Vector2[_PositionVertices + (mPositions.Length - _MeshGeneratemPositions) * _PositionAdditiveVertices];

			// 向きの計算
			Quaternion[] positionDirections = new Quaternion[mPositions.Length];
			for(int iCnt=0; iCnt<positionDirections.Length; iCnt++)
			{
				// The first point has no predecessor, so it takes the direction of its own segment
				// as it is.
				if(iCnt == 0)
				{
					positionDirections[iCnt] = CalcDirectionByType(mPositions[iCnt], mPositions[iCnt + 1]);
				}
				else if(iCnt == positionDirections.Length - 1)
				{
					// The last point has no following segment, so it repeats the previous
					// direction to keep the end quad square.
					positionDirections[iCnt] = positionDirections[iCnt - 1];
				}
				else
				{
					Quaternion wSegmentDirection = CalcDirectionByType(mPositions[iCnt], mPositions[iCnt + 1]);
					// Each inner point blends halfway from the previous direction toward its own
					// segment, which smooths joints but makes direction depend on every earlier
					// point.
					positionDirections[iCnt] = Quaternion.Lerp(positionDirections[iCnt - 1], wSegmentDirection, 0.5f);										// 補完を入れ滑らかにする
				}
			}

			// 座標の計算 4つずつ作る
			for(int iCnt=0; iCnt<mPositions.Length - 1; iCnt++ )
			{
				// Each segment gets its own 4 vertices, offset sideways by Width through the
				// point's rotation. Neighbouring quads share no vertices, so every segment repeats
				// the full DefaultUV.
				mVertices[iCnt * 4 + 0] = (mPositions[iCnt]					+ positionDirections[iCnt]					* Vector3.left	* Width);
				mVertices[iCnt * 4 + 1] = (mPositions[iCnt]					+ positionDirections[iCnt]					* Vector3.right	* Width);
				mVertices[iCnt * 4 + 2] = (mPositions[iCnt + 1]				+ positionDirections[iCnt + 1]				* Vector3.left	* Width);
				mVertices[iCnt * 4 + 3] = (mPositions[iCnt + 1]				+ positionDirections[iCnt + 1]				* Vector3.right	* Width);
				mUV[iCnt * 4 + 0] = DefaultUV[0];
				mUV[iCnt * 4 + 1] = DefaultUV[1];
				mUV[iCnt * 4 + 2] = DefaultUV[2];
				mUV[iCnt * 4 + 3] = DefaultUV[3];
			}
		}

		/// <summary>
		/// 2つの引数と設定されたタイプから向きベクトルを作る
		/// </summary>
		/// <param name="start">始点</param>
		/// <param name="end">終点</param>
		/// <returns>始点->終点の向きベクトル</returns>
		private Quaternion CalcDirectionByType(Vector3 start, Vector3 end)
		{
			// 向きベクトルが無い場合
			if(SurfaceType == TYPE.NONE)
			{
				// With no up reference, LookRotation picks its own roll, so the ribbon may twist
				// as the line turns.
				return Quaternion.LookRotation(end - start);
			}

			// 方向度ベクトルの作成
			Vector3 wDirection = Vector3.zero;
			switch (SurfaceType)
			{
				case TYPE.SPACEBACK_BASED:				// Spaceの後ろ基準
					wDirection = Vector3.back;
					break;
				case TYPE.PERSPECTIVECAMERA_BASED:		// PerspectiveCamera基準
					// The up vector points from the start point toward the main camera position
					// plus Offset in camera space, so the ribbon's face turns toward the camera.
					Vector3 wToCamera = Camera.main.transform.position + Camera.main.transform.rotation * Offset - start;
					wDirection = wToCamera.normalized;
					break;
				case TYPE.ORTHOGRAPHICCAMERA_BASED:		// OrthographicCamera基準
					wDirection = -Camera.main.transform.forward;
					break;
				case TYPE.LOCALPOSITION_BASED:			// localPosition基準
					Vector3 wToLocal = transform.position + transform.rotation * Offset - start;
					wDirection = wToLocal.normalized;
					break;
				case TYPE.LOCALPOSITIONOUT_BASED:	// localPositionの外側基準
					Vector3 wFromLocal = start - (transform.position + transform.rotation * Offset);
					wDirection = wFromLocal.normalized;
					break;
				case TYPE.WORLDPOSITION_BASED:			// WorldPosition基準
					Vector3 wToWorld = Offset - start;
					wDirection = wToWorld.normalized;
					break;
				case TYPE.WORLDPOSITIONOUT_BASED:		// WorldPositionの外側基準
					Vector3 wFromWorld = start - Offset;
					wDirection = wFromWorld.normalized;
					break;
				default:
					Debug.LogError("MeshLineRenderer.cs CalcDirectionByType : Undefined surface type detected!");
					// Unknown types give a default-constructed quaternion rather than a rotation,
					// after logging the error.
					return new Quaternion();
			}

			// LookRotation faces along the segment and uses wDirection as up; the quad's width
			// lies along local left and right.
			return Quaternion.LookRotation(end - start, wDirection);
		}

		/// <summary>
		/// メッシュの更新
		/// </summary>
		private void updateMesh()
		{
			if (isUpdated == false)
				return;
			
			// Fewer than 4 vertices cannot make even one quad, so the mesh is emptied instead.
			if (mVertices.Length >= _PositionVertices)
			{
				// triangles三角形座標計算
				// 計算法則
				// 線の連結数× 6
					
				// 作成につかうtriangle配列を動的確保
				int[] wTriangles = new int[(mPositions.Length - _MeshGeneratemPositions + 1) * _TriangleVertices];

				// 座標を配置するindexの作成
				for (int iCnt = 0; iCnt < wTriangles.Length / _TriangleVertices; iCnt++)
				{
					// 座標を作っていく < 6ずつ作っていく > 
					int wAdditive = _TriangleVertices * iCnt;
					for (int iCnt2 = wAdditive;  iCnt2 < wAdditive + _TriangleVertices; iCnt2++)
					{
						// Each quad adds the base index (segment * 4) to the pattern 1,0,2,2,3,1,
						// giving two triangles per segment.
						wTriangles[iCnt2] = iCnt * _PositionVertices + mTrianglesIndex[iCnt2 - wAdditive];
					}
				}

				// meshに情報登録
				Mesh wMesh = mFilter.mesh;
				wMesh.Clear();
				wMesh.vertices	= mVertices;
				wMesh.uv		= mUV;
				wMesh.triangles = wTriangles;
				wMesh.RecalculateBounds();
				wMesh.RecalculateNormals();
			}
			else
			{
				// 線が作れない位ならmesh情報削除
				mFilter.mesh.Clear();
			}
		}

		/// <summary>
		/// 線を描画しなくする
		/// </summary>
		public void Clear()
		{
			// meshがなければ(空なら)何もしない
			if (mFilter.sharedMesh == null || mFilter.sharedMesh.vertexCount == 0)
				return;

			// meshを削除
			mFilter.sharedMesh = null;
			// Clear empties the control points as well, so the line stays empty until new points
			// are added.
			Checkpoint = new Vector3[0];
			// One-element vertex and position arrays are below the minimums, so the following
			// updateMesh takes the clearing branch and no later update rebuilds the old line.
			mVertices = new Vector3[1];
			mPositions = new Vector3[1];
			// updateMesh returns early unless isUpdated is set, so the flag is raised for this one
			// call and lowered again.
			isUpdated = true;
			updateMesh();
			isUpdated = false;
		}

		/// <summary>
		/// lineの最後に制御点を1つ追加する
		/// </summary>
		/// <param name="position">追加する制御点</param>
		/// <returns>成功したかどうか</returns>
		public bool AddCheckpoint(Vector3 position)
		{
			// Using Length as the index appends; the range check allows index == Length for this
			// reason.
			return AddCheckpoint(position, Checkpoint.Length);
		}

		/// <summary>
		/// Addする地点を指定して制御点を1つ追加する
		/// </summary>
		/// <param name="position">追加する制御点</param>
		/// <param name="index">追加する場所を指定する</param>
		/// <returns>成功したかどうか</returns>
		public bool AddCheckpoint(Vector3 position, int index)
		{
			// 指定した場所と作る座標のを調べる
			if (index < 0 || index > Checkpoint.Length)
			{
				Debug.LogError("MeshLineRenderer.cs AddCheckpoint : index is out of range!");
				return false;
			}

			// checkpoint追加
			List<Vector3> wCheckpoint = new List<Vector3>(Checkpoint);
			wCheckpoint.Insert(index, position);
			Checkpoint = wCheckpoint.ToArray();
			// Only marks the line dirty; the mesh is rebuilt on the next Update.
			isUpdated = true;

			return true;
		}
		/// <summary>
		/// lineの一番うしろの制御点を1つ削除する
		/// </summary>
		/// <returns>成功したかどうか</returns>
		public bool DeleteCheckpoint()
		{
			return DeleteCheckpoint(Checkpoint.Length - 1);
		}

		/// <summary>
		/// Deleteする地点を指定して制御点を1つ削除する
		/// </summary>
		/// <param name="index">削除する場所を指定する</param>
		/// <returns>成功したかどうか</returns>
		public bool DeleteCheckpoint(int index)
		{
			// 指定した場所と作る座標のを調べる
			if (index < 0 || index >= Checkpoint.Length)
			{
				Debug.LogError("MeshLineRenderer.cs DeleteCheckpoint : index is out of range!");
				return false;
			}

			// checkpoint削除
			List<Vector3> wCheckpoint = new List<Vector3>(Checkpoint);
			wCheckpoint.RemoveAt(index);
			Checkpoint = wCheckpoint.ToArray();

			// 再計算
			isUpdated = true;

			return true;
		}

		/// <summary>
		/// ラインの終点の座標を上書きする
		/// </summary>
		/// <param name="position">変更後の座標</param>
		/// <returns>成功したかどうか</returns>
		public bool setCheckpointPosition(Vector3 position)
		{
			return setCheckpointPosition(position, Checkpoint.Length - 1);
		}

		/// <summary>
		/// 変更するラインの制御点のindexを指定して、座標を上書きする
		/// </summary>
		/// <param name="position">変更後の座標</param>
		/// <param name="index">上書きする場所を指定する</param>
		/// <returns>成功したかどうか</returns>
		public bool setCheckpointPosition(Vector3 position, int index)
		{
			// 指定した場所と作る座標のを調べる
			if (index < 0 || index >= Checkpoint.Length)
			{
				Debug.LogError("MeshLineRenderer.cs setCheckpointPosition : index is out of range!");
				return false;
			}

			// The array element is changed in place, so isUpdated is needed for Update to notice.
			Checkpoint[index] = position;
			isUpdated = true;

			return true;
		}

		/// <summary>
		/// ラインの終点の座標を取得する
		/// </summary>
		/// <returns>ラインの終点の座標</returns>
		public Vector3 getCheckpointPosition()
		{
			return getCheckpointPosition(Checkpoint.Length - 1);
		}

		/// <summary>
		/// 変更するラインの制御点のindexを指定して、座標を取得する
		/// </summary>
		/// <param name="index">取得する場所を指定する</param>
		/// <returns>指定したラインの制御点の座標</returns>
		public Vector3 getCheckpointPosition(int index)
		{
			// 指定した場所と作る座標のを調べる
			if (index < 0 || index >= Checkpoint.Length)
			{
				Debug.LogError("MeshLineRenderer.cs getCheckpointPosition : index is out of range!");
				// An out-of-range index logs an error and returns a zero vector, which callers
				// cannot tell apart from a real point at the origin.
				return new Vector3();
			}

			return Checkpoint[index];
		}
	}
}
