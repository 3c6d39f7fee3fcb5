using UnityEngine;
using System.Collections.Generic;

namespace c05cmn {
	/// <summary>
	/// Finds the players and groups on this object and its children (on first use) and drives the
	/// cues by name.
	/// </summary>
	public class SoundControllerBase : MonoBehaviour {

		private Dictionary<string, SoundPlayerBase> mSoundTable;
		private Dictionary<int, SoundPlayerBase> mSoundHandleTable;
		private Dictionary<string, SoundGroupBase> mGroupTable;

		// Players by cue name (the player object's name).
		protected Dictionary<string, SoundPlayerBase> SoundTable
		{
			get { Collect(); return mSoundTable; }
		}

		// Players by handle, the number PlayByOrder returns.
		protected Dictionary<int, SoundPlayerBase> SoundHandleTable
		{
			get { Collect(); return mSoundHandleTable; }
		}

		private void Collect()
		{
			if (mSoundTable != null) return;

			mSoundTable = new Dictionary<string, SoundPlayerBase>();
			mSoundHandleTable = new Dictionary<int, SoundPlayerBase>();
			mGroupTable = new Dictionary<string, SoundGroupBase>();
			foreach (SoundPlayerBase player in GetComponentsInChildren<SoundPlayerBase>()) {
				if (mSoundTable.ContainsKey(player.name)) continue;	// the first of a name wins
				mSoundTable.Add(player.name, player);
				mSoundHandleTable.Add(mSoundHandleTable.Count, player);
			}
			foreach (SoundGroupBase group in GetComponentsInChildren<SoundGroupBase>()) {
				if (!mGroupTable.ContainsKey(group.name)) mGroupTable.Add(group.name, group);
			}
		}

		protected bool OutSoundPlayer(string name, out SoundPlayerBase result)
		{
			return SoundTable.TryGetValue(name, out result);
		}

		protected bool OutSoundGroup(string name, out SoundGroupBase result)
		{
			Collect();
			return mGroupTable.TryGetValue(name, out result);
		}

		private int HandleOf(SoundPlayerBase player)
		{
			foreach (KeyValuePair<int, SoundPlayerBase> pair in SoundHandleTable) {
				if (pair.Value == player) return pair.Key;
			}
			return -1;
		}

		public int PlayByOrder(string name)
		{
			return PlayByOrder(name, 0);
		}

		// Plays the cue by its play preset; returns its handle, or -1 for an unknown cue.
		public int PlayByOrder(string name, int order)
		{
			SoundPlayerBase player;
			if (!OutSoundPlayer(name, out player)) return -1;
			player.PlayByOrder(order);
			return HandleOf(player);
		}

		// Stops the cue by its stop preset; an idle cue is left alone.
		public void StopByOrder(string name, int order)
		{
			SoundPlayerBase player;
			if (OutSoundPlayer(name, out player)) player.StopByOrder(order);
		}

		// Stops the cue at once.
		public void Stop(string name)
		{
			SoundPlayerBase player;
			if (OutSoundPlayer(name, out player)) player.StopNow();
		}

		public bool IsPlaying(string name)
		{
			SoundPlayerBase player;
			return OutSoundPlayer(name, out player) && player.IsPlaying();
		}

		public bool IsPause(string name)
		{
			SoundPlayerBase player;
			return OutSoundPlayer(name, out player) && player.IsPause();
		}
	}
}
