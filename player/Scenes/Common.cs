/*
 * Builds the manager objects that several scenes share: a GameManager with its fader and debug
 * log, an InputManager, a SoundManager holding BGM and SE cue groups, a RankingManager and, unless
 * asked not to, a main camera. Each cue name in the two lists becomes a child object with an
 * AudioSource holding a silent clip and a SoundPlayer. Managers returns the GameManager so that a
 * scene can set more of its values.
 */
using cynotor;
using UnityEngine;

namespace Player
{
	// Pieces several scenes hold.
	public static partial class Scenes
	{
		/// <summary>
		/// Each name becomes a cue object under SoundManager/BGM.
		/// </summary>
		static readonly string[] BGMCues = {
			BGMList.IslandInGameBGM, BGMList.InGameBGM, BGMList.OpeningDemoBGM, BGMList.StageSelectBeforeClearBGM,
			BGMList.IslandFireIslandClearedBGM, BGMList.IslandIceIslandClearedBGM, BGMList.IslandTreeIslandClearedBGM,
		};

		static readonly string[] SECues = {
			SEList.UITouch, SEList.UICancel, SEList.TitleBookAppear, SEList.InGameNodeSelect, SEList.InGameNodeOverlap,
			SEList.InGameGameOver, SEList.InGameClear, SEList.InGameTurnThePage, SEList.InGameCloseBook, SEList.InGameStart,
			SEList.IslandZoom, SEList.InGameIslandLevelClear, SEList.InGameVertexAppear, SEList.IslandLineExpand,
			SEList.IslandMagicWhiteOut, SEList.EndingZoomOut, SEList.EndingTitleFade, SEList.TitleEnv,
			SEList.IslandFireIslandBefore, SEList.IslandFireIslandAfter, SEList.IslandIceIslandBefore, SEList.IslandIceIslandAfter,
			SEList.IslandTreeIslandBefore, SEList.IslandTreeIslandAfter, SEList.IslandYggdrasilRebirth, SEList.TitleAdditiveEnv,
			SEList.IslandBirdsTweetFar, SEList.IslandBirdsTweetNear, SEList.IslandMagicLineExpand,
		};

		// The managers that live on across scenes; a scene entered later holds copies that remove themselves.
		public static GameManager Managers(IslandModeManager island = null, bool camera = true)
		{
			GameObject gm = Make.Obj("GameManager");
			// The GameManager gets the scene names it moves between and a 20 second demo timer.
			GameManager manager = Make.Add<GameManager>(gm, new {
				IslandMode = island, mSceneOpening = "Opening", mSceneTitle = TitleName, mSceneInGame = "InGame",
				mDemoTimer = new GameTimer(20f),
			});
			Make.Add<Fader>(gm, new { mColor = Color.black, mFadeTime = 0.5f });
			gm.AddComponent<DebugLogManager>();

			Make.Add<InputManager>(Make.Obj("InputManager"));

			GameObject sound = Make.Obj("SoundManager");
			sound.AddComponent<SoundManager>();
			sound.AddComponent<SoundController>();
			// BGM cues are 60 second clips that fade over 0.5 seconds; SE cues are 1 second clips
			// with no fade.
			Cues(sound.transform, "BGM", BGMCues, 60f, 0.5f);
			Cues(sound.transform, "SE", SECues, 1f, 0f);

			Make.Add<RankingManager>(Make.Obj("RankingManager"));

			// Passing camera as false builds the managers without a camera.
			if (camera) MainCamera(-10f).AddComponent<CameraManagar>();
			return manager;
		}

		// The camera tagged MainCamera, looking at the z = 0 plane from z.
		static GameObject MainCamera(float z)
		{
			GameObject cam = Make.Obj("Main Camera", null, 0f, 0f, z);
			// The tag lets Camera.main find this camera, which Program uses to map world positions
			// to the screen.
			cam.tag = "MainCamera";
			Make.Add<Camera>(cam, new { fieldOfView = 51.3f });
			return cam;
		}

		// A group of cues, each a SoundPlayer with a silent clip; names with "loop" or "_lp" loop.
		static void Cues(Transform parent, string group, string[] names, float length, float fadeTime)
		{
			GameObject g = Make.Obj(group, parent);
			g.AddComponent<SoundGroup>();
			foreach (string name in names)
			{
				GameObject cue = Make.Obj(name, g.transform);
				AudioSource source = cue.AddComponent<AudioSource>();
				// "bgm_lp" loops, and so does any name containing "loop".
				bool loop = name.Contains("loop") || name.EndsWith("_lp");
				// The sample count is seconds times 44100, mono at 44100 Hz: a 1 second SE clip
				// holds 44100 samples, and a looping cue is always 30 seconds long.
				source.clip = AudioClip.Create(name, (int)((loop ? 30f : length) * 44100), 1, 44100, false);
				source.loop = loop;
				// The property name fadeTime selects the SoundPlayer field of that name through
				// Make.Set.
				Make.Add<SoundPlayer>(cue, new { fadeTime });
			}
		}
	}
}
