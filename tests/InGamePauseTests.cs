/*
 * Drives the InGame scene through the pause window, the redo of a page, the share button on the
 * result and the store-review popup, reading screens through InGamePlay and what the native
 * plugins print through Native. The review tests rely on PlayerPrefs carrying over Game.Boot: each
 * Logo launch raises submit_launch_key_count, showing the popup sets it back to 0, and the answers
 * later, yes and never set submit_launch_key_state to 1, 2 and 2.
 */
using System;
using System.IO;
using cynotor;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class InGamePauseTests
	{
		// What the native plugins (share sheet, dialog, store address) print while `play` runs.
		static string Native(Action play)
		{
			// The earlier writer is kept so the finally block can point both Console.Out and
			// Game.Out back at it even when play throws; otherwise later output would keep landing
			// in this StringWriter.
			TextWriter old = Console.Out;
			var sw = new StringWriter();
			Console.SetOut(sw);
			try { play(); }
			finally { Console.SetOut(old); Game.Out = old; }
			return sw.ToString();
		}

		// A speed game with one page cleared, at its result.
		static string SpeedResult()
		{
			// On the first page Point0 and Point1 sit in each other's slots, so this one drag
			// clears it; the 2.5 s cover the clear and the page turn, so the result scores 1.
			Play.Do("drag Slot1 Slot0", "wait 2.5");
			InGamePlay.RunOutOfTime();
			return Play.Do("wait 2", "look");
		}

		// ---- jobs ----

		[Fact]
		public void PauseStopsPlayTheTimerAndTheMusicResumeGoesOnAndTitleLeaves()
		{
			InGamePlay.Start(GameManager.MODE.ENDLESS_TIMEATTACK);
			string look = Play.Do("click PauseButton", "wait 0.5", "look");
			Assert.Equal("PAUSE", InGamePlay.Text(look, "PauseWindow/PauseTitle"));
			Assert.Equal("TITLE", InGamePlay.Text(look, "PauseWindow/TitleButton"));
			Assert.Contains("sounds: m02_endless_magic_intro_loop_sus (paused)", look);
			float time = InGamePlay.Timer().GetTime();
			// The drag is refused while paused: the layout read back is still the first page, and
			// the timer keeps the reading taken before it.
			look = Play.Do("drag Slot1 Slot0", "wait 2", "look");
			Assert.Equal(new[] { 1, 0, 2, 3 }, InGamePlay.Layout(look));
			Assert.Equal(time, InGamePlay.Timer().GetTime());

			look = Play.Do("click ResumeButton", "wait 0.5", "look");
			Assert.False(InGamePlay.Shows(look, "PauseWindow"));
			// The trailing newline makes the music line end right after the track name, so the
			// (paused) mark must be gone.
			Assert.Contains("sounds: m02_endless_magic_intro_loop_sus\n", look);
			Assert.True(InGamePlay.Timer().GetTime() < time);

			// The pause and resume commands, unlike the buttons, bring the game back on the pause
			// window rather than on play.
			look = Play.Do("pause", "resume", "wait 0.5", "look");
			Assert.Equal("PAUSE", InGamePlay.Text(look, "PauseWindow/PauseTitle"));
			look = Play.Do("click TitleButton", "wait 1.5", "look");
			Assert.Contains(InGamePlay.Title, look);
			Assert.Contains("sounds: env_breeze_w_a_01_lp", look);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void RedoPutsThePageBackWithNoMovesUsed()
		{
			InGamePlay.Start(GameManager.MODE.ENDLESS_PUZZLE);
			// Swapping slots 0 and 2 does not clear the first page and spends one of its two
			// moves, so Life drops from 2 to 1.
			string look = InGamePlay.Swaps(0, 2) + Play.Do("click PauseButton", "wait 0.5", "look");
			Assert.Equal("1", InGamePlay.Text(look, "GUI/Life"));
			// Redo restores the page's starting layout and gives the spent move back.
			look = Play.Do("click RedoButton", "wait 0.5", "look");
			Assert.Equal(new[] { 1, 0, 2, 3 }, InGamePlay.Layout(look));
			Assert.Equal("2", InGamePlay.Text(look, "GUI/Life"));
			look = Play.Do("click ResumeButton", "wait 0.5") + InGamePlay.Swaps(1, 0) + Play.Do("wait 3", "look");
			Assert.Equal("-02-", InGamePlay.Text(look, "PageCount"));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void TweetSharesTheModeAndThePagesAndHoldsInputMeanwhile()
		{
			InGamePlay.Start(GameManager.MODE.ENDLESS_TIMEATTACK);
			SpeedResult();
			string look = null;
			// look is set inside the lambda so the screen and the captured native text come from
			// the same run; the retry click is refused while the filter covers it.
			string shared = Native(() => look = Play.Do("tap TweetButton", "look", "click RetryButton"));
			Assert.Contains("tweet: SPEED MODE で1ページ", shared);
			Assert.Contains("ResultWindow/TweetFilter (320,480): input filter", look);
			Assert.Contains("cannot click RetryButton: RetryButton is behind TweetFilter", look);
			Assert.False(InGamePlay.Shows(Play.Do("wait 2", "look"), "TweetFilter"));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void AfterThreeLaunchesARecordAsksForAReviewAndYesOpensTheStore()
		{
			// Play.Boot is the first launch and each Game.Boot of the Logo another, the count
			// carried over in PlayerPrefs, so it reads 3.
			Play.Boot("Logo");
			Play.Do("wait 0.1");
			for (int i = 0; i < 2; i++) { Game.Boot("Logo"); Play.Do("wait 0.1"); }
			Assert.Equal(3, PlayerPrefs.GetInt("submit_launch_key_count"));
			Play.SetStatic(typeof(GameManager), "mMode", GameManager.MODE.ENDLESS_TIMEATTACK);
			Game.Boot("InGame");
			Play.Do("wait 2.5");
			string look = null;
			// The result is a new record; with three launches counted it opens the review dialog
			// under an input filter and sets the launch count back to 0.
			string native = Native(() => look = SpeedResult() + Play.Do("wait 1", "look"));
			Assert.Equal("NEW RECORD", InGamePlay.Text(look, "NewRecord"));
			Assert.Contains("dialog: 【つくれん】 / ストリシアの救世主様 是非あなたの魔法力を 民に披露してください！ [いいだろう] [まだだ！] [いやいい]", look);
			Assert.Contains("ResultWindow/ReviewFilter (320,480): input filter", look);
			Assert.Equal(0, PlayerPrefs.GetInt("submit_launch_key_count"));

			native = Native(() => look = Play.Do("answer yes", "look"));
			Assert.Contains("OpenURL: market://details?id=com.example.stricia", native);
			Assert.DoesNotContain("dialog:", look);
			Assert.False(InGamePlay.Shows(look, "ReviewFilter"));
			Assert.Equal(2, PlayerPrefs.GetInt("submit_launch_key_state"));
			Assert.Empty(Engine.errors);
		}

		// ---- rules ----

		// Launches as the logo counts them.
		static void Launches(int n)
		{
			for (int i = 0; i < n; i++) { Game.Boot("Logo"); Play.Do("wait 0.1"); }
		}

		static submit.PopupWindow Review()
		{
			Game.Boot("InGame");
			Play.Do("wait 0.1");
			return UnityEngine.Object.FindObjectOfType<submit.PopupWindow>();
		}

		[Fact]
		public void TheReviewIsAskedOnARecordThenThreeLaunchesAfterLaterAndNeverAfterNever()
		{
			Play.Boot("Logo");
			Launches(2);
			submit.PopupWindow review = Review();
			review.DisplayPopupWindowHighScore();
			Play.Do("wait 1.2");
			Assert.False(PopupUtility.IsOpen);    // two launches are not enough

			Launches(1);
			review = Review();
			review.DisplayPopupWindow();
			Play.Do("wait 1.2");
			Assert.False(PopupUtility.IsOpen);    // before any answer only a record asks
			review.DisplayPopupWindowHighScore();
			Play.Do("tap 20 20", "wait 1.2");
			Assert.False(PopupUtility.IsOpen);    // a touch in the second before it opens cancels it
			review.DisplayPopupWindowHighScore();
			Play.Do("wait 1.2");
			Assert.True(PopupUtility.IsOpen);
			// Opening the popup resets the launch count, so launches are counted again from zero
			// before it may ask next.
			Assert.Equal(0, PlayerPrefs.GetInt("submit_launch_key_count"));
			Play.Do("answer later");
			Assert.Equal(1, PlayerPrefs.GetInt("submit_launch_key_state"));

			Launches(2);
			review = Review();
			review.DisplayPopupWindow();
			Play.Do("wait 1.2");
			Assert.False(PopupUtility.IsOpen);
			Launches(1);
			review = Review();
			review.DisplayPopupWindowHighScore();
			Play.Do("wait 1.2");
			Assert.False(PopupUtility.IsOpen);    // after later, a record no longer asks; any result does
			review.DisplayPopupWindow();
			Play.Do("wait 1.2");
			Assert.True(PopupUtility.IsOpen);
			Play.Do("answer never");
			Assert.Equal(2, PlayerPrefs.GetInt("submit_launch_key_state"));

			// After the never answer, launches no longer raise the count and neither display call
			// opens the popup.
			Launches(3);
			Assert.Equal(0, PlayerPrefs.GetInt("submit_launch_key_count"));    // no longer counted
			review = Review();
			review.DisplayPopupWindow();
			review.DisplayPopupWindowHighScore();
			Play.Do("wait 1.2");
			Assert.False(PopupUtility.IsOpen);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void PauseIsRefusedOutsidePlay()
		{
			Play.Boot("Logo");
			Play.SetStatic(typeof(GameManager), "mMode", GameManager.MODE.ENDLESS_TIMEATTACK);
			Game.Boot("InGame");
			Assert.False(InGamePlay.Shows(Play.Do("wait 1", "click PauseButton", "wait 0.5", "look"), "PauseWindow"));    // the start effect
			Assert.False(InGamePlay.Shows(Play.Do("wait 1.5", "drag Slot1 Slot0", "click PauseButton", "wait 0.5", "look"), "PauseWindow"));    // the clear
			Play.Do("wait 2");
			InGamePlay.RunOutOfTime();
			// On the result, the pause and resume commands raise no pause window and the one
			// cleared page stays as the score.
			string look = Play.Do("wait 2", "pause", "resume", "wait 0.5", "look");    // the result
			Assert.False(InGamePlay.Shows(look, "PauseWindow"));
			Assert.True(InGamePlay.Shows(look, "ResultWindow/Score"));
			Assert.Equal("1", InGamePlay.Text(look, "ResultWindow/Score"));
			Assert.True(InGamePlay.Shows(Play.Do("click PauseButton", "wait 0.5", "look"), "ResultWindow/Score"));
			Assert.Empty(Engine.errors);
		}
	}
}
