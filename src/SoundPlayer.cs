/*
 * Adds a resume point to the base sound player. While isContinue is set, Update records the
 * playing sample position each frame. Stop also records it, and SetContinue moves playback back to
 * that sample.
 */
using UnityEngine;

namespace cynotor{
	public class SoundPlayer : c05cmn.SoundPlayerBase
    {
		public void Stop( string debugFooter = null )
		{
			// A paused player is left untouched, so Stop does nothing while paused.
			if ( IsPause() == false )
			{
				lastSamples = audios.timeSamples;
				audios.Stop();
				Reset();
				state = STATE.STOP;
				DebugLog("Stop", debugFooter);
            }
		}

        public bool isContinue = false;
        private int lastSamples;

        private new void Update()
        {
            base.Update();

            if (IsPlaying() && isContinue)
            {
                lastSamples = audios.timeSamples;
            }

        }

        public void SetContinue()
        {
            isContinue = true;
            audios.timeSamples = lastSamples;
        }

        public void InitializeContinuePoint()
        {
            isContinue = false;
            lastSamples = 0;
        }


		
    }
}
