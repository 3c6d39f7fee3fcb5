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

		static IslandStageDataList StageList()
		{
			var list = ScriptableObject.CreateInstance<IslandStageDataList>();
			list.IslandStageDataTable = new[] {
				new IslandStageDataSet { StageName = "Ember Path", Mode = IslandStageModeType.PUZZLE, Element = IslandStageElementType.FLAME, TimeLimit = 60f,
					WaveData = new List<PuzzleWaveData> { Wave(2, new[] { 1, 0, 2, 3 }, new[] { 0, 1, 2, 3 }) } },
			};
			return list;
		}
	}
}
