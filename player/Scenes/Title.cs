using System.Collections.Generic;
using cynotor;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		// LogoManager's default next scene, the one scene name the code holds.
		public const string TitleName = "submit_Launchar_tate";

		// The title: the book and the camera rig in the world, the docks and the popup windows on the
		// canvas, the island map, then the managers that live on from here.
		public static void Title()
		{
			Make.Add<LayerManager>(Make.Obj("LayerManager"), new { layerCollision = Layers(), layerCollision2D = Layers(4, 5) });

			SpriteRenderer book = Make.SpriteObj("TitleBook", null, 0f, -1f, "title_book", 300f);
			book.gameObject.AddComponent<Animator>();
			Make.Add<AnimatorSEController>(book.gameObject, new { mSETable = new List<string> { SEList.TitleBookAppear } });
			Make.SpriteObj("BookPages", book.transform, 0f, 0f, "book_pages", 300f).gameObject.SetActive(false);
			GameObject rig = Make.Obj("TitleCameraRig", null, 0f, 0f, -10f);
			rig.AddComponent<Animator>();
			GameObject rigCamera = Make.Obj("TitleCamera", rig.transform);
			rigCamera.AddComponent<Camera>();
			Make.Add<TitleCamera>(rig, new { mCamera = rigCamera });

			Transform canvas = Make.UI("Canvas", null, 320f, 480f, 640f, 960f).transform;
			Make.Obj("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
			Dock dock = Make.UI("Dock", canvas, 320f, 480f, 640f, 960f).AddComponent<Dock>();
			GameObject title = Make.UI("TitleDock", dock.transform, 320f, 480f, 640f, 960f);
			Make.Add<TitleDock>(title, new { mTitleDisappearAnimation = Make.Linear(1f, 0f), mTitleAppearAnimation = Make.Linear(0f, 1f), mAnimationTime = 0.5f });
			GameObject inGameDock = Make.UI("InGameDock", dock.transform);
			PopUpWindow popUp = PopUp(canvas, dock);
			OptionSettings option = canvas.GetComponentsInChildren<OptionSettings>(true)[0];
			RankingSettings ranking = canvas.GetComponentsInChildren<RankingSettings>(true)[0];
			Make.Image("TitleLogo", title.transform, 320f, 760f, "title_logo", 480f, 200f);
			Make.Button("EndlessButton", title.transform, 320f, 440f, popUp.SetEndlessTypeSelectWindow);
			Make.Button("IslandButton", title.transform, 320f, 360f, dock.ModeChangeToIsland);
			// The ranking opens on the speed mode's table.
			Make.Button("RankingButton", title.transform, 320f, 280f, () => IMonoSingleton<GameManager>.instance.ModeChangeEndlessTimeattack(),
				popUp.SetRankingWindow, ranking.InitializeValue);
			Make.Button("OptionButton", title.transform, 320f, 200f, popUp.SetOptionWindow, option.InitializeOption);
			Make.Button("HelpButton", title.transform, 130f, 90f, popUp.SetHelpWindow);
			Make.Button("CreditButton", title.transform, 320f, 90f, popUp.SetCreditWindow);
			Make.Button("PrologueButton", title.transform, 510f, 90f, dock.TransitionToOpening);

			IslandModeManager island = Island(dock, canvas, popUp);
			Make.Set(dock, new { mDockTitle = title, mDockInGame = inGameDock, mIslandMode = island,
				mTitleBook = "TitleBook", mTitleCamera = "TitleCameraRig", mTitleToEndlessDelayTime = 3f });
			Managers(island);
		}

		// The layer collision matrix as LayerManager keeps it (row i, column length-j-1 = pair i, j ignored),
		// for the eight built-in layers; the pairs given are ignored.
		static LayerManager.LayerCollision[] Layers(params int[] pairs)
		{
			var rows = new LayerManager.LayerCollision[8];
			for (int i = 0; i < 8; i++) rows[i] = new LayerManager.LayerCollision { targetLayer = new bool[8] };
			for (int p = 0; p < pairs.Length; p += 2)
			{
				int i = Mathf.Min(pairs[p], pairs[p + 1]), j = Mathf.Max(pairs[p], pairs[p + 1]);
				rows[i].targetLayer[8 - j - 1] = true;
			}
			return rows;
		}
	}
}
