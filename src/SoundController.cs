/*
 * Extends the shared sound controller base in three ways. It adds lookups that cast stored players
 * and groups to this namespace's SoundPlayer and SoundGroup. It adds helpers that start a sound
 * and set or clear the resume point kept by SoundPlayer. It also lists what is currently playing:
 * BGM memos come from SoundTable, keyed by string, and SE clip names from SoundHandleTable, keyed
 * by int.
 */
using UnityEngine;
using System.Collections.Generic;
using ECB = c05cmn.SoundControlBase;
using ECS_P = c05cmn.SoundPlayerBase;
using ECS_G = c05cmn.SoundGroupBase;

namespace cynotor {
	public class SoundController : c05cmn.SoundControllerBase {

		//---------------------------------------
		// メンバ関数
		//---------------------------------------

		#region 外部への橋渡し
		public SoundPlayer GetSoundPlayer( string name )
		{
			c05cmn.SoundPlayerBase result = null;
			if( OutSoundPlayer( name, out result ) )
			{
				// The as cast yields null when the stored player is not a SoundPlayer. Callers
				// therefore get null both for an unknown name and for a player of another type.
				return result as SoundPlayer;	
			}

			return null;
		}

		public SoundGroup GetSoundGroup( string name )
		{
			c05cmn.SoundGroupBase result = null;
			if( OutSoundGroup( name, out result ) )
			{
				return result as SoundGroup;
			}

			return null;
		}

        public void ResetFade(string name)
        {
            SoundPlayer player = GetSoundPlayer( name );

            if (player.IsFade()) {
                player.Stop();
            }
        }

        public void PlayByContinue(string name, int id)
        {
            // SetContinue runs after PlayByOrder, so its sample position is written to the player
            // after it has been told to play.
            PlayByOrder(name, id);
            SetContinue(name);
        }

        public void PlayByContinue(string name)
        {
            PlayByContinue(name, 0);
        }


        public void SetContinue(string name)
        {
            SoundPlayer player = GetSoundPlayer(name);

            if(player != null)
                player.SetContinue();
        }

        public void ResetContinue(string name)
        {
            SoundPlayer player = GetSoundPlayer(name);

            if (player != null)
                player.InitializeContinuePoint();
        }

        public void SetEnableContinue(string name)
        {
            SoundPlayer player = GetSoundPlayer(name);

            if (player != null)
                player.isContinue = true;
        }
        
        public void ResetAllContinue()
        {
            foreach (KeyValuePair<int, c05cmn.SoundPlayerBase> pair in SoundHandleTable) {
                ((SoundPlayer)pair.Value).InitializeContinuePoint();
            }
        }

        //現在なっているサウンドプレイヤーのメモをすべて引っ張ってくる
        public string[] GetPlayingBGMs()
        {
            List<string> sounds = new List<string>();

            foreach (KeyValuePair<string, c05cmn.SoundPlayerBase> pair in SoundTable) {
                if (pair.Value.IsPlaying()) {
                    // Each playing BGM is reported by its MEMO rather than by its key.
                    sounds.Add(pair.Value.MEMO);
                }
            }

            return sounds.ToArray();
        }

        public string[] GetPlayingSEs()
        {
            List<string> sounds = new List<string>();

            foreach (KeyValuePair<int, c05cmn.SoundPlayerBase> pair in SoundHandleTable) {
                if (pair.Value.MEMO != string.Empty)
                    continue;   //グループ SEの中でmemoを持つもの（BGMリストなど）は無視

                if (pair.Value.IsPlaying())
                {
                    //Nameが再生中のAudioClipなので取ってくる
                    sounds.Add(pair.Value.name);
                }
            }

            return sounds.ToArray();
        }



        #endregion

    }

}
