/*
 * Plays the title scene and its windows end to end. It covers the logos, the layer matrix,
 * entering an endless mode, the options, help, credit and ranking windows, and deleting data. It
 * also checks the plain rules for cleaning names and choosing rank titles. Tests that need saved
 * values use BootWith: a first boot readies PlayerPrefs, the callback writes keys or opens this
 * instance's file, and a second boot starts on those values. xUnit builds a new instance for each
 * test, so each test gets its own file, which Dispose removes afterwards.
 */
using System;
using System.IO;
using cynotor;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class TitleTests : IDisposable
	{
		const string Title = "scene " + Scenes.TitleName;
		/// <summary>
		/// Per instance, so its random name differs for each test method. It is only used when a
		/// test opens it, as the sound test does to survive a restart.
		/// </summary>
		readonly string file = Path.Combine(Path.GetTempPath(), "prefs-" + Path.GetRandomFileName());

		/// <summary>
		/// Runs after each test. File.Delete does not throw when the test never created the file.
		/// </summary>
		public void Dispose() { File.Delete(file); }

		// Starts as Play.Boot does, on saved PlayerPrefs: keys set by `save`, or a file a previous run wrote.
		static void BootWith(string scene, Action save)
		{
			// The first boot resets the statics and opens the shared prefs file, so `save` has a
			// store to write to. The second Game.Boot restarts the scene on what `save` left,
			// without another reset.
			Play.Boot(scene);
			save();
			Game.Boot(scene);
		}

		/// <summary>
		/// Loads the progress asset on each call, so assertions see the values the game holds in
		/// memory, not the prefs keys.
		/// </summary>
		static IslandProgressData Progress() { return Resources.Load<IslandProgressData>("cynotor/Script/IslandProgressData"); }

		// ---- the start ----

		[Fact]
		public void TheLogoShowsBothLogosCountsTheLaunchAndFadesIntoTheTitle()
		{
			Play.Boot("Logo");
			// The team logo shows at 0.5 s and the title logo at 2.3 s.
			Assert.Contains("Logo (320,480): sprite logo_team", Play.Do("wait 0.5", "look"));
			Assert.Contains("Logo (320,480): sprite logo_title", Play.Do("wait 1.8", "look"));
			// One boot counts one launch in the prefs.
			Assert.Equal(1, PlayerPrefs.GetInt("submit_launch_key_count"));
			string look = Play.Do("wait 3", "look");
			Assert.Contains(Title, look);
			Assert.Contains("TitleDock/EndlessButton (320,440): button", look);
			// By 5.3 s the fade object is gone from the title.
			Assert.DoesNotContain("SUB_Fade", look);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void ATapSkipsTheLogos()
		{
			Play.Boot("Logo");
			// The tap at 0.2 s brings the title by 1.4 s, against 5.3 s without it.
			Assert.Contains(Title, Play.Do("wait 0.2", "tap 320 480", "wait 1.2", "look"));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void TheTitleBootsWithItsAmbienceTheSavedMuteFlagsAndTheSavedProgress()
		{
			// SE at 0 must mute the breeze ambience while the BGM group stays on. Flame progress 1
			// must reach the loaded asset.
			BootWith("Logo", () => { PlayerPrefs.SetInt("cynotor_SE", 0); PlayerPrefs.SetInt("cynotor_ProgressFlame", 1); });
			string look = Play.Do("wait 5", "look");
			Assert.Contains(Title, look);
			Assert.Contains("sounds: env_breeze_w_a_01_lp (muted)", look);
			Assert.False(Sound.Controller.GetSoundGroup("BGM").Mute);
			Assert.Equal(1, Progress().GetClearedStage(IslandStageElementType.FLAME));
			Assert.Empty(Engine.errors);
		}

		// A probe for trigger contacts, on a layer.
		class Contact : MonoBehaviour
		{
			/// <summary>
			/// Counts OnTriggerEnter2D calls on this object.
			/// </summary>
			public int enters;
			void OnTriggerEnter2D(Collider2D other) { enters++; }
		}

		/// <summary>
		/// Each probe sits at y 100. Only the trigger probe gets a Rigidbody2D, so a pair is one
		/// trigger body plus one static collider. Two default circles of radius 0.5 placed 0.2
		/// apart overlap.
		/// </summary>
		static Contact Probe(int layer, float x, bool trigger)
		{
			var go = new GameObject("Probe") { layer = layer };
			go.transform.position = new Vector3(x, 100f, 0f);
			go.AddComponent<CircleCollider2D>().isTrigger = trigger;
			if (trigger) go.AddComponent<Rigidbody2D>();
			return go.AddComponent<Contact>();
		}

		[Fact]
		public void TheTitlesLayerMatrixKeepsWaterAndUIFromTouching()
		{
			Play.Boot(Scenes.TitleName);
			Play.Do("wait 0.1");
			// This pair at x 100 overlaps, but Water and UI must not meet, so neither script
			// counts an enter.
			Contact water = Probe(LayerMask.NameToLayer("Water"), 100f, true), ui = Probe(LayerMask.NameToLayer("UI"), 100.2f, false);
			// This pair on the default layer sits 10 units from the first pair, too far for any
			// cross contact.
			Contact a = Probe(0, 110f, true), b = Probe(0, 110.2f, false);
			// One more step of play lets physics detect the new overlaps.
			Play.Do("wait 0.1");
			Assert.Equal(0, water.enters + ui.enters);
			// A trigger contact calls OnTriggerEnter2D on both objects, so each default-layer
			// probe counts exactly one.
			Assert.Equal(1, a.enters);
			Assert.Equal(1, b.enters);
			Assert.Empty(Engine.errors);
		}

		// ---- the endless modes, from the title ----

		[Fact]
		public void TheTypeSelectWindowGoesBackOrOpensTheBookZoomsAndLoadsTheGameInThatMode()
		{
			Play.Boot(Scenes.TitleName);
			// The type select shows, the title logo fades to alpha 0, and the endless button is
			// hidden until the back button brings it back.
			string look = Play.Do("wait 0.5", "click EndlessButton", "wait 1", "look");
			Assert.Contains("EndlessTypeSelectWindow/ThinkingButton (320,460): button", look);
			Assert.Contains("TitleLogo (320,760): image title_logo a=0", look);
			Assert.DoesNotContain("EndlessButton (320,440): button", look);
			Assert.Contains("EndlessButton (320,440): button", Play.Do("click EndlessBackButton", "wait 1", "look"));

			// Kept to prove that the same GameManager survives the load into InGame.
			GameManager manager = GameManager.instance;
			look = Play.Do("click EndlessButton", "wait 1", "click ThinkingButton", "wait 1", "look");
			Assert.Contains("TitleBook (320,380): sprite title_book, anim trigger Open", look);
			Assert.Contains("TitleBook/BookPages", look);
			Assert.Contains("TitleCameraRig (320,480): anim trigger Zoom", look);
			Assert.DoesNotContain("env_breeze", look);
			Assert.Empty(Engine.errors);
			// The book and zoom animations hold the title 1.5 s longer, and InGame is loaded by 2
			// s after that.
			Assert.Contains(Title, Play.Do("wait 1.5", "look"));
			Assert.Contains("scene InGame", Play.Do("wait 2", "look"));
			// ThinkingButton selects the puzzle mode.
			Assert.Equal(GameManager.MODE.ENDLESS_PUZZLE, GameManager.NowMode);
			Assert.Same(manager, GameManager.instance);
		}

		// ---- the title menus ----

		[Fact]
		public void TheSoundButtonsSwitchMuteAndSaveAndTheNextStartAppliesThem()
		{
			// Opening the test's own file inside BootWith makes the second boot read it. The same
			// call in the second boot below restores what this run saved.
			BootWith(Scenes.TitleName, () => PlayerPrefs.Open(file));
			string look = Play.Do("wait 0.5", "click OptionButton", "wait 0.5", "look OptionWindow");
			Assert.Contains("BGMButton (420,600): button, image bgm_on", look);
			Assert.Contains("SEButton (420,520): button, image se_on", look);
			// Both mutes are switched off in one go; the SE mute also mutes the breeze.
			look = Play.Do("click BGMButton", "click SEButton", "look");
			Assert.Contains("BGMButton (420,600): button, image bgm_off", look);
			Assert.Contains("SEButton (420,520): button, image se_off", look);
			Assert.Contains("env_breeze_w_a_01_lp (muted)", look);
			Assert.True(Sound.Controller.GetSoundGroup("BGM").Mute);
			// A second BGM click turns music back on. The prefs then hold 1 for on and 0 for off.
			Assert.Contains("bgm_on", Play.Do("click BGMButton", "look OptionWindow"));
			Assert.False(Sound.Controller.GetSoundGroup("BGM").Mute);
			Assert.Equal(1, PlayerPrefs.GetInt("cynotor_BGM"));
			Assert.Equal(0, PlayerPrefs.GetInt("cynotor_SE"));
			Play.Do("quit");

			// After the quit, a new start on the same file applies the saved flags: breeze muted,
			// SE off, BGM on.
			BootWith(Scenes.TitleName, () => PlayerPrefs.Open(file));
			look = Play.Do("wait 0.5", "click OptionButton", "wait 0.5", "look");
			Assert.Contains("env_breeze_w_a_01_lp (muted)", look);
			Assert.Contains("SEButton (420,520): button, image se_off", look);
			Assert.Contains("BGMButton (420,600): button, image bgm_on", look);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void TheNameTypedInTheOptionsIsCleanedSavedAndUsedByTheNextRankingEntry()
		{
			Play.Boot(Scenes.TitleName);
			string look = Play.Do("wait 0.5", "click OptionButton", "wait 0.5", "look OptionWindow");
			// Before any typing, the field shows the default name.
			Assert.Contains("NameField (320,690): input \"Dratetia\"", look);
			// Typing and closing the options stores "Bo", which AddRanking then reads as the
			// entry's name.
			Play.Do("type NameField Bo", "click OptionCloseButton", "wait 0.5");
			RankingManager.instance.AddRanking(12);
			look = Play.Do("click RankingButton", "wait 0.5", "look RankingWindow");
			Assert.Contains("RankName1 (320,640): text \"Bo\"", look);
			Assert.Contains("RankScore1 (480,640): text \"12\"", look);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void TheRankingWindowShowsTheBestThreeOfAModeWithTheirRankTitles()
		{
			// Seeds three time-attack entries and one puzzle entry.
			BootWith(Scenes.TitleName, () =>
			{
				string[] names = { "Ann", "Bo", "Cy" };
				int[] scores = { 32, 16, 3 };
				for (int i = 0; i < 3; i++)
				{
					PlayerPrefs.SetString("cynotor_RankingNameTimeAttack" + i, names[i]);
					PlayerPrefs.SetInt("cynotor_RankingScoreTimeAttack" + i, scores[i]);
				}
				PlayerPrefs.SetString("cynotor_RankingNamePuzzle0", "Di");
				PlayerPrefs.SetInt("cynotor_RankingScorePuzzle0", 6);
			});
			// Back from the island map the mode is NONE; the button opens the speed mode's table.
			Play.Do("wait 0.5", "click IslandButton", "wait 2", "click IslandBackButton", "wait 3");
			string look = Play.Do("click RankingButton", "wait 0.5", "look RankingWindow");
			// Scores map to titles through the rank list: 32 gives archmage, 16 gives mage and 3
			// gives novice.
			Assert.Contains("ModeName (320,760): text \"TimeAttack Mode\"", look);
			Assert.Contains("RankTitle1 (150,640): image rank_archmage", look);
			Assert.Contains("RankName1 (320,640): text \"Ann\"", look);
			Assert.Contains("RankScore1 (480,640): text \"32\"", look);
			Assert.Contains("RankTitle2 (150,520): image rank_mage", look);
			Assert.Contains("RankName3 (320,400): text \"Cy\"", look);
			Assert.Contains("RankTitle3 (150,400): image rank_novice", look);

			look = Play.Do("click RightButton", "look RankingWindow");
			Assert.Contains("ModeName (320,760): text \"Puzzle Mode\"", look);
			// The single puzzle score 6 gets adept.
			Assert.Contains("RankTitle1 (150,640): image rank_adept", look);
			Assert.Contains("RankName1 (320,640): text \"Di\"", look);
			// A slot without saved data shows the default name with score 0.
			Assert.Contains("RankName2 (320,520): text \"Dratetia\"", look);
			Assert.Contains("RankScore2 (480,520): text \"0\"", look);
			Assert.Contains("EndlessButton (320,440): button", Play.Do("click RankingCloseButton", "wait 0.5", "look"));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void HelpAndCreditOpenFromTheTitleAndFromTheOptionsAndCloseBackToWhereTheyCameFrom()
		{
			Play.Boot(Scenes.TitleName);
			string look = Play.Do("wait 0.5", "click HelpButton", "wait 0.5", "look");
			Assert.Contains("HelpWindow/HelpText", look);
			Assert.Contains("HelpWindow/HelpCloseButton (320,170): button", look);
			look = Play.Do("click HelpCloseButton", "wait 0.5", "look");
			Assert.DoesNotContain("HelpText", look);
			// With the window closed the button is gone, and the player answers the click with a
			// message containing "cannot".
			Assert.Contains("cannot", Play.Do("click HelpCloseButton"));

			Assert.Contains("CreditWindow/CreditText", Play.Do("click CreditButton", "wait 0.5", "look"));
			Assert.DoesNotContain("CreditText", Play.Do("click CreditCloseButton", "wait 0.5", "look"));

			Play.Do("click OptionButton", "wait 0.5");
			// Opened from the options, credit hides the option window, and closing credit returns
			// to it; help behaves the same in the next two lines.
			look = Play.Do("click OptionCreditButton", "wait 1", "look");
			Assert.Contains("CreditWindow/CreditText", look);
			Assert.DoesNotContain("NameField", look);
			look = Play.Do("click CreditCloseButton", "wait 1", "look");
			Assert.Contains("OptionWindow/NameField", look);
			Assert.Contains("HelpWindow/HelpText", Play.Do("click OptionHelpButton", "wait 1", "look"));
			Assert.Contains("OptionWindow/NameField", Play.Do("click HelpCloseButton", "wait 1", "look"));
			Assert.DoesNotContain("NameField", Play.Do("click OptionCloseButton", "wait 0.5", "look"));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void DeletingTheDataAsksFirstNoKeepsTheIslandProgressYesZeroesIt()
		{
			BootWith(Scenes.TitleName, () =>
			{
				PlayerPrefs.SetInt("cynotor_ProgressWater", 3);
				PlayerPrefs.SetInt("cynotor_ProgressFlame", 1);
				PlayerPrefs.SetInt("cynotor_ProgressAreaClear", 2);
			});
			Play.Do("wait 0.5", "click OptionButton", "wait 0.5");
			Assert.Contains("ConfirmWindow/ConfirmText (320,600): text \"Delete the island progress?\"", Play.Do("click DeleteDataButton", "wait 1", "look"));
			// No returns to the options and leaves Water at 3, both in the prefs and in the asset,
			// with the seeded area-clear value still marking Water cleared.
			Assert.Contains("OptionWindow/NameField", Play.Do("click ConfirmNoButton", "wait 1", "look"));
			Assert.Equal(3, PlayerPrefs.GetInt("cynotor_ProgressWater"));
			Assert.Equal(3, Progress().GetClearedStage(IslandStageElementType.WATER));
			Assert.True(Progress().IsAreaCleared(IslandStageElementType.WATER));

			Assert.Contains("OptionWindow/NameField", Play.Do("click DeleteDataButton", "wait 1", "click ConfirmYesButton", "wait 1", "look"));
			// Yes writes 0 under each of the five progress keys. The -1 default makes a missing
			// key fail the check.
			foreach (string key in new[] { "Flame", "Water", "Light", "AreaClear", "AllClear" })
				Assert.Equal(0, PlayerPrefs.GetInt("cynotor_Progress" + key, -1));
			Assert.Equal(0, Progress().GetClearedStage(IslandStageElementType.WATER));
			Assert.False(Progress().IsAreaCleared(IslandStageElementType.WATER));
			Assert.Empty(Engine.errors);
		}

		// ---- the rules ----

		[Fact]
		public void ANameKeepsOnlyLettersDigitsAndSpacesAndAnEmptyOneIsTheDefault()
		{
			Play.Boot(Scenes.TitleName);
			Play.Do("wait 0.5", "click OptionButton", "wait 0.5");
			PlayerNameChecker checker = Game.Find("NameField").GetComponent<PlayerNameChecker>();
			// "Al!ce 9_" loses the ! and the _, keeping letters, the digit and the space: "Alce
			// 9".
			checker.CheckPlayerName("Al!ce 9_");
			Assert.Equal("Alce 9", PlayerPrefs.GetString("cynotor_PlayerName"));
			Assert.Contains("input \"Alce 9\"", Play.Do("look NameField"));
			// An empty name falls back to the default.
			checker.CheckPlayerName("");
			Assert.Equal("Dratetia", PlayerPrefs.GetString("cynotor_PlayerName"));
			// é and ü do not count as letters, and the hyphen is dropped, so nothing is left and
			// the default is stored.
			checker.CheckPlayerName("é-ü");
			Assert.Equal("Dratetia", PlayerPrefs.GetString("cynotor_PlayerName"));
		}

		[Fact]
		public void TheArrowsAndFlicksSwitchTheRankingModeAndOnlyTheWayToTheOtherModeIsShown()
		{
			Play.Boot(Scenes.TitleName);
			// The window opens on time attack, with only the arrow toward puzzle shown.
			string look = Play.Do("wait 0.5", "click RankingButton", "wait 0.5", "look RankingWindow");
			Assert.Contains("RightButton", look);
			Assert.DoesNotContain("LeftButton", look);
			Assert.Contains("TimeAttack Mode", Play.Do("flick 100 480 400 480", "look RankingWindow"));    // nothing further left
			// A leftward flick moves to puzzle, swaps which arrow shows and also sets
			// GameManager.NowMode.
			look = Play.Do("flick 400 480 100 480", "look RankingWindow");
			Assert.Contains("Puzzle Mode", look);
			Assert.Contains("LeftButton", look);
			Assert.DoesNotContain("RightButton", look);
			Assert.Equal(GameManager.MODE.ENDLESS_PUZZLE, GameManager.NowMode);
			Assert.Contains("Puzzle Mode", Play.Do("drag 400 480 100 480", "look RankingWindow"));    // a slow drag is no flick
			Assert.Contains("TimeAttack Mode", Play.Do("flick 100 480 400 480", "look RankingWindow"));
			Assert.Contains("Puzzle Mode", Play.Do("click RightButton", "look RankingWindow"));
			Assert.Contains("TimeAttack Mode", Play.Do("click LeftButton", "look RankingWindow"));
			Assert.Equal(GameManager.MODE.ENDLESS_TIMEATTACK, GameManager.NowMode);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void TheRankTitleIsTheFirstWhosePointsTheScoreReaches()
		{
			Play.Boot(Scenes.TitleName);
			// GetRankTitle returns the first title whose points the score reaches. The list must
			// therefore run from the highest threshold down: 30 reaches archmage and 29 only
			// reaches mage; 5 reaches adept and 4 only novice.
			RankTitleList list = Resources.Load<RankTitleList>("cynotor/Script/RankTitleList");
			Assert.Equal("rank_archmage", list.GetRankTitle(30).TitleSprite.name);
			Assert.Equal("rank_mage", list.GetRankTitle(29).TitleSprite.name);
			Assert.Equal("rank_adept", list.GetRankTitle(5).TitleSprite.name);
			Assert.Equal("rank_novice", list.GetRankTitle(4).TitleSprite.name);
			Assert.Equal("rank_novice", list.GetRankTitle(-1).TitleSprite.name);    // below every threshold: the last
		}
	}
}
