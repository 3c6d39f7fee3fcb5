/*
 * Holds the inspector-set list of level settings, kept in order.
 */
using UnityEngine;

namespace cynotor
{
public class DataTable : MonoBehaviour {

	[Header("レベルデータ配列(上から順番に)")]
	[SerializeField]
	public LevelData[] LevelDataTable;
}
}
