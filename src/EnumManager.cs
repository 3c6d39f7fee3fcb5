/*
 * Lists the game's flow states and its magic kinds as enums numbered from zero, each ending in
 * ENUM_MAX.
 */
using System;

namespace cynotor
{
	#region Game state
	[Serializable]
	public enum eGAME_STATE
	{
		/// <summary>どうしましょう？の待ち時間</summary>
		WAIT = 0,

		/// <summary>どうしましょう？</summary>
		START_POPUP,
		START_POPUP_WAIT,

		/// <summary>トレースゲーム開始</summary>
		START,

		/// <summary>トレースクリア</summary>
		CLEAR,
		CLEAR_WAIT,

		/// <summary>ゲームオーバー</summary>
		GAME_OVER,
		GAME_OVER_WAIT,

		/// <summary>魔導書</summary>
		RESULT,
		RESULT_LAST_ANSWER,		// 残りの正解フォルダ確認
		SCENE_CHANGE_DELAY,		// シーン移行時のクリック禁止猶予時間

		/// <summary>開始演出</summary>
		START_WAIT,

		/// <summary>魔導書演出</summary>
		BOOK_WAIT,

		/// <summary>魔法の島演出</summary>
		ISLAND_END,

		/// <summary>魔法の島侵入前同意文書</summary>
		ISLAND_CLEAR,

		/// <summary>
		/// Equals 15, the number of states above it, because the values run from WAIT = 0 without
		/// gaps.
		/// </summary>
		ENUM_MAX
	}
	#endregion


	#region Magic
	public enum eMagic
	{
		//ゲーム内属性
		FIRE = 0,
		WATER,
		LIGHT,

		//風属性
		WIND,

		/// <summary>
		/// Equals 4, the number of magic kinds above it, for the same reason.
		/// </summary>
		ENUM_MAX
	}
	#endregion
}
