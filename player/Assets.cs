using System.Collections.Generic;
using cynotor;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	// The project's Resources assets, in their plainest working form.
	public static class Assets
	{
		public static void Register()
		{
			Resources.Register("cynotor/Script/IslandProgressData", ScriptableObject.CreateInstance<IslandProgressData>());
			Resources.Register("cynotor/Script/IslandStageDataList", StageList());
			Resources.Register("cynotor/Script/RankTitleList", RankTitles());
			Resources.Register("submit/Prefabs/SUB_Fade", SubFade());
			GameObject particle = Make.Obj("FairyDeadParticle");
			particle.AddComponent<ParticleSystem>();
			Resources.Register("cynotor/Prefabs/Particle/FairyDeadParticle", Make.Prefab(particle));
		}

		// The screen fade of the logo: a root, and under it the fade with its image and loading mark.
		static GameObject SubFade()
		{
			GameObject root = Make.UI("SUB_Fade", null, 320f, 480f, 640f, 960f);
			GameObject fade = Make.UI("Fade", root.transform, 320f, 480f, 640f, 960f);
			fade.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
			GameObject loading = Make.UI("Loading", fade.transform, 560f, 80f, 60f, 60f);
			loading.AddComponent<Image>().sprite = Make.Sprite("loading", 60f, 60f);
			loading.AddComponent<submit.Rot>();
			Make.Add<submit.Fade>(fade, new { fadeColor = Color.black, fadeTime = 0.5f, loadingObj = loading });
			return Make.Prefab(root);
		}

		static RankTitleList RankTitles()
		{
			var list = ScriptableObject.CreateInstance<RankTitleList>();
			list.RankTitleData = new[] {
				new RankTitleSet { TitleSprite = Make.Sprite("rank_archmage"), RankPoint = 30 },
				new RankTitleSet { TitleSprite = Make.Sprite("rank_mage"), RankPoint = 15 },
				new RankTitleSet { TitleSprite = Make.Sprite("rank_adept"), RankPoint = 5 },
				new RankTitleSet { TitleSprite = Make.Sprite("rank_novice"), RankPoint = 0 },
			};
			return list;
		}

		// A wave: the moves allowed, the board at the start and the board that clears it.
		public static PuzzleWaveData Wave(int dragCount, int[] start, int[] clear)
		{
			GameObject go = Make.Obj("Wave");
			PuzzleWaveData wave = go.AddComponent<PuzzleWaveData>();
			wave.DragCount = dragCount;
			wave.StartPlacementData = Placement(go, "Start", start);
			wave.CleartPlacementData = Placement(go, "Clear", clear);
			Make.Prefab(go);
			return wave;
		}

		public static PuzzlePlacementData Placement(GameObject parent, string name, int[] places)
		{
			PuzzlePlacementData data = Make.Obj(name, parent == null ? null : parent.transform).AddComponent<PuzzlePlacementData>();
			data.PlaceList = new List<int>(places);
			return data;
		}

		// Waves that one swap clears: a square (slots 1 and 2), a star (slots 2 and 4), a hexagon (slots 3 and 4).
		static PuzzleWaveData Square(int drags) { return Wave(drags, new[] { 0, 2, 1, 3 }, new[] { 0, 1, 2, 3 }); }
		static PuzzleWaveData Star(int drags) { return Wave(drags, new[] { 0, 4, 2, 1, 3 }, new[] { 0, 2, 4, 1, 3 }); }
		static PuzzleWaveData Hexagon(int drags) { return Wave(drags, new[] { 0, 1, 2, 4, 3, 5 }, new[] { 0, 1, 2, 3, 4, 5 }); }

		static IslandStageDataSet Stage(string name, IslandStageElementType element, IslandStageModeType mode, float time, params PuzzleWaveData[] waves)
		{
			return new IslandStageDataSet { StageName = name, Mode = mode, Element = element, TimeLimit = time, WaveData = new List<PuzzleWaveData>(waves) };
		}

		// Three stages an area, in map order: the fire forest (water magic), the ice mountain (flame), the light tree.
		// Stage 0 is also read by the endless modes.
		static IslandStageDataList StageList()
		{
			const IslandStageElementType water = IslandStageElementType.WATER, flame = IslandStageElementType.FLAME, light = IslandStageElementType.LIGHT;
			const IslandStageModeType puzzle = IslandStageModeType.PUZZLE, speed = IslandStageModeType.TIMEATTACK;
			var list = ScriptableObject.CreateInstance<IslandStageDataList>();
			list.IslandStageDataTable = new[] {
				Stage("Smoke Trail", water, puzzle, 60f, Square(2)),
				Stage("Ash Grove", water, speed, 30f, Square(2), Star(2)),
				Stage("Burning Heart", water, puzzle, 60f, Square(2), Star(2), Hexagon(2)),
				Stage("Frozen Foot", flame, speed, 30f, Square(2)),
				Stage("Snow Pass", flame, puzzle, 60f, Star(2), Square(2)),
				Stage("Glacier Peak", flame, speed, 40f, Square(2), Star(2), Hexagon(2)),
				Stage("Root Gate", light, puzzle, 60f, Hexagon(2)),
				Stage("Bright Bough", light, speed, 30f, Star(2), Hexagon(2)),
				Stage("Crown of Light", light, puzzle, 60f, Square(2), Star(2), Hexagon(2)),
			};
			return list;
		}
	}
}
