/*
 * Switches the sprite's colour between two Inspector colours, one for time and one for puzzle.
 */
using UnityEngine;

namespace cynotor
{
	public class CrystalBall : MonoBehaviour
	{
		[SerializeField]
		private Color TimeColor;

		[SerializeField]
		private Color PuzzleColor;


		void Awake()
		{

		}

		// Update is called once per frame
		void Update()
		{

		}

		public void SetColorTime()
		{
			// The SpriteRenderer is looked up again on each call.
			gameObject.GetComponent<SpriteRenderer>().color = TimeColor;
		}

		public void SetColorPuzzle()
		{
			gameObject.GetComponent<SpriteRenderer>().color = PuzzleColor;
		}
	}
}
