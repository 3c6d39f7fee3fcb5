using UnityEngine;

namespace c05cmn {
	/// <summary>
	/// Common marker type of the sound library's components; the game only names it in an alias.
	/// </summary>
	public class SoundControlBase : MonoBehaviour {

	}
}
