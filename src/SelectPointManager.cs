using UnityEngine;

namespace cynotor
{
	/// <summary>
	/// Carries no behaviour; it can be attached without any effect.
	/// </summary>
	public class SelectPointManager : MonoBehaviour
	{
		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{

		}
	}
}
