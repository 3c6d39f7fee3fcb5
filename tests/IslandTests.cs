using cynotor;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class IslandTests
	{
		// The title with island progress saved by an earlier run.
		static void Boot(params (string key, int value)[] prefs)
		{
			Play.Boot(Scenes.TitleName);
			foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
			if (prefs.Length > 0) Game.Boot(Scenes.TitleName);
			Play.Do("wait 1");
		}

		static readonly (string, int)[] FireForestCleared = { (PrefKeys.ProgressWater, 3), (PrefKeys.ProgressAreaClear, 2) };

		[Fact]
		public void StageSelectOpensOnTheFirstUnclearedAreaAndBacksOutToTheTitle()
		{
			Boot(FireForestCleared);
			string map = Play.Do("click IslandButton", "wait 2", "look");
			Assert.Contains("IslandMap/IceMountain (345,480): tappable", map);     // the camera is on the second area
			Assert.Matches("IceMountain/IcePin1 \\(.*\\): sprite pin\n", map);                 // drawn, not yet tappable
			Assert.Equal(GameManager.MODE.ISLAND, GameManager.NowMode);

			Vector3 before = Camera.main.transform.position;
			Play.Do("drag 100 200 500 200", "wait 2");
			Vector3 after = Camera.main.transform.position;
			Assert.True(after.x < before.x);
			Assert.Equal(-1.5f, after.x, 3);                                       // held at the edge of the range

			string area = Play.Do("tap IceMountain", "wait 1.5", "look");
			Assert.Contains("IslandMap/IceMountain/IcePin1 (203,397): sprite pin, tappable", area);
			Assert.DoesNotContain("IslandMap/FireForest (", area);
			Assert.Contains("env_falls_before", area);

			string select = Play.Do("click IslandBackButton", "wait 1.5", "look");
			Assert.Contains("IslandMap/FireForest (", select);
			Assert.DoesNotContain("IcePin1 (203,397): sprite pin, tappable", select);

			string title = Play.Do("click IslandBackButton", "wait 3", "look");
			Assert.Contains("Canvas/Dock/TitleDock/IslandButton (320,360): button", title);
			Assert.DoesNotContain("IslandMap/FireForest (", title);
			Assert.DoesNotContain("IcePin1", title);
			Assert.Equal(GameManager.MODE.NONE, GameManager.NowMode);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void APinOpensTheStageWindowAndGoStartsTheStage()
		{
			Boot((PrefKeys.ProgressWater, 1));
			Play.Do("click IslandButton", "wait 2", "tap FireForest", "wait 1.5");
			string cleared = Play.Do("tap FirePin1", "wait 1", "look StageSelectWindow");
			Assert.Contains("AreaName (320,620): text \"Fire Forest\"", cleared);
			Assert.Contains("StageName (320,560): text \"Smoke Trail\"", cleared);
			Assert.Contains("WaveCount (320,490): image 1_wave", cleared);
			Assert.Contains("ClearedMark (320,420): text \"Cleared\"", cleared);
			Assert.False(InputManager.I.isEnabled);

			Assert.DoesNotContain("StageSelectWindow", Play.Do("click CancelButton", "wait 1", "look"));
			Assert.True(InputManager.I.isEnabled);

			string next = Play.Do("tap FirePin2", "wait 1", "look StageSelectWindow");
			Assert.Contains("StageName (320,560): text \"Ash Grove\"", next);
			Assert.Contains("WaveCount (320,490): image 2_waves", next);
			Assert.DoesNotContain("Cleared", next);
			Play.Do("click GoButton", "wait 5");
			Assert.Equal("InGame", Application.loadedLevelName);
			Assert.Equal(GameManager.MODE.ISLAND, GameManager.NowMode);
			Assert.Equal(1, GameManager.instance.SelectedStageNumber);
			Assert.Empty(Engine.errors);
		}

		static IslandProgressData Progress() { return Resources.Load<IslandProgressData>("cynotor/Script/IslandProgressData"); }

		[Fact]
		public void EachElementCountsItsStagesUpToItsStageCount()
		{
			Boot();
			IslandProgressData data = Progress();
			for (int i = 1; i <= 3; i++)
			{
				Assert.True(data.AddClearedStage(IslandStageElementType.WATER));
				Assert.Equal(i, PlayerPrefs.GetInt(PrefKeys.ProgressWater, -1));
			}
			Assert.False(data.AddClearedStage(IslandStageElementType.WATER));   // three stages hold the water element
			Assert.Equal(3, data.GetClearedStage(IslandStageElementType.WATER));
			Assert.Equal(3, PlayerPrefs.GetInt(PrefKeys.ProgressWater, -1));
			Assert.True(data.AddClearedStage(IslandStageElementType.FLAME));
			Assert.True(data.AddClearedStage(IslandStageElementType.LIGHT));
			Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.ProgressFlame, -1));
			Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.ProgressLight, -1));

			Game.Boot(Scenes.TitleName);                                          // a later start reads them back
			Assert.Equal(3, Progress().GetClearedStage(IslandStageElementType.WATER));
			Assert.Equal(1, Progress().GetClearedStage(IslandStageElementType.FLAME));
		}

		[Fact]
		public void AnAreaBitIsSetOnlyWhenAllItsStagesAreClearedAndUnlocksTheNextArea()
		{
			Boot((PrefKeys.ProgressWater, 2), (PrefKeys.ProgressFlame, 3));
			IslandProgressData data = Progress();
			Assert.False(data.SetAreaCleared(IslandStageElementType.WATER));
			Assert.Equal(0, PlayerPrefs.GetInt(PrefKeys.ProgressAreaClear, 0));
			Assert.True(data.SetAreaCleared(IslandStageElementType.FLAME));
			Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.ProgressAreaClear, 0));    // bit 0: flame
			data.AddClearedStage(IslandStageElementType.WATER);
			Assert.True(data.SetAreaCleared(IslandStageElementType.WATER));
			Assert.Equal(3, PlayerPrefs.GetInt(PrefKeys.ProgressAreaClear, 0));    // bit 1: water
			Assert.True(data.IsAreaCleared(IslandStageElementType.WATER));
			Assert.False(data.IsAreaCleared(IslandStageElementType.LIGHT));
			Assert.Equal(2, data.GetClearedArea());

			// The map: the fire forest (water) is open from the start, the ice mountain (flame) after it, the light tree after both.
			Boot();
			Assert.Equal(new[] { true, false, false }, PinsShown());
			Boot((PrefKeys.ProgressAreaClear, 1));
			Assert.Equal(new[] { true, false, false }, PinsShown());
			Boot((PrefKeys.ProgressAreaClear, 2));
			Assert.Equal(new[] { true, true, false }, PinsShown());
			Boot((PrefKeys.ProgressAreaClear, 3));
			Assert.Equal(new[] { true, true, true }, PinsShown());
		}

		// Whether each area shows its first pin on the area select.
		static bool[] PinsShown()
		{
			string look = Play.Do("click IslandButton", "wait 2", "look IslandMap");
			return new[] { look.Contains("FirePin1 ("), look.Contains("IcePin1 ("), look.Contains("LightPin1 (") };
		}

		[Fact]
		public void TheAllClearNeedsEveryAreaAndOpensTheWholeMap()
		{
			Boot((PrefKeys.ProgressWater, 3), (PrefKeys.ProgressFlame, 3), (PrefKeys.ProgressLight, 3), (PrefKeys.ProgressAreaClear, 3));
			IslandProgressData data = Progress();
			Assert.False(data.SetAllCleared());
			Assert.Equal(0, PlayerPrefs.GetInt(PrefKeys.ProgressAllClear, 0));
			data.SetAreaCleared(IslandStageElementType.LIGHT);
			Assert.True(data.SetAllCleared());
			Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.ProgressAllClear, 0));

			Game.Boot(Scenes.TitleName);
			Assert.True(Progress().IsAllCleared());
			string map = Play.Do("wait 1", "click IslandButton", "wait 2", "look");
			Assert.Equal(new Vector3(0f, 0f, -12f), Camera.main.transform.position);   // the area select over the whole map
			Assert.Contains("sounds: m00_stageSelect-before_magic_intro_loop_sus, env_breeze_w_a_01_lp, env_birds_after_w_a_01_lp", map);
		}
	}
}
