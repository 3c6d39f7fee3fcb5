using UnityEngine;

namespace cynotor
{
	/// <summary>
	/// 描画順を設定するスクリプト
	/// </summary>
	public class SetSortingLayer : MonoBehaviour 
	{
		public string LayerName;
		public int	OrderInLayer;

		// Use this for initialization
		void Start() 
		{
			// The object must carry a Renderer.
			GetComponent<Renderer>().sortingLayerName = LayerName;
			GetComponent<Renderer>().sortingOrder = OrderInLayer;
		}
	}
}
