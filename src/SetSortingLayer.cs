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
			// Uses the old Component.renderer shortcut; the object must carry a Renderer.
			renderer.sortingLayerName = LayerName;
			renderer.sortingOrder = OrderInLayer;
		}
	}
}
