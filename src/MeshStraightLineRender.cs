/*
 * Builds a flat ribbon mesh through a list of positions. Each pair of consecutive positions
 * becomes a quad of four vertices and two triangles, and one extra triangle is emitted between
 * neighbouring quads. N positions give Q = N − 1 quads, 4Q vertices and 3Q − 1 triangles; with N =
 * 5 that is 16 vertices and 11 triangles (33 indices). SetVertexCount sizes the arrays and writes
 * the index buffer, and SetPosition stores points. RefreshAll, or SetPosition with refresh on,
 * recomputes the vertices and uploads them to the mesh created in Awake.
 */
using UnityEngine;

namespace cynotor
{
// 複数の点からなる直線を作る
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class MeshStraightLineRender : MonoBehaviour {

	#region キーデータ
	//オブジェクトの位置
	[SerializeField]
	Vector3[] Positions;

	//マテリアル
	[SerializeField]
	Material RenderMaterial;

	//ラインの横幅
	[SerializeField]
	float LineWidth = 1; 

	//UV値をリセットするか
	[SerializeField]
	bool isUvClamp;
	#endregion
	
	#region 公開しないデータ
	/// <summary>
	/// The vertex, UV and index buffers are reallocated only when the position count changes.
	/// </summary>
	Vector3[] Vtx;
	Vector2[] Uv;
	int[] Triangle;

	Mesh MeshData;
	MeshFilter MeshFilterData;

	/// <summary>
	/// Set by SetVertexCount so that Start does not rebuild from the inspector positions
	/// afterwards.
	/// </summary>
	bool isInitialized = false;
	#endregion
	
	void Awake()
	{		
		MeshData = new Mesh();

		MeshFilterData = GetComponent<MeshFilter>();
		MeshFilterData.mesh = MeshData;

		MeshRenderer MyRenderer = GetComponent<MeshRenderer>();
		//マテリアルはインスペクタに入っていたらそれを設定
		if(RenderMaterial != null)
		{
			MyRenderer.material = RenderMaterial;
		}
	}

	// Use this for initialization
	void Start ()
	{
		//すでにスタートで初期化していたら
		//SetVertexCountで初期化する
		if(isInitialized)
		{
			return;
		}

		// Fewer than two positions cannot form a quad, so the mesh stays empty.
		if(Positions.Length < 2)
		{
			return;
		}

		//Positionから四角形をつなげて線となると考えた場合、
		// 四角形の数＝Positions - 1
		int QuadNum = Positions.Length-1;

		//面
		//三角形四角形を足した数の二倍　+ つなげる三角形の数　（四角形を繋いでいるから）
		int Face = QuadNum * 2 + (QuadNum - 1);

		//頂点数
		//1つの四角形の頂点数　＝　四角形xに角数
		int VtxNum = QuadNum * 4;
		
		//四角形に頂点数を入れる
		Vtx = new Vector3[VtxNum];

		//Uvは頂点数分入れる
		Uv = new Vector2[VtxNum];

		//(三角形の数＝面)っ＊向き３
		Triangle = new int[Face * 3];

		//四角形の配列数で四角形から位置を作る
		for (int count = 0; count < QuadNum; count++) 
		{
			SetVtxData(count);
		}

		//面データをつくる
		SetIndex();

		//メッシュに代入
		MeshData.vertices = Vtx;
		MeshData.uv = Uv;
		MeshData.triangles = Triangle;
		
		MeshData.RecalculateNormals();
		MeshData.RecalculateBounds();
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	//四角形の１つのデータをつくる
	void SetVtxData(int _SetQuad)
	{
		if (_SetQuad > Positions.Length-1) 
		{
			Debug.LogError("[MeshStraightLineRender]-[SetVtxData] QuadNumArrayOverLength");
		}

		//四角形数 ＊ １面当たり頂点数
		int count = _SetQuad * 4;

		//四角形に使う座標
		int QuadBeforPos = 0;
		int QuadNextPos = 0;

		//Uv座標
		float UvAddY = 1.0f;
		// Without clamping, quad k spans V from k to k + 1, so the texture runs on along the line.
		// With clamping, each quad spans 0 to 1.
		float UvPosY = 0.0f + _SetQuad;

		//座標用変数
		Vector3 DirPos = Vector3.zero;
		Quaternion AngleData = Quaternion.identity;

		if(isUvClamp)//Uvリセットするか
		{
			UvPosY = 0.0f;
		}

		//使用座標を求める
		QuadBeforPos = _SetQuad ;
		QuadNextPos = _SetQuad + 1 ;

		//次のポジションが配列から超えないように
		if (QuadNextPos >= Positions.Length) 
		{
			// The last position has no next point, so a call for it leaves the buffers unchanged.
			return;
		}

		//次の座標と差分を求める
		DirPos = Positions[QuadNextPos] - Positions[QuadBeforPos];

		//差分が０で無い場合四元数を求める
		if(DirPos != Vector3.zero)
		{
			// Looking along the segment with world z as up places the left and right offsets
			// perpendicular to the segment in the XY plane, so the ribbon is 2 × LineWidth wide. A
			// zero-length segment keeps the identity rotation and offsets along world x.
			AngleData = Quaternion.LookRotation(DirPos,Vector3.forward);
		}

		//座標を貫く
		Vtx[count] = Positions[QuadBeforPos] + AngleData * (Vector3.left * LineWidth);
		Uv[count] = new Vector2(0.0f,UvPosY);
		count++;

		Vtx[count] = Positions[QuadBeforPos] + AngleData * (Vector3.right * LineWidth);
		Uv[count] = new Vector2(1.0f,UvPosY);
		count++;

		UvPosY += UvAddY;

		Vtx[count] = Positions[QuadNextPos] + AngleData * (Vector3.left * LineWidth);
		Uv[count] = new Vector2(0.0f,UvPosY);
		count++;

		Vtx[count] = Positions[QuadNextPos] + AngleData * (Vector3.right * LineWidth);
		Uv[count] = new Vector2(1.0f,UvPosY);
	}

	//面を作る
	void SetIndex()
	{
		int QuadNum = Positions.Length-1;
		int Face = QuadNum * 2 + (QuadNum - 1);

		int IndexNum = Face * 3;
		int QuadVtx = 0;

		for (int i = 0; i < IndexNum;) 
		{
			// Two triangles per quad, built from its vertices 0–3. The break after them ends the
			// loop before a linking triangle for the final quad, so the count matches IndexNum =
			// 3(3Q − 1).
			Triangle[i++] = QuadVtx + 2;
			Triangle[i++] = QuadVtx + 0;
			Triangle[i++] = QuadVtx + 3;

			Triangle[i++] = QuadVtx + 3;
			Triangle[i++] = QuadVtx + 0;
			Triangle[i++] = QuadVtx + 1;


			if (i >= IndexNum) 
			{
				break;
			}

			Triangle[i++] = QuadVtx + 1;
			Triangle[i++] = QuadVtx + 1;
			Triangle[i++] = QuadVtx + 4;

			QuadVtx += 4;
		}
	}


	//線を描く頂点数の設定
	public bool SetVertexCount(int _Count)
	{
		//配列がすでにあるのなら
		if (Positions.Length == _Count ) 
		{
			// The same count returns false and keeps the current positions and mesh.
			return false;
		}

		//２つ未満の場合座標が作れないので。
		if (_Count < 2) 
		{
			return false;
		}

		// The new positions are all zero, so the uploaded vertices stay zero until SetPosition and
		// RefreshAll fill them.
		Positions = new Vector3[_Count];
		Positions.Initialize ();

		//Positionから四角形をつなげて線となると考えた場合、
		// 四角形の数＝Positions - 1
		int QuadNum = Positions.Length-1;
		
		//面
		//三角形四角形を足した数の二倍　+ つなげる三角形の数　（四角形を繋いでいるから）
		int Face = QuadNum * 2 + (QuadNum - 1);
		
		//頂点数
		//1つの四角形の頂点数　＝　四角形xに角数
		int VtxNum = QuadNum * 4;
		
		//四角形に頂点数を入れる
		Vtx = new Vector3[VtxNum];

		//Uvは頂点数分入れる
		Uv = new Vector2[VtxNum];

		//(三角形の数＝面)っ＊向き３
		Triangle = new int[Face * 3];
		
		//面データをつくる
		SetIndex();
		//メッシュに代入
		MeshData.vertices = Vtx;
		MeshData.uv = Uv;
		MeshData.triangles = Triangle;
		
		MeshData.RecalculateNormals();
		MeshData.RecalculateBounds();


		isInitialized = true;

		return true;
	}

	/// <summary>
	/// ポジションを設定する
	/// </summary>
	/// <returns><c>true</c>成功<c>false</c> 失敗.</returns>
	/// <param name="_Index">int型のIndex</param>
	/// <param name="_Position">Vector3の位置</param>
	/// <param name="_Refresh">bool型 すぐメッシュを更新するか true はすぐに更新する false は RefreshAllで更新する</param>
	public bool SetPosition(int _Index,Vector3 _Position,bool _Refresh = false)
	{
		//配列の境界を超えないように
		if (_Index < 0 || _Index >= Positions.Length) 
		{
			Debug.Log("[MeshStraightLineRender]-[SetPosition] IndexArray OverLength ");
			return false;
		}

		Positions [_Index] = _Position;

		//longPosの更新はRefreshAllで一気に更新する
		if(_Refresh)
		{
			//更新する四角形
			int ReplaceQuad = _Index;
			// The quad ending at this index is rebuilt as well. For index 0 it wraps to the last
			// index, which SetVtxData leaves alone.
			int ReplaceQuad2 = _Index - 1;
			if (ReplaceQuad2 < 0) 
			{
				ReplaceQuad2 = Positions.Length-1;
			}

			//四角形の１つのデータをつくる
			SetVtxData(ReplaceQuad);
			SetVtxData(ReplaceQuad2);

			//メッシュに代入
			MeshData.vertices = Vtx;
			MeshData.uv = Uv;
			MeshData.triangles = Triangle;
		}

		MeshData.RecalculateNormals();
		MeshData.RecalculateBounds();
		return true;
	}

	//longPosをSetPositionで更新した後に頂点を更新する
	public bool RefreshAll()
	{
		//Positionから四角形をつなげて線となると考えた場合、
		// 四角形の数＝Positions - 1
		int QuadNum = Positions.Length-1;
		
		//四角形の配列数で四角形から位置を作る
		for (int count = 0; count < QuadNum; count++) 
		{
			SetVtxData(count);
		}
		
		//面データをつくる
		SetIndex();

		//メッシュに代入
		MeshData.vertices = Vtx;
		MeshData.uv = Uv;
		MeshData.triangles = Triangle;
		
		MeshData.RecalculateNormals();
		MeshData.RecalculateBounds();
		// Returns false in every case.
		return false;
	}

	//マテリアルでパラメータをいじるためにマテリアルを返す
	public Material GetMaterial()
	{
		// The inspector material, which may be null; callers check it before use.
		return RenderMaterial;
	}

	public bool IsUvClamp
	{
		set
		{
			// Takes effect on the next quad rebuild.
			isUvClamp = value;
		}
	}
}
}
