using UnityEngine;

namespace c05cmn {
	/// <summary>
	/// One cue: the AudioSource on this object, named by the object's name. The controller's order
	/// numbers pick one of the presets below.
	/// </summary>
	public class SoundPlayerBase : MonoBehaviour {

		public enum STATE {
			STOP,
			PLAY,
			PAUSE,
			FADE,	// fading out; still playing until the fade ends
		}

		// What a play preset does.
		public enum PlayOrder {
			Start,	// from the beginning
			Resume,	// continue a pause; an idle cue starts, a playing one goes on
		}

		// What a stop preset does.
		public enum StopOrder {
			Stop,		// stop over fadeTime (at once when it is 0)
			Pause,		// pause until a Resume
			FadeOut,	// fade out over fadeTime, then stop (the same path as Stop)
		}

		// Presets, indexed by the order number of PlayByOrder / StopByOrder.
		public PlayOrder[] playOrders = { PlayOrder.Start, PlayOrder.Resume };
		public StopOrder[] stopOrders = { StopOrder.Stop, StopOrder.Pause, StopOrder.FadeOut };
		// Seconds a stop takes to fade out.
		public float fadeTime = 0;
		// Memo of BGM-list cues; empty for effects.
		public string MEMO = string.Empty;

		protected STATE state = STATE.STOP;

		private AudioSource mAudios;
		private float mFadeLeft = 0;
		private float mFadeVolume = 1;

		// The AudioSource that plays this cue.
		protected internal AudioSource audios
		{
			get
			{
				if (mAudios == null) mAudios = GetComponent<AudioSource>();
				return mAudios;
			}
		}

		public bool IsPlaying()
		{
			return (state == STATE.PLAY || state == STATE.FADE) && audios.isPlaying;
		}

		public bool IsPause()
		{
			return state == STATE.PAUSE;
		}

		public bool IsFade()
		{
			return state == STATE.FADE;
		}

		// Clears the fade (giving the volume back) and the state.
		protected void Reset()
		{
			if (state == STATE.FADE) audios.volume = mFadeVolume;
			mFadeLeft = 0;
			state = STATE.STOP;
		}

		protected void DebugLog(string action, string footer)
		{
			// Logging is a no-op in this game.
		}

		protected void Update()
		{
			// A clip that ran out has stopped.
			if ((state == STATE.PLAY || state == STATE.FADE) && !audios.isPlaying) {
				Reset();
				return;
			}
			if (state != STATE.FADE) return;

			mFadeLeft -= Time.deltaTime;
			if (mFadeLeft <= 0) {
				StopNow();
				return;
			}
			audios.volume = mFadeVolume * mFadeLeft / fadeTime;
		}

		internal void PlayByOrder(int order)
		{
			if (order < 0 || order >= playOrders.Length) return;

			if (playOrders[order] == PlayOrder.Resume) {
				if (IsPause()) {
					audios.UnPause();
					state = STATE.PLAY;
					return;
				}
				if (IsPlaying()) return;
			}
			Reset();
			audios.Play();
			state = STATE.PLAY;
		}

		// An idle cue is left alone; a paused one has nothing to fade and stops at once.
		internal void StopByOrder(int order)
		{
			if (order < 0 || order >= stopOrders.Length) return;
			if (!IsPlaying() && !IsPause()) return;

			switch (stopOrders[order]) {
			case StopOrder.Pause:
				if (IsPause()) return;
				Reset();
				audios.Pause();
				state = STATE.PAUSE;
				break;
			case StopOrder.Stop:
			case StopOrder.FadeOut:
				if (IsFade()) return;	// already on its way out
				if (fadeTime <= 0 || IsPause()) {
					StopNow();
					return;
				}
				mFadeVolume = audios.volume;
				mFadeLeft = fadeTime;
				state = STATE.FADE;
				break;
			}
		}

		internal void StopNow()
		{
			audios.Stop();
			Reset();
		}
	}
}
