/*
 * Calls RankingManager.AddRanking directly and reads the outcome from PlayerPrefs. A table has
 * three slots per mode, stored under the score and name keys with the mode's name and the slot
 * index appended. The player name comes from the PlayerName pref at the time of each call.
 */
using System.Linq;
using cynotor;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class RankingTests
	{
		[Fact]
		public void AddRankingInsertsBeforeTheFirstLowerScoreAndKeepsTheMaximum()
		{
			Play.Boot(Player.Scenes.TitleName);
			RankingManager ranking = RankingManager.instance;
			PlayerPrefs.SetString(PrefKeys.PlayerName, "Ann");
			// True means the score took first place: 5 here and later 9. The calls with 3 and the
			// tied 5 land lower and return false.
			Assert.True(ranking.AddRanking(5));
			Assert.False(ranking.AddRanking(3));
			Assert.False(ranking.AddRanking(5));    // a tie goes below
			Assert.False(ranking.AddRanking(1));    // the table is full of higher scores
			PlayerPrefs.SetString(PrefKeys.PlayerName, "Bo");
			Assert.True(ranking.AddRanking(9));
			// Trace: 5; then 5,3; the tie puts the new 5 under the old one, giving 5,5,3; 1 fits
			// nowhere; 9 pushes the 3 out, giving 9,5,5. The -1 default tells a missing key from a
			// stored score.
			Assert.Equal(new[] { 9, 5, 5 }, new[] { 0, 1, 2 }.Select(i => PlayerPrefs.GetInt("cynotor_RankingScoreTimeAttack" + i, -1)));
			Assert.Equal("Bo", PlayerPrefs.GetString("cynotor_RankingNameTimeAttack0", ""));
			Assert.Equal(-1, PlayerPrefs.GetInt("cynotor_RankingScoreTimeAttack3", -1));
		}

		[Fact]
		public void TheRankingHeaderFollowsTheMode()
		{
			Play.Boot(Player.Scenes.TitleName);
			// Changing the mode field switches the keys from TimeAttack to Puzzle, so only the
			// Puzzle slot 0 receives the 4.
			Play.SetStatic(typeof(GameManager), "mMode", GameManager.MODE.ENDLESS_PUZZLE);
			RankingManager.instance.AddRanking(4);
			Assert.Equal(4, PlayerPrefs.GetInt("cynotor_RankingScorePuzzle0", 0));
			Assert.Equal(0, PlayerPrefs.GetInt("cynotor_RankingScoreTimeAttack0", 0));
		}
	}
}
