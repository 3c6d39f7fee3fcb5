//入力用オブジェクト

using UnityEngine;

namespace cynotor
{
/// <summary>
/// Holds no state used yet. Start and Update do nothing.
/// </summary>
public class InputObject : MonoBehaviour {

	private Vector3 mScreenPoint;
	private Vector3 mOffset;

	// Use this for initialization
	public InputObject()
	{
		
	}

	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
}
