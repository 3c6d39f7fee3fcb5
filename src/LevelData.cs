/*
 * Serializable component holding three inspector-set integers that describe one level.
 */
using UnityEngine;

namespace cynotor
{
[System.Serializable]
public class LevelData : MonoBehaviour{

	//点と点の数
	[Header("頂点数")]
	public int	PointNum = 4;

	[Header("動かせる回数")]
	public int DragNum = 2;

	[Header("次のレベルまでの問題数")]
	public int NextLevel = 1;
}
}
