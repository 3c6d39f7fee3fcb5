using UnityEngine;

namespace cynotor
{
/// <summary>
/// Only sets its renderer's sorting layer when it starts.
/// </summary>
public class Line : MonoBehaviour {

	public Line()
	{
	
	}
		// Use this for initialization
	void Start () 
	{
		//すべての画面に映すために最前面に置く(最前面のSortlayerを作っている)
		GetComponent<Renderer>().sortingLayerName = "Line";
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
}
