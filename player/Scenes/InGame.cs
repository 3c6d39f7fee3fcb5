using cynotor;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		// The game: the book with the ring of points and its answer, the docks over it, the popup windows.
		// The camera looks at the origin from z -10: a world unit is 100 screen pixels, (0,0) is the screen centre.
		public static void InGame()
		{
			// A direct start keeps the mode already chosen; entered from the title, these copies remove themselves.
			Make.Set(Managers(), new { mDefaultMode = GameManager.NowMode });

			Make.Add<submit.PopupWindow>(Make.Obj("ReviewPopup"));
			Transform gui = InGameParts.Book();
			InGameParts.Puzzle();
			InGameParts.Fairies();
			InGameParts.Answer();
			InGameParts.StartPopup();

			GameObject canvas = Make.UI("Canvas", null, 320f, 480f, 640f, 960f);
			Dock dock = Make.Add<Dock>(Make.UI("Dock", canvas.transform, 320f, 480f, 640f, 960f));
			PopUpWindow popUp = PopUp(canvas.transform, dock);
			// Over the window's filters: undo and the last answer's back button work while the result waits.
			GameObject inGameDock = Make.UI("InGameDock", canvas.transform, 320f, 480f, 640f, 960f);
			Make.Set(dock, new { mDockTitle = Make.UI("TitleDock", dock.transform), mDockInGame = inGameDock, mDockIsland = Make.UI("IslandDock", dock.transform) });
			InGameParts.Docks(inGameDock, popUp, gui);
		}

		// Pause: resume, redo the page, or leave for the title (the stage select in island mode).
		public static GameObject PauseWindow(Transform stack, Dock dock)
		{
			PopUpWindow popUp = popUpWindow;
			GameObject window = Make.UI("PauseWindow", stack, 320f, 480f, 400f, 400f, false);
			Make.Text("PauseTitle", window.transform, 320f, 620f, "PAUSE");
			Make.Button("ResumeButton", window.transform, 320f, 520f, popUp.SetDepop);
			Make.Button("RedoButton", window.transform, 320f, 440f, popUp.ResetLastQuestion);
			Button title = Make.Button("TitleButton", window.transform, 320f, 360f, dock.TransitionToTitle);
			Text label = title.gameObject.AddComponent<Text>();
			Make.Add<PauseSettings>(window, new { mTextTitle = label, mInIslandTitleText = "STAGE SELECT", mInEndlessTitleText = "TITLE" });
			return window;
		}

		// Result: the pages cleared, NEW RECORD, the last answer, retry, title, and the tweet button (a sprite button tapped on screen).
		public static GameObject ResultWindow(Transform stack, Dock dock)
		{
			PopUpWindow popUp = popUpWindow;
			GameObject window = Make.UI("ResultWindow", stack, 320f, 480f, 400f, 500f, false);
			Make.Text("ResultTitle", window.transform, 320f, 700f, "RESULT");
			Text score = Make.Text("Score", window.transform, 320f, 620f);
			GameObject record = Make.Text("NewRecord", window.transform, 320f, 660f, "NEW RECORD").gameObject;
			record.SetActive(false);
			Make.Button("LastAnswerButton", window.transform, 320f, 540f, popUp.PushWait);
			Make.Button("RetryButton", window.transform, 200f, 460f, dock.StopReviewWindow, dock.ResetCurrentWave, dock.TransitionToGame);
			Make.Button("TitleButton", window.transform, 440f, 460f, dock.StopReviewWindow, dock.TransitionToTitle);

			// Input filters over the window: while the share sheet, or the review dialog, is up.
			GameObject filter = Make.UI("TweetFilter", window.transform, 320f, 480f, 640f, 960f, false);
			filter.AddComponent<GraphicCast>();
			GameObject reviewFilter = Make.UI("ReviewFilter", window.transform, 320f, 480f, 640f, 960f, false);
			reviewFilter.AddComponent<GraphicCast>();

			// A world-space sprite button: where the camera sees the window's lower part while the window is shown.
			GameObject tweet = Make.Obj("TweetButton", window.transform);
			tweet.transform.position = new Vector3(0f, -2.2f, 0f);
			tweet.AddComponent<SpriteRenderer>().sprite = Make.Sprite("tweet", 120f, 50f);
			Make.Add<BoxCollider2D>(tweet, new { size = new Vector2(1.2f, 0.5f) });
			Make.Add<GUIButton>(tweet, new { type = GUIButton.TYPE.SCALE });
			Make.Add<submit.TwitterButton>(tweet, new { filter, mFilteringTime = 2f });

			Make.Add<ResultSettings>(window, new { mScoreArea = score, mNewRecord = record, mReviewFilter = reviewFilter });
			return window;
		}

		// Retry after a failed island stage: play it again, or back to the stage select.
		public static GameObject RetryWindow(Transform stack, Dock dock)
		{
			GameObject window = Make.UI("RetryWindow", stack, 320f, 480f, 400f, 400f, false);
			Make.Text("RetryTitle", window.transform, 320f, 600f, "FAILED");
			Make.Button("RetryButton", window.transform, 320f, 500f, dock.ResetCurrentWave, dock.TransitionToGame);
			Make.Button("BackButton", window.transform, 320f, 400f, dock.TransitionToTitle);
			return window;
		}
	}

	// The pieces of the InGame scene.
	static class InGameParts
	{
		static Gradient Fade(float from, float to, Color color)
		{
			var g = new Gradient();
			g.SetKeys(new[] { new GradientColorKey(color, 0f), new GradientColorKey(color, 1f) },
				new[] { new GradientAlphaKey(from, 0f), new GradientAlphaKey(to, 1f) });
			return g;
		}

		static AnimationCurve Flat() { return Make.Curve(0f, 0f, 1f, 0f); }

		static TextMesh TextObj(string name, Transform parent, float x, float y, string text, bool active = true)
		{
			TextMesh t = Make.Obj(name, parent, x, y).AddComponent<TextMesh>();
			t.text = text;
			t.gameObject.SetActive(active);
			return t;
		}

		// A closed line through points, drawn as a mesh; each line has its own material.
		public static GameObject Line(string name)
		{
			GameObject go = Make.Obj(name);
			var material = new Material(name);
			material.SetFloat("_Alpha", 1f);
			material.SetFloat("_Timer", 0f);
			material.SetFloat("_Add", 0f);
			Make.Add<MeshStraightLineRender>(go, new { Positions = new Vector3[0], RenderMaterial = material, LineWidth = 0.02f });
			go.AddComponent<LineMaterialControl>();
			return Make.Prefab(go);
		}

		// A point of an answer figure: it turns, and its sprite child fades in and out.
		static GameObject AnswerPointPrefab(string name, string child)
		{
			GameObject go = Make.Obj(name);
			go.AddComponent<AnswerPoint>();
			GameObject sprite = Make.Obj(child, go.transform);
			sprite.AddComponent<SpriteRenderer>().sprite = Make.Sprite("answer_point", 40f, 40f);
			Make.Add<AppearAnimation>(sprite, new { AnimTime = 0.3f, Gradation = Fade(0f, 1f, Color.white) });
			return Make.Prefab(go);
		}

		// StatePuzzle with the book, the crystal ball, the level table and the texts over the book (its GUI).
		public static Transform Book()
		{
			GameObject root = Make.Obj("StatePuzzle");
			GameObject bg = Make.Obj("BG", root.transform);

			GameObject book = Make.Obj("Book", bg.transform, 0f, 0f, 1f);
			var pages = new PageControl[2];
			for (int i = 0; i < 2; i++)
			{
				GameObject page = Make.Obj("Page0" + (i + 1), book.transform, 0f, 0f, 1f);
				page.AddComponent<MeshRenderer>().sharedMaterial = new Material("page");
				page.GetComponent<Renderer>().sharedMaterial.SetColor("_SubTexColor", Color.white);
				PageAnimation anim = Make.Add<PageAnimation>(page, new { PageAnimator = page.AddComponent<Animator>() });
				pages[i] = Make.Add<PageControl>(page, new { MyAnimation = anim, PageObject = page, TurnTimer = 1f });
			}
			var textures = new Texture[4];
			string[] magic = { "fire", "water", "light", "wind" };
			for (int i = 0; i < 4; i++) { textures[i] = new Texture2D(1, 1); textures[i].name = "magic_" + magic[i]; }
			Make.Add<BookControl>(book, new { Page01 = pages[0], Page02 = pages[1], MagicTexture = textures });
			GameObject cover = Make.Obj("BookCover", bg.transform);
			Make.Obj("BookClose", cover.transform).AddComponent<Animator>();

			GameObject ball = Make.Obj("CrystalBall", bg.transform, -2.5f, 4.1f);
			ball.AddComponent<SpriteRenderer>().sprite = Make.Sprite("crystal_ball", 60f, 60f);
			Make.Add<CrystalBall>(ball, new { TimeColor = new Color(0.6f, 0.8f, 1f), PuzzleColor = new Color(1f, 0.7f, 0.9f) });
			Animator ballAnim = ball.AddComponent<Animator>();

			GameObject gui = Make.Obj("GUI", root.transform);
			Make.Add<EndlessTimer>(Make.Obj("PuzzleTimer", gui.transform), new { StartTime = 60f, CrystalBallAnim = ballAnim });
			Make.Obj("ExactlyCount", gui.transform).AddComponent<ExactlyCount>();
			GameObject tutorial = Make.Obj("Tutorial", gui.transform);
			GameObject hint = TextObj("TutorialHint", tutorial.transform, 0f, 0.8f, "Drag a point onto another to swap them, till the ring matches the answer", false).gameObject;
			GameObject islandHint = TextObj("IslandTutorialHint", gui.transform, 0f, 0.8f, "Drag a point onto another to swap them, till the ring matches the answer", false).gameObject;
			TextObj("TapToClose", gui.transform, 0f, -4f, "TAP TO CLOSE");
			GameObject time = TextObj("Time", gui.transform, -1.6f, 4.1f, "", false).gameObject;
			time.AddComponent<TimeGUI>();
			GameObject life = TextObj("Life", gui.transform, -1.6f, 4.1f, "", false).gameObject;
			life.AddComponent<LifeGUI>();
			Make.Add<TransformAnimator>(life, new {
				mIsLoop = false, mIsPlayOnAwake = false, mEndType = TransformAnimator.OnEndType.DoNothing, mAnimationTime = 0.3f,
				mXPositionCurve = Flat(), mYPositionCurve = Flat(), mZPositionCurve = Flat(),
				mXRotationCurve = Flat(), mYRotationCurve = Flat(), mZRotationCurve = Flat(),
				mXScaleCurve = Make.Curve(0f, 1f, 0.5f, 1.3f, 1f, 1f), mYScaleCurve = Make.Curve(0f, 1f, 0.5f, 1.3f, 1f, 1f),
			});

			// The level table: points on the ring, moves a page allows, pages before the next level. A level's pages
			// take different shapes, and two swaps on five points make only one.
			GameObject levels = Make.Obj("Levels", root.transform);
			int[,] table = { { 4, 2, 1 }, { 5, 2, 1 }, { 6, 2, 2 }, { 7, 3, 2 }, { 8, 3, 3 }, { 9, 4, 3 }, { 10, 4, 3 } };
			var data = new LevelData[table.GetLength(0)];
			for (int i = 0; i < data.Length; i++)
				data[i] = Make.Add<LevelData>(Make.Obj("Level" + i, levels.transform), new { PointNum = table[i, 0], DragNum = table[i, 1], NextLevel = table[i, 2] });
			DataTable dataTable = Make.Add<DataTable>(levels, new { LevelDataTable = data });

			Make.Add<StatePuzzle>(root, new {
				ADD_TIME = 5f, BookTime = 0.5f, BookSpeedRate = 0.2f, Data = dataTable,
				TimeBonusArray = new[] { 7f, 6f, 5f, 4f, 3f, 2f, 1f, 0f, -1f },
				ClearColor = new[] { new Color(1f, 0.4f, 0.2f), new Color(0.3f, 0.6f, 1f), new Color(1f, 1f, 0.5f), new Color(0.5f, 1f, 0.6f) },
				DeathColor = new Color(0.3f, 0.3f, 0.3f), TutorialTime = 2f,
				mTutorialAnimation = hint, mIslandTutorialAnimation = islandHint, mTimeGUI = time, mLifeGUI = life,
			});
			return gui.transform;
		}

		// PuzzleManager: the points that are dragged, the slots they sit in, the ring line, the clear effects.
		public static void Puzzle()
		{
			GameObject point = Make.Obj("Point");
			Make.Add<MagicCirclePoint>(point, new { MoveCurve = Make.Linear(0f, 1f) });
			Make.Add<CircleCollider2D>(point, new { isTrigger = true, radius = 0.5f });
			point.AddComponent<Rigidbody2D>();
			GameObject orb = Make.Obj("Orb", point.transform);
			orb.AddComponent<SpriteRenderer>().sprite = Make.Sprite("point", 50f, 50f);
			Make.Add<ScaleAnimation>(orb, new { AnimCurve = Make.Curve(0f, 1f, 0.5f, 1.3f, 1f, 1f), AnimTime = 0.6f });
			var glow = new Gradient();
			glow.SetKeys(new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(new Color(1f, 1f, 0.4f), 0.5f), new GradientColorKey(Color.white, 1f) },
				new[] { new GradientAlphaKey(1f, 0f) });
			Make.Add<GradationAnimation>(orb, new { Gradation = glow, AnimTime = 0.6f, IsLoop = true });
			Make.Add<AppearAnimation>(orb, new { AnimTime = 0.3f, PosCurve = Make.Linear(0f, 1f), Gradation = Fade(0f, 1f, Color.white) });
			Make.Prefab(point);

			GameObject slot = Make.Obj("Slot");
			slot.tag = "Point";
			slot.AddComponent<PointPosData>();
			Make.Add<CircleCollider2D>(slot, new { radius = 0.5f });
			Make.Prefab(slot);

			string[] magic = { "Fire", "Water", "Light", "Wind" };
			var effects = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				effects[i] = Make.Obj("MagicEffect" + magic[i]);
				effects[i].AddComponent<Animator>();
				Make.Prefab(effects[i]);
			}

			GameObject start = Make.Obj("StartPlacement");
			start.SetActive(false);
			PuzzlePlacementData startData = Assets.Placement(start, "Start", new[] { 1, 0, 2, 3 });

			GameObject manager = Make.Obj("PuzzleManager");
			Make.Add<PuzzleManager>(manager, new {
				MagicCirclePointPrefab = point, PointPosPrefab = slot, LinePrefab = Line("Line"), MagicEffect = effects,
				Radius = 1.8f, MagicCirclePointRate = 0.5f, ApperaDelayTime = 0.2f, StartDelayRate = 4f, StartPlacementData = startData,
			});
			manager.AddComponent<PoolNames>();
		}

		// The fairies: one for each move a page allows, flying off as moves are used.
		public static void Fairies()
		{
			GameObject fairy = Make.Obj("Fairy");
			fairy.AddComponent<Fairy>();
			GameObject particle = Make.Obj("Fairy", fairy.transform);
			particle.AddComponent<ParticleSystem>();
			Make.Obj("SubEmitter", particle.transform).AddComponent<ParticleSystem>();
			float[][] roots = {
				new[] { -4f, -3f, -2.5f, -2f, -2.2f, -2.6f },
				new[] { -2.2f, -2.6f, -2.6f, -3.2f, -1.8f, -3.4f },
				new[] { 0f, 0f, 1f, 1f, 3f, 2f },
			};
			string[] names = { "EnterRoot", "IdleRoot", "ExitRoot" };
			for (int r = 0; r < 3; r++)
			{
				GameObject root = Make.Obj(names[r], fairy.transform);
				for (int i = 0; i < roots[r].Length / 2; i++) Make.Obj("Marker" + i, root.transform, roots[r][2 * i], roots[r][2 * i + 1]);
			}
			Make.Prefab(fairy);

			var colors = new Color[16];
			for (int i = 0; i < colors.Length; i++) colors[i] = new Color(0.5f + i % 2 * 0.5f, 0.5f + i % 3 * 0.25f, 0.5f + i % 4 / 6f);
			Make.Add<FairyManager>(Make.Obj("FairyManager"), new { FairyPrefab = fairy, DarkFairyPrefab = fairy, TimerPos = new Vector3(-2.5f, 4.1f, 0f), ColorTable = colors });
		}

		// The answer above the ring: the points in the order the ring must take.
		public static void Answer()
		{
			GameObject answer = Make.Obj("AnswerGenerator");
			Make.Add<AnswerGenerator>(answer, new {
				CenterPos = new Vector3(0f, 2.5f, 0f), Radius = 0.9f, MagicCirclePointRate = 1f,
				MagicCirclePointPrefab = AnswerPointPrefab("Answer", "Orb"), LinePrefab = Line("AnswerLine"),
			});
			answer.AddComponent<PoolNames>();
		}

		// The island wave popup (waits above the screen): the moves allowed and the figure to make.
		public static void StartPopup()
		{
			GameObject popup = Make.Obj("StartPopupWindow", null, 0f, 8f, -1f);
			popup.AddComponent<SpriteRenderer>().sprite = Make.Sprite("start_popup", 400f, 400f);
			Make.Add<AppearAnimation>(popup, new { AnimTime = 0.5f, PosCurve = Make.Linear(0f, 1f), Gradation = Fade(1f, 1f, Color.white) });
			Make.Add<DeleteAnimation>(popup, new { AnimTime = 0.5f, PosCurve = Make.Linear(0f, 1f), Gradation = Fade(1f, 1f, Color.white) });
			popup.AddComponent<StartPopupWindow>();
			TextObj("DragCount", popup.transform, 1.3f, -1.3f, "");
			GameObject generator = Make.Obj("StartAnswerGenerator", popup.transform);
			Make.Add<StartAnswerGenerator>(generator, new {
				CenterPos = new Vector3(0f, 0.2f, 0f), Radius = 1.2f, MagicCirclePointRate = 1f,
				MagicCirclePointPrefab = AnswerPointPrefab("Answer", "Point"), LinePrefab = Line("StartAnswerLine"),
			});
			generator.AddComponent<PoolNames>();
		}

		// A text effect over the screen (START, CLEAR, TIME UP), shown while it plays.
		static RectTransAnimator Effect(string name, Transform parent, string sprite, string text, float time)
		{
			GameObject fx = Make.UI(name, parent, 320f, 560f, 400f, 120f, false);
			fx.AddComponent<Image>().sprite = Make.Sprite(sprite, 400f, 120f);
			fx.AddComponent<Text>().text = text;
			return Make.Add<RectTransAnimator>(fx, new {
				mIsLoop = false, mIsPlayOnAwake = false, mEndType = RectTransAnimator.OnEndType.Inactivate, mAnimationTime = time,
				mXPositionCurve = Flat(), mYPositionCurve = Flat(), mZPositionCurve = Flat(),
				mXRotationCurve = Flat(), mYRotationCurve = Flat(), mZRotationCurve = Flat(),
				mGradation = Fade(1f, 1f, Color.white),
			});
		}

		// The docks over the book: page count, pause, undo, the effects, and the last answer's back button.
		public static void Docks(GameObject inGameDock, PopUpWindow popUp, Transform gui)
		{
			Transform t = inGameDock.transform;
			GameObject speed = Make.UI("SpeedDock", t, 320f, 480f, 640f, 960f);
			Make.Add<EndlessTimeattackDock>(speed, new { mPageArea = Make.Text("PageCount", speed.transform, 320f, 920f) });
			GameObject thinking = Make.UI("ThinkingDock", t, 320f, 480f, 640f, 960f);
			GameObject undo = Make.Button("UndoButton", thinking.transform, 90f, 60f).gameObject;
			EndlessPuzzleDock puzzleDock = Make.Add<EndlessPuzzleDock>(thinking, new { mPageArea = Make.Text("PageCount", thinking.transform, 320f, 920f), mUndoButton = undo });
			undo.GetComponent<Button>().onClick.AddListener(puzzleDock.Undo);

			GameObject pause = Make.Button("PauseButton", t, 580f, 920f, popUp.SetPauseWindow).gameObject;
			GameObject last = Make.UI("LastQuestion", t, 320f, 480f, 640f, 960f, false);
			Make.Text("LastQuestionTitle", last.transform, 320f, 880f, "LAST ANSWER");
			Make.Button("BackButton", last.transform, 550f, 60f, () => popUp.ResumeWindow(last));

			Make.Add<InGameDock>(inGameDock, new {
				mDockEndlessTimeattack = speed, mDockEndlessPuzzle = thinking,
				mStartFX = Effect("StartFX", t, "fx_start", "START", 1.5f), mClearFX = Effect("ClearFX", t, "fx_clear", "CLEAR", 1f),
				mTimeUpFX = Effect("TimeUpFX", t, "fx_time_up", "TIME UP", 1.5f),
				mObjectPause = pause, mObjectLastQuestion = last,
				mObjectsEndlessTimeattack = new[] { gui.Find("Time").gameObject },
				mObjectsEndlessPuzzle = new[] { gui.Find("Life").gameObject, undo },
			});
		}
	}

	// Names the instances a pool makes in Awake so that a player can type them: Point0, Slot0, Answer0 ...
	class PoolNames : MonoBehaviour
	{
		void Awake()
		{
			foreach (Transform child in GetComponentsInChildren<Transform>(true))
				if (child.name.EndsWith("(Clone)")) child.name = child.name.Substring(0, child.name.Length - 7);
			foreach (MagicCirclePoint p in GetComponentsInChildren<MagicCirclePoint>(true)) p.name = "Point" + p.ID;
			foreach (PointPosData s in GetComponentsInChildren<PointPosData>(true)) s.name = "Slot" + s.ID;
			foreach (AnswerPoint a in GetComponentsInChildren<AnswerPoint>(true)) a.name = "Answer" + a.ID;
		}
	}
}
