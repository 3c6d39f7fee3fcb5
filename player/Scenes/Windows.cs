using cynotor;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		// The PopUpWindow being built: the windows' buttons are wired to it.
		public static PopUpWindow popUpWindow;

		// The PopUpWindow and its ten windows, as the Title and InGame scenes hold them. The windows wait
		// inactive under the stack (PopUpWindow.Start moves every child of the window there); the overlay
		// filter, which blocks every button during a pop or a transition, is the dock's too.
		public static PopUpWindow PopUp(Transform canvas, Dock dock)
		{
			GameObject popUpFilter = Make.UI("PopUpFilter", canvas, 320f, 480f, 640f, 960f, false);
			popUpFilter.AddComponent<GraphicCast>();
			GameObject window = Make.UI("PopUpWindow", canvas, 320f, 480f, 560f, 760f);
			window.AddComponent<Image>().material = new Material("PopUpWindow");
			PopUpWindow popUp = popUpWindow = window.AddComponent<PopUpWindow>();
			Transform stack = Make.UI("WindowStack", canvas, 320f, 480f).transform;
			GameObject overlay = Make.UI("OverlayFilter", canvas, 320f, 480f, 640f, 960f, false);
			overlay.AddComponent<GraphicCast>();
			Make.Set(dock, new { mOverlayFilter = overlay });
			return Make.Set(popUp, new {
				mDock = dock, mAnimationTime = 0.3f, mWindowIntensity = 1f,
				mXPopAnimation = Make.Curve(0f, 0f, 1f, 0f), mYPopAnimation = Make.Curve(0f, -1f, 1f, 0f), mAlphaPopAnimation = Make.Linear(0f, 1f),
				mXDepopAnimation = Make.Curve(0f, 0f, 1f, 0f), mYDepopAnimation = Make.Curve(0f, 0f, 1f, -1f), mAlphaDepopAnimation = Make.Linear(1f, 0f),
				mSpritePaper = Make.Sprite("window_paper", 480f, 480f), mSizePaper = new Vector2(480f, 480f),
				mSpriteOther = Make.Sprite("window", 560f, 760f), mSizeOther = new Vector2(560f, 760f),
				mObjectComponentStack = stack.gameObject, mPopUpFilter = popUpFilter, mOverlayFilter = overlay,
				mObjectOption = OptionWindow(stack, popUp), mObjectRanking = RankingWindow(stack, dock, popUp),
				mObjectHelp = InfoWindow("HelpWindow", stack, popUp,
					"How to play\nDrag a point onto another slot to swap them.\nPut the ring in the order of the answer."),
				mObjectStageSelect = StageSelectWindow(stack, dock), mObjectPause = PauseWindow(stack, dock),
				mObjectResult = ResultWindow(stack, dock),
				mObjectCredit = InfoWindow("CreditWindow", stack, popUp, "Credits\nDirection, programming, art, sound: the team"),
				mObjectEndlessTypeSelect = EndlessTypeSelectWindow(stack, dock, popUp),
				mObjectRetry = RetryWindow(stack, dock), mObjectConfirm = ConfirmWindow(stack, popUp),
			});
		}

		// Options: name, BGM and SE switches, help, credit, delete data; closing saves the name.
		static GameObject OptionWindow(Transform stack, PopUpWindow popUp)
		{
			GameObject w = Make.UI("OptionWindow", stack, 320f, 480f, 560f, 760f);
			OptionSettings option = w.AddComponent<OptionSettings>();
			Make.Text("NameLabel", w.transform, 320f, 740f, "Name");
			InputField name = Make.UI("NameField", w.transform, 320f, 690f, 300f, 50f).AddComponent<InputField>();
			name.gameObject.AddComponent<PlayerNameChecker>();
			Make.Text("BGMLabel", w.transform, 220f, 600f, "BGM");
			Image bgm = Make.Button("BGMButton", w.transform, 420f, 600f, option.SwitchBGM).gameObject.AddComponent<Image>();
			Make.Text("SELabel", w.transform, 220f, 520f, "SE");
			Image se = Make.Button("SEButton", w.transform, 420f, 520f, option.SwitchSE).gameObject.AddComponent<Image>();
			Make.Button("OptionHelpButton", w.transform, 320f, 430f, popUp.PushHelpWindow);
			Make.Button("OptionCreditButton", w.transform, 320f, 360f, popUp.PushCreditWindow);
			Make.Button("DeleteDataButton", w.transform, 320f, 290f, popUp.PushConfirmWindow);
			Make.Button("OptionCloseButton", w.transform, 320f, 170f, option.SaveOption, popUp.SetDepopByCancel);
			Make.Set(option, new {
				mPlayerName = name, mBGMButton = bgm, mSEButton = se,
				mSpriteBGMOn = Make.Sprite("bgm_on", 120f, 60f), mSpriteBGMOff = Make.Sprite("bgm_off", 120f, 60f),
				mSpriteSEOn = Make.Sprite("se_on", 120f, 60f), mSpriteSEOff = Make.Sprite("se_off", 120f, 60f),
			});
			return w;
		}

		// The three best of a mode, with their rank titles; the arrows (or a flick) switch the mode.
		static GameObject RankingWindow(Transform stack, Dock dock, PopUpWindow popUp)
		{
			GameObject w = Make.UI("RankingWindow", stack, 320f, 480f, 560f, 760f);
			RankingSettings ranking = w.AddComponent<RankingSettings>();
			var titles = new Image[3];
			var names = new Text[3];
			var scores = new Text[3];
			for (int i = 0; i < 3; i++)
			{
				float y = 640f - i * 120f;
				titles[i] = Make.Image("RankTitle" + (i + 1), w.transform, 150f, y);
				names[i] = Make.Text("RankName" + (i + 1), w.transform, 320f, y);
				scores[i] = Make.Text("RankScore" + (i + 1), w.transform, 480f, y);
			}
			Button left = Make.Button("LeftButton", w.transform, 110f, 760f, dock.ModeChangeToEndlessTimeattack, ranking.InitializeValue);
			Button right = Make.Button("RightButton", w.transform, 530f, 760f, dock.ModeChangeToEndlessPuzzle, ranking.InitializeValue);
			Make.Button("RankingCloseButton", w.transform, 320f, 170f, popUp.SetDepopByCancel);
			Make.Set(ranking, new {
				mTitle = titles, mName = names, mScore = scores, mLeftButton = left, mRightButton = right,
				mModeDisplay = Make.Text("ModeName", w.transform, 320f, 760f),
			});
			return w;
		}

		// Help and Credit: a text and a close button; the window stack reopens the options if they came from there.
		static GameObject InfoWindow(string name, Transform stack, PopUpWindow popUp, string text)
		{
			GameObject w = Make.UI(name, stack, 320f, 480f, 560f, 760f);
			Make.Text(name.Replace("Window", "Text"), w.transform, 320f, 520f, text);
			Make.Button(name.Replace("Window", "CloseButton"), w.transform, 320f, 170f, popUp.SetDepopByCancel);
			return w;
		}

		// Speed or thinking: the mode, then the book and camera transition into the game.
		static GameObject EndlessTypeSelectWindow(Transform stack, Dock dock, PopUpWindow popUp)
		{
			GameObject w = Make.UI("EndlessTypeSelectWindow", stack, 320f, 480f, 480f, 480f);
			Make.Text("EndlessTypeText", w.transform, 320f, 640f, "Choose a mode");
			Make.Button("SpeedButton", w.transform, 320f, 550f, dock.ModeChangeToEndlessTimeattack, dock.TransitionToGame);
			Make.Button("ThinkingButton", w.transform, 320f, 460f, dock.ModeChangeToEndlessPuzzle, dock.TransitionToGame);
			Make.Button("EndlessBackButton", w.transform, 320f, 330f, popUp.SetDepopByCancel);
			return w;
		}

		// Delete the island progress: yes deletes and closes, no closes.
		static GameObject ConfirmWindow(Transform stack, PopUpWindow popUp)
		{
			GameObject w = Make.UI("ConfirmWindow", stack, 320f, 480f, 480f, 480f);
			ConfirmSettings confirm = w.AddComponent<ConfirmSettings>();
			Make.Text("ConfirmText", w.transform, 320f, 600f, "Delete the island progress?");
			Make.Button("ConfirmYesButton", w.transform, 220f, 400f, confirm.DeleteData, popUp.SetDepop);
			Make.Button("ConfirmNoButton", w.transform, 420f, 400f, popUp.SetDepopByCancel);
			return w;
		}
	}
}
