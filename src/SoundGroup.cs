/*
 * Declares SoundGroup as this namespace's type for c05cmn.SoundGroupBase, adding nothing to it.
 */
using UnityEngine;

namespace cynotor{
	public class SoundGroup : c05cmn.SoundGroupBase {

	}
}
