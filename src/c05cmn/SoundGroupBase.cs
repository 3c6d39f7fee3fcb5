using UnityEngine;

namespace c05cmn {
	/// <summary>
	/// A group of cues ("BGM", "SE"): the SoundPlayerBase components under this object.
	/// </summary>
	public class SoundGroupBase : MonoBehaviour {

		private bool mMute = false;

		// Mutes or unmutes the AudioSource of every player in the group.
		public bool Mute
		{
			get { return mMute; }
			set
			{
				mMute = value;
				foreach (SoundPlayerBase player in GetComponentsInChildren<SoundPlayerBase>()) {
					player.audios.mute = value;
				}
			}
		}
	}
}
