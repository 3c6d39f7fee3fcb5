/*
 * Builds the island map of the title scene and the stage select popup. Island creates the map
 * root, the three area backgrounds with their animators and the manager with its camera positions.
 * For each area it then gets a SelectPinManager from Area and a clear demo prefab from Demo, and
 * wires them into the manager and the dock. The per-area arrays are indexed 0 to 2 in AreaCentres
 * order. StageSelectWindow's cancel button reads the static popUpWindow, so it must run after
 * PopUp has set that field.
 */
using cynotor;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		// Area centres on the map, in ISLAND_AREA order; the stage list holds three stages an area.
		static readonly Vector3[] AreaCentres = { new Vector3(-1.5f, -2.5f, 0f), new Vector3(1.5f, 0f, 0f), new Vector3(-0.5f, 2.8f, 0f) };
		static readonly string[] AreaNames = { "FireForest", "IceMountain", "LightTree" };
		static readonly string[] PinNames = { "FirePin", "IcePin", "LightPin" };
		/// <summary>
		/// One offset per pin, so its length sets the pins per area and the stride of
		/// DataListNumber in Area.
		/// </summary>
		static readonly Vector3[] PinOffsets = { new Vector3(-0.7f, -0.5f, 0f), new Vector3(0f, 0.6f, 0f), new Vector3(0.7f, -0.4f, 0f) };

		// The island map of the Title scene, and the island dock on its canvas.
		public static IslandModeManager Island(Dock dock, Transform canvas, PopUpWindow popUp)
		{
			GameObject map = Make.Obj("IslandMap");

			GameObject bg = Make.Obj("BackGround", map.transform);
			var animators = new Animator[3];
			for (int i = 0; i < 3; i++)
			{
				Vector3 c = AreaCentres[i];
				SpriteRenderer art = Make.SpriteObj(AreaNames[i] + "BG", bg.transform, c.x, c.y, "island_" + AreaNames[i], 240f);
				// Moves the art half a unit away from the camera, behind the pins at z 0 and the
				// lines at -0.05.
				art.transform.localPosition += Vector3.forward * 0.5f;
				animators[i] = art.gameObject.AddComponent<Animator>();
			}
			// The animators go in AreaNames order, so index 0 is the fire art, 1 the ice art and 2
			// the light art.
			BackGroundControl background = Make.Add<BackGroundControl>(bg, new { FireAnimator = animators[0], IceAnimator = animators[1], LightAnimator = animators[2] });

			GameObject managerObj = Make.Obj("IslandModeManager", map.transform);
			managerObj.tag = "IsLandManager";
			IslandModeManager manager = managerObj.AddComponent<IslandModeManager>();
			// The stage select position sits six units toward the camera from the area centre:
			// area 0 at (-1.5, -2.5, 0) gives (-1.5, -2.5, -6).
			IslandCameraControl camera = Make.Add<IslandCameraControl>(managerObj, new {
				DefaultPosition = new Vector3(0f, 0f, -10f),
				AreaSelectPosition = new Vector3(0f, 0f, -12f),
				ForcusAreaPosition = new[] { new Vector3(-1.2f, -1.5f, -12f), new Vector3(1.2f, 0f, -12f), new Vector3(0f, 1.5f, -12f) },
				AreaSelectMoveCurve = Make.Linear(0f, 1f, 1f),
				StageSelectPosition = new[] { AreaCentres[0] + Vector3.back * 6f, AreaCentres[1] + Vector3.back * 6f, AreaCentres[2] + Vector3.back * 6f },
				StageSelectMoveCurve = Make.Linear(0f, 1f, 0.8f),
			});

			var pinManagers = new SelectPinManager[3];
			var demos = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				pinManagers[i] = Area(i, map.transform, manager, popUp);
				// The demo object is turned into a prefab, so the manager gets a template and not
				// a live object.
				demos[i] = Make.Prefab(Demo("AreaClearDemo" + AreaNames[i], AreaCentres[i], "area_clear_" + AreaNames[i], 4f));
			}
			GameObject ending = Make.Prefab(Demo("Ending", new Vector3(0f, 0f, -1f), "ending", 10f));

			Make.Set(manager, new {
				SaveData = Resources.Load<IslandProgressData>("cynotor/Script/IslandProgressData"),
				IslandCamera = camera, BackGround = background, PinManager = pinManagers, DockObject = dock,
				EndingPrefav = ending, AreaClearDemo = demos,
				DrawMagicWait = 1.5f, DemoWait = new[] { 4f, 4f, 4f }, ChangeBGWait = new[] { 2f, 2f, 2f },
				DrawPinWait = 0.8f, DrawLineWait = 0.8f, EndingDemoWait = 10f,
				CameraRangeMin = new Vector2(-1.5f, -2f), CameraRangeMax = new Vector2(1.5f, 2f),
				CameraMoveSpeed = -0.01f, CameraMoveComplement = 5f,
			});

			// The island dock: its Back button leaves the stage select, then the area select.
			GameObject islandDock = Make.UI("IslandDock", canvas, 320f, 480f, 640f, 960f);
			Make.Add<IslandDock>(islandDock, new {
				mAppearTime = 0.5f, mDisappearTime = 0.5f,
				mAppearAnimation = Make.Linear(0f, 1f), mDisappearAnimation = Make.Linear(1f, 0f),
			});
			Make.Button("IslandBackButton", islandDock.transform, 70f, 910f, dock.BackTransitionInStageSelect)
				.gameObject.AddComponent<UnityEngine.UI.Image>().sprite = Make.Sprite("button_back", 100f, 60f);

			// This hands the dock its island dock and manager, so the dock's back and mode calls
			// can reach them.
			Make.Set(dock, new { mDockIsland = islandDock, mIslandMode = manager });
			return manager;
		}

		// An area: its hit box, its pins (one a stage), the progress line and the magic line through them.
		static SelectPinManager Area(int area, Transform map, IslandModeManager manager, PopUpWindow popUp)
		{
			Vector3 c = AreaCentres[area];
			GameObject go = Make.Obj(AreaNames[area], map, c.x, c.y);
			// A 2.4 square around the area centre, so a hit anywhere in it finds this area.
			go.AddComponent<BoxCollider2D>().size = new Vector2(2.4f, 2.4f);
			SelectPinManager pins = go.AddComponent<SelectPinManager>();

			var pinArray = new SelectPinControl[PinOffsets.Length];
			for (int i = 0; i < pinArray.Length; i++)
			{
				// Pin names count from 1 and carry the area's prefix, for example IcePin2 for area
				// 1, pin index 1.
				SpriteRenderer sprite = Make.SpriteObj(PinNames[area] + (i + 1), go.transform, PinOffsets[i].x, PinOffsets[i].y, "pin", 50f);
				sprite.gameObject.AddComponent<CircleCollider2D>().radius = 0.25f;
				pinArray[i] = Make.Add<SelectPinControl>(sprite.gameObject, new {
					PinManager = pins, DataListNumber = area * pinArray.Length + i, DrawSprite = sprite, Window = popUp, FadeTime = 0.5f,
				});
			}

			Make.Set(pins, new {
				IslandManager = manager, MyArea = (ISLAND_AREA)area,
				DrawLine = Line("DrawLine", go.transform, "island_line"), DrawMagicLine = Line("DrawMagicLine", go.transform, "island_magic_line"),
				PinArray = pinArray, DrawMagicLineOrder = new[] { 0, 1, 2 },
				PinRotSpeed = 2f, PinScaleCurve = Make.Curve(0f, 1f, 0.3f, 1.3f, 0.6f, 1f),
			});
			return pins;
		}

		static MeshStraightLineRender Line(string name, Transform parent, string material)
		{
			// Slightly toward the camera, so the lines draw over the area art and its pins.
			GameObject go = Make.Obj(name, parent, 0f, 0f, -0.05f);
			MeshStraightLineRender line = Make.Add<MeshStraightLineRender>(go, new {
				Positions = new Vector3[0], RenderMaterial = new Material(material), LineWidth = 0.04f,
			});
			Make.Add<IslandLineMaterialControl>(go, new { BlinkSpeed = 1f });
			return line;
		}

		// A demo: a picture that goes away after its time.
		static GameObject Demo(string name, Vector3 at, string sprite, float time)
		{
			// With no parent, the demo stands in world space and does not follow the map's
			// transform.
			GameObject go = Make.SpriteObj(name, null, at.x, at.y, sprite, 300f).gameObject;
			// One unit toward the camera puts the picture in front of the map.
			go.transform.position += Vector3.back;
			Make.Add<EffectAutoStop>(go, new { StopTime = time });
			return go;
		}

		public static GameObject StageSelectWindow(Transform stack, Dock dock)
		{
			GameObject window = Make.UI("StageSelectWindow", stack, 320f, 480f, 480f, 420f);
			var waves = new Sprite[4];
			// Index 1 takes the singular suffix, and the others take the plural.
			for (int i = 0; i < waves.Length; i++) waves[i] = Make.Sprite(i + (i == 1 ? "_wave" : "_waves"), 120f, 40f);
			GameObject cleared = Make.Text("ClearedMark", window.transform, 320f, 420f, "Cleared").gameObject;
			StageSelectSettings settings = Make.Add<StageSelectSettings>(window, new {
				mTextAreaName = Make.Text("AreaName", window.transform, 320f, 620f),
				mTextStageName = Make.Text("StageName", window.transform, 320f, 560f),
				mObjectCleared = cleared,
				mSpriteStageCondition = Make.Image("WaveCount", window.transform, 320f, 490f, null, 120f, 40f),
				mSpriteNumber = waves,
				mNameFlameArea = "Ice Mountain", mNameWaterArea = "Fire Forest", mNameLightArea = "Light Tree",
			});
			// The stage is accepted before the transition to the game starts.
			Make.Button("GoButton", window.transform, 220f, 330f, settings.AcceptStage, dock.TransitionToGame);
			// popUpWindow is the static field that PopUp assigns before it builds this window.
			Make.Button("CancelButton", window.transform, 420f, 330f, popUpWindow.SetDepopByCancel);
			return window;
		}
	}
}
