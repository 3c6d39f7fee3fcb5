using UnityEngine;

namespace c05cmn {
	/// <summary>
	/// Base of the game's SoundFilter; the game uses no member of it.
	/// </summary>
	public class SoundFilterBase : MonoBehaviour {

	}
}
