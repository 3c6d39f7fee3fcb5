/*
 * Declares SoundFilter as this namespace's type for c05cmn.SoundFilterBase, adding nothing to it.
 */
using UnityEngine;

namespace cynotor{
	public class SoundFilter : c05cmn.SoundFilterBase {

	}
}
