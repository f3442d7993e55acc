/*
 * Drives the in-game heads-up display: a reset button and a hint check box that share one spot and
 * cross-fade, two text lines for the current level, and a full-screen overlay faded in when the
 * game is won. Two animations run side by side. The base screen transition fades the whole screen,
 * and a separate level transition state fades the level text or the win overlay, each advanced per
 * frame in Update from a shared start time. The game manager's OnGameLoaded event finishes what
 * Show or ShowNextLevel started, through the currentGameLoadTarget field. Show, Hide,
 * TransitionToScreen and the win requests are ignored or deferred while either animation is
 * running.
 */
using UnityEngine;

namespace UI
{
	public class HUDScreen : UIScreen
	{
		/// <summary>
		/// What OnGameLoaded should do on the next load event; OnGameLoaded resets it to None after
		/// acting.
		/// </summary>
		private enum GameLoadTarget
		{
			None,
			StartLeft,
			StartRight,
			Next,
			Previous
		}

		/// <summary>
		/// HUD-only animations, separate from the base screen transition; each non-None state lasts
		/// transitionTimeS and is stepped in Update.
		/// </summary>
		private enum LevelTransitionState
		{
			None,
			TransitionIn,
			TransitionOut,
			TransitionGameWinIn,
			TransitionGameWinOut
		}

		/// <summary>
		/// Difficulty text, a dash, then the order padded to two digits, so order 7 gives
		/// "&lt;difficulty&gt;-07".
		/// </summary>
		private const string LEVEL_DETAILS_FORMAT = "{0}-{1:00}";

		private UIButton resetButton;
		private UICheckBox hintCheckBox;

		private UIObject detailsText;
		private UIObject nameText;

		/// <summary>
		/// Sized 0..1 on both axes, so it covers the whole screen; only shown during the win
		/// sequence.
		/// </summary>
		private UIObject winBackground;

		/// <summary>
		/// Set by TransitionToScreen and consumed and cleared in OnTransitionOutEnd.
		/// </summary>
		private System.Type targetScreenType = null;
		/// <summary>
		/// Compared against the game manager's level each frame to detect a level change.
		/// </summary>
		private GameLevel currentLevel = null;
		private LevelTransitionState levelTransitionState = LevelTransitionState.None;
		private float transitionTimeS;
		/// <summary>
		/// Shared by every level transition state; each state sets it on entry.
		/// </summary>
		private float transitionStartTimeS;
		private GameLoadTarget currentGameLoadTarget = GameLoadTarget.None;
		/// <summary>
		/// Deferred win request, applied in Update only once no transition is running.
		/// </summary>
		private bool requestShowGameWon = false;
		/// <summary>
		/// True from the start of the win fade until the next Show; it changes what the reset
		/// button does and blocks Escape.
		/// </summary>
		private bool showingGameWon = false;
		/// <summary>
		/// Set when reset is pressed over the win screen; Show performs the actual reset.
		/// </summary>
		private bool requestReset = false;
		private bool disabledOverride = false;

		/// <summary>
		/// True when the hint check box, not the reset button, is the control that should be shown.
		/// </summary>
		private bool showHintButton = false;
		private bool showHintButtonCrossFading = false;
		private float showHintButtonCrossFadeStartS;
		private float showHintButtonCrossFadeTimeS;

		/// <summary>
		/// Level that LevelSelectScreen is pointed at when leaving to it.
		/// </summary>
		private Difficulty levelSelectTargetDifficulty = Difficulty.None;
		private int levelSelectTargetIndex = 0;

		public HUDScreen (UIManager uiManager) : base (uiManager)
		{
			// Both fade durations are read once here, so later changes to the game manager's value
			// are not picked up.
			transitionTimeS = uiManager.GameManager.transitionTimeS;
			showHintButtonCrossFadeTimeS = uiManager.GameManager.transitionTimeS;

			uiManager.GameManager.OnGameLoaded += OnGameLoaded;

			winBackground = new UIObject ();
			winBackground.Style = uiManager.winBackgroundStyle;
			winBackground.Visible = false;
			winBackground.Left = 0;
			winBackground.Top = 0;
			winBackground.Width = 1;
			winBackground.Height = 1;
			AddUIObject (winBackground);

			resetButton = new UIButton ();
			resetButton.Style = uiManager.resetButtonStyle;
			// During play a click resets at once. While the win screen is shown, the first click
			// asks WinScreen to return to this screen and leaves the reset to Show. Later clicks
			// are ignored until Show clears requestReset.
			resetButton.OnClick += () => {
				if (!showingGameWon) {
					uiManager.SoundManager.PlaySound (uiManager.resetLineClip);
					uiManager.GameManager.Reset ();
				} else if (!requestReset) {
					uiManager.SoundManager.PlaySound (uiManager.buttonClickAudioClip);
					requestReset = true;
					WinScreen winScreen = uiManager.GetScreen<WinScreen> ();
					winScreen.TransitionToScreen (typeof(HUDScreen));
				}
			};
			AddUIObject (resetButton);

			hintCheckBox = new UICheckBox ();
			hintCheckBox.CheckedStyle = uiManager.hintButtonCheckedStyle;
			hintCheckBox.UncheckedStyle = uiManager.hintButtonUncheckedStyle;
			// Its visibility is decided on transition in and by the cross-fade in Update.
			hintCheckBox.Visible = false;
			hintCheckBox.OnClick += () => {
				// Only the game flag is toggled here; Update copies it back into Checked.
				uiManager.GameManager.ShowCurrentLevelHint = !uiManager.GameManager.ShowCurrentLevelHint;
			};
			AddUIObject (hintCheckBox);

			detailsText = new UIObject ();
			detailsText.Style = uiManager.labelStyle;
			AddUIObject (detailsText);

			nameText = new UIObject ();
			nameText.Style = uiManager.labelStyle;
			AddUIObject (nameText);
		}

		~HUDScreen ()
		{
			uiManager.GameManager.OnGameLoaded -= OnGameLoaded;
		}

		/// <summary>
		/// Ignored unless no level transition is running. Input is disabled, the text fades out and
		/// the next level is requested at the same time. Whichever of the fade end and OnGameLoaded
		/// comes second starts the fade in.
		/// </summary>
		public void ShowNextLevel ()
		{
			if (levelTransitionState == LevelTransitionState.None) {
				BackScreen backScreen = uiManager.GetScreen<BackScreen> ();
				if (backScreen != null) {
					backScreen.Enabled = false;
				}

				resetButton.Enabled = false;
				hintCheckBox.Enabled = false;

				levelTransitionState = LevelTransitionState.TransitionOut;
				transitionStartTimeS = Time.time;

				// Ended when the following TransitionIn completes.
				FramerateManager.BeginSituation (FramerateManager.Situation.UITransition);

				currentGameLoadTarget = GameLoadTarget.Next;
				uiManager.GameManager.NextGameLevel ();
			}
		}

		public override void Show (bool left)
		{
			// Saved before being cleared, so the branch below can still see whether a reset was
			// requested.
			bool prevRequestReset = requestReset;

			showingGameWon = false;

			if (requestReset) {
				requestReset = false;
				uiManager.SoundManager.PlaySound (uiManager.resetLineClip);
				uiManager.GameManager.Reset ();
			}

			// After a reset the level is already loaded, so the fade starts now; otherwise it
			// waits for OnGameLoaded, which reads the side from the stored target.
			if (!Visible && levelTransitionState == LevelTransitionState.None) {
				if (prevRequestReset) {
					StartTransitionIn (left);
				} else {
					currentGameLoadTarget = left ? GameLoadTarget.StartLeft : GameLoadTarget.StartRight;
				}
			}
		}

		public override void Hide (bool left)
		{
			// Ignored while hidden or while a level transition runs.
			if (Visible && levelTransitionState == LevelTransitionState.None) {
				StartTransitionOut (left);
			}
		}

		public override void TransitionToScreen (System.Type screenType)
		{
			// The target screen is only shown once the fade out ends, in OnTransitionOutEnd.
			if (Visible && levelTransitionState == LevelTransitionState.None) {
				targetScreenType = screenType;
				uiManager.GameManager.QuitGame ();
				uiManager.MusicManager.Stop ();
				StartTransitionOut (false);
			}
		}

		public void NotifyGameWon ()
		{
			requestShowGameWon = true;
		}

		public void FinishGameWonTransition ()
		{
			// Ignored while either the screen transition or a level transition is running.
			if (TransitionState == UI.TransitionState.None && levelTransitionState == LevelTransitionState.None) {
				levelTransitionState = LevelTransitionState.TransitionGameWinOut;
				transitionStartTimeS = Time.time;
				FramerateManager.BeginSituation (FramerateManager.Situation.UITransition);
			}
		}

		public void SetDisabledOverride (bool disabled)
		{
			disabledOverride = disabled;
			// Controls stay disabled during a cross-fade; its end re-applies disabledOverride.
			resetButton.Enabled = !disabled && !showHintButtonCrossFading;
			hintCheckBox.Enabled = !disabled && !showHintButtonCrossFading;
		}

		public void SetLevelSelectTarget (Difficulty difficulty, int index)
		{
			levelSelectTargetDifficulty = difficulty;
			levelSelectTargetIndex = index;
		}

		public override void Update ()
		{
			// While there is no level this check passes every frame, so the text is refreshed
			// until a level appears.
			if (currentLevel == null || currentLevel != uiManager.GameManager.CurrentLevel) {
				bool prevNotNull = currentLevel != null;
				currentLevel = uiManager.GameManager.CurrentLevel;
				if (currentLevel != null) {
					detailsText.Text = string.Format (LEVEL_DETAILS_FORMAT,
						UIManager.GetLevelDifficultyText (currentLevel.Difficulty),
						currentLevel.Order);
					nameText.Text = currentLevel.DisplayName;
				} else {
					detailsText.Text = string.Empty;
					nameText.Text = string.Empty;
				}

				// Skips resizing when there was no level and still is none, which would otherwise
				// repeat every frame.
				if (prevNotNull || currentLevel != null) {
					RequestResize ();
				}
			}

			if (Visible) {
				if (!showHintButtonCrossFading) {
					// The hint control is wanted when hints are on and the current level has no
					// line yet.
					bool newShowHintButton = uiManager.GameManager.Hints && !uiManager.GameManager.CurrentLevelHasLine;
					if (newShowHintButton != showHintButton) {
						showHintButton = newShowHintButton;
						showHintButtonCrossFadeStartS = Time.time;
						// Both controls become visible and disabled, starting from the old look:
						// reset opaque and hint clear when switching to the hint.
						showHintButtonCrossFading = true;
						
						resetButton.Visible = true;
						hintCheckBox.Visible = true;
						resetButton.Enabled = false;
						hintCheckBox.Enabled = false;

						resetButton.Alpha = showHintButton ? 1 : 0;
						hintCheckBox.Alpha = showHintButton ? 0 : 1;
					}
				}

				if (showHintButtonCrossFading) {
					// For example, with a 0.5 s fade and 0.25 s elapsed, percentage is 0.5 and
					// both controls sit at alpha 0.5.
					float percentage = (Time.time - showHintButtonCrossFadeStartS) / showHintButtonCrossFadeTimeS;
					if (percentage < 1) {
						if (showHintButton) {
							resetButton.Alpha = 1 - percentage;
							hintCheckBox.Alpha = percentage;
						} else {
							resetButton.Alpha = percentage;
							hintCheckBox.Alpha = 1 - percentage;
						}
					} else {
						// The hidden control becomes invisible and the shown one is enabled only
						// if nothing else is holding input off.
						showHintButtonCrossFading = false;
						resetButton.Visible = !showHintButton;
						hintCheckBox.Visible = showHintButton;
						resetButton.Alpha = showHintButton ? 0 : 1;
						hintCheckBox.Alpha = showHintButton ? 1 : 0;
						resetButton.Enabled = !disabledOverride && TransitionState == UI.TransitionState.None && levelTransitionState == LevelTransitionState.None;
						hintCheckBox.Enabled = !disabledOverride && TransitionState == UI.TransitionState.None && levelTransitionState == LevelTransitionState.None;
					}
				}

				// The check box mirrors the game flag rather than keeping its own state.
				if (hintCheckBox.Checked != uiManager.GameManager.ShowCurrentLevelHint) {
					hintCheckBox.Checked = uiManager.GameManager.ShowCurrentLevelHint;
				}
			}

			base.Update ();

			// Escape and the start of the win sequence are handled only when no transition of
			// either kind is running.
			if (Visible &&
				TransitionState == UI.TransitionState.None &&
				levelTransitionState == LevelTransitionState.None) {

				if (!showingGameWon &&
					Input.GetKeyDown (KeyCode.Escape)) {
					System.Type prevScreen = uiManager.PreviousScreen;
					if (prevScreen != null) {
						TransitionToScreen (prevScreen);
					}
				}

				if (requestShowGameWon) {
					requestShowGameWon = false;
					showingGameWon = true;
					levelTransitionState = LevelTransitionState.TransitionGameWinIn;
					transitionStartTimeS = Time.time;
					FramerateManager.BeginSituation (FramerateManager.Situation.UITransition);

					winBackground.Visible = true;
					winBackground.Alpha = 0;

					BackScreen backScreen = uiManager.GetScreen<BackScreen> ();
					if (backScreen != null) {
						backScreen.Enabled = false;
					}

					resetButton.Enabled = false;
					hintCheckBox.Enabled = false;
				}
			}

			// The whole screen's alpha follows the base transition, fading in and out in either
			// direction.
			switch (TransitionState) {
			case UI.TransitionState.TransitionInLeft:
				Alpha = TransitionPercentage;
				break;
			case UI.TransitionState.TransitionInRight:
				Alpha = TransitionPercentage;
				break;
			case UI.TransitionState.TransitionOutLeft:
				Alpha = 1 - TransitionPercentage;
				break;
			case UI.TransitionState.TransitionOutRight:
				Alpha = 1 - TransitionPercentage;
				break;
			}

			switch (levelTransitionState) {
			case LevelTransitionState.TransitionIn:
				float percentage = (Time.time - transitionStartTimeS) / transitionTimeS;
				if (percentage < 1) {
					// Ease-out curve: at percentage 0.5 the alpha is sin(π/4), about 0.71.
					float alpha = Mathf.Sin (percentage * Mathf.PI / 2);
					detailsText.Alpha = alpha;
					nameText.Alpha = alpha;
				} else {
					detailsText.Alpha = 1;
					nameText.Alpha = 1;
					resetButton.Enabled = !showHintButtonCrossFading;
					hintCheckBox.Enabled = !showHintButtonCrossFading;
					BackScreen backScreen = uiManager.GetScreen<BackScreen> ();
					if (backScreen != null) {
						backScreen.Enabled = true;
					}

					// Stores the level just reached, so leaving to level select opens on it.
					SetLevelSelectTarget (uiManager.GameManager.CurrentDifficulty, uiManager.GameManager.CurrentLevelIndex);

					levelTransitionState = LevelTransitionState.None;

					FramerateManager.EndSituation (FramerateManager.Situation.UITransition);
				}
				break;
			case LevelTransitionState.TransitionOut:
				percentage = (Time.time - transitionStartTimeS) / transitionTimeS;
				if (percentage < 1) {
					float alpha = Mathf.Cos (percentage * Mathf.PI / 2);
					detailsText.Alpha = alpha;
					nameText.Alpha = alpha;
				} else {
					detailsText.Alpha = 0;
					nameText.Alpha = 0;
					// A target of None means OnGameLoaded already ran during the fade out, so the
					// fade in starts now. Otherwise the state goes idle with the text hidden, and
					// OnGameLoaded starts the fade in.
					if (currentGameLoadTarget == GameLoadTarget.None) {
						levelTransitionState = LevelTransitionState.TransitionIn;
						transitionStartTimeS = Time.time;
					} else {
						levelTransitionState = LevelTransitionState.None;
					}
				}
				break;
			case LevelTransitionState.TransitionGameWinIn:
				percentage = (Time.time - transitionStartTimeS) / transitionTimeS;
				if (percentage < 1) {
					winBackground.Alpha = Mathf.Sin (percentage * Mathf.PI / 2);
				} else {
					winBackground.Alpha = 1;
					// WinScreen is shown only once the overlay is fully opaque.
					uiManager.ShowScreen (typeof(WinScreen), false);
					levelTransitionState = LevelTransitionState.None;
					FramerateManager.EndSituation (FramerateManager.Situation.UITransition);
				}
				break;
			case LevelTransitionState.TransitionGameWinOut:
				percentage = (Time.time - transitionStartTimeS) / transitionTimeS;
				if (percentage < 1) {
					winBackground.Alpha = Mathf.Cos (percentage * Mathf.PI / 2);
				} else {
					winBackground.Alpha = 0;
					winBackground.Visible = false;
					levelTransitionState = LevelTransitionState.None;
					FramerateManager.EndSituation (FramerateManager.Situation.UITransition);
					// Input comes back only after the overlay is gone, unless a cross-fade is
					// still running.
					resetButton.Enabled = !showHintButtonCrossFading;
					hintCheckBox.Enabled = !showHintButtonCrossFading;
					BackScreen backScreen = uiManager.GetScreen<BackScreen> ();
					if (backScreen != null) {
						backScreen.Enabled = true;
					}
				}
				break;
			}
		}

		public override void OnResize ()
		{
			// Horizontal sizes are given as fractions of screen height and multiplied by
			// height/width, so the button stays square. With a 0.1 HUD and a 1920x1080 screen, the
			// height is 0.08 (86.4 px) and the width is 0.045 (86.4 px).
			resetButton.Left = UIManager.GetHUDHeightPercentage (Screen.width, Screen.height) * Screen.height / Screen.width;
			resetButton.Top = UIManager.HUD_PADDING_SCREEN_PERCENTAGE;
			resetButton.Width = (UIManager.GetHUDHeightPercentage (Screen.width, Screen.height) - 0.02f) * Screen.height / Screen.width;
			resetButton.Height = UIManager.GetHUDHeightPercentage (Screen.width, Screen.height) - 0.02f;

			// The check box takes the button's rectangle because the two cross-fade in place.
			hintCheckBox.Left = resetButton.Left;
			hintCheckBox.Top = resetButton.Top;
			hintCheckBox.Width = resetButton.Width;
			hintCheckBox.Height = resetButton.Height;
			
			// The text starts two HUD heights from the left edge, past the button, and spans the
			// rest of the width less the padding.
			detailsText.Left = 2 * UIManager.GetHUDHeightPercentage (Screen.width, Screen.height) * Screen.height / Screen.width;
			detailsText.Top = UIManager.HUD_PADDING_SCREEN_PERCENTAGE + (UIManager.GetHUDHeightPercentage (Screen.width, Screen.height) - 0.02f) * 0.1f;
			detailsText.Width = 1 - (2 * UIManager.GetHUDHeightPercentage (Screen.width, Screen.height) + UIManager.HUD_PADDING_SCREEN_PERCENTAGE) * Screen.height / Screen.width;
			detailsText.Height = (UIManager.GetHUDHeightPercentage (Screen.width, Screen.height) - 0.02f) * 0.3f;
			detailsText.FontScale = (UIManager.GetHUDHeightPercentage (Screen.width, Screen.height) - 0.02f) * 0.4f;

			nameText.Left = 2 * UIManager.GetHUDHeightPercentage (Screen.width, Screen.height) * Screen.height / Screen.width;
			nameText.Top = UIManager.HUD_PADDING_SCREEN_PERCENTAGE + (UIManager.GetHUDHeightPercentage (Screen.width, Screen.height) - 0.02f) * 0.3f;
			nameText.Width = 1 - (2 * UIManager.GetHUDHeightPercentage (Screen.width, Screen.height) + UIManager.HUD_PADDING_SCREEN_PERCENTAGE) * Screen.height / Screen.width;
			nameText.Height = (UIManager.GetHUDHeightPercentage (Screen.width, Screen.height) - 0.02f) * 0.6f;
			nameText.FontScale = (UIManager.GetHUDHeightPercentage (Screen.width, Screen.height) - 0.02f) * 0.75f;

			// On iOS above version 6 the HUD top is pushed down to at least 20 px, or 40 px at 320
			// dpi or more. The text tops keep their offsets from the button.
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				if (GameManager.IOSVersion > 6) {
					float yOffset = Screen.dpi >= 320 ? 40.0f : 20.0f;
					if (resetButton.Top * Screen.height < yOffset) {
						resetButton.Top = yOffset / Screen.height;
						hintCheckBox.Top = resetButton.Top;
						detailsText.Top = resetButton.Top + (UIManager.GetHUDHeightPercentage (Screen.width, Screen.height) - 0.02f) * 0.1f;
						nameText.Top = resetButton.Top + (UIManager.GetHUDHeightPercentage (Screen.width, Screen.height) - 0.02f) * 0.3f;
					}
				}
			}

			base.OnResize ();
		}

		/// <summary>
		/// The control is picked directly, with no cross-fade. The start time is set one full fade
		/// duration in the past, so it already counts as finished.
		/// </summary>
		protected override void OnTransitionInStart ()
		{
			Visible = true;
			Alpha = 0;

			resetButton.Enabled = false;
			hintCheckBox.Enabled = false;
			
			BackScreen backScreen = uiManager.GetScreen<BackScreen> ();
			if (backScreen != null) {
				backScreen.Enabled = false;
			}

			bool newShowHintButton = uiManager.GameManager.Hints && !uiManager.GameManager.CurrentLevelHasLine;
			showHintButton = newShowHintButton;
			showHintButtonCrossFadeStartS = Time.time - showHintButtonCrossFadeTimeS;
			showHintButtonCrossFading = false;
			resetButton.Visible = !newShowHintButton;
			hintCheckBox.Visible = newShowHintButton;
			resetButton.Alpha = showHintButton ? 0 : 1;
			hintCheckBox.Alpha = showHintButton ? 1 : 0;
		}

		protected override void OnTransitionInEnd ()
		{
			Alpha = 1;

			// If a cross-fade is running, its end enables the controls instead.
			resetButton.Enabled = !showHintButtonCrossFading;
			hintCheckBox.Enabled = !showHintButtonCrossFading;

			BackScreen backScreen = uiManager.GetScreen<BackScreen> ();
			if (backScreen != null) {
				backScreen.Enabled = true;
			}
		}

		protected override void OnTransitionOutStart ()
		{
			resetButton.Enabled = false;
			hintCheckBox.Enabled = false;

			BackScreen backScreen = uiManager.GetScreen<BackScreen> ();
			if (backScreen != null) {
				backScreen.Enabled = false;
			}
		}

		protected override void OnTransitionOutEnd ()
		{
			Visible = false;

			// TransitionToScreen sets this target. For level select, the remembered difficulty and
			// index are passed on before the screen is shown.
			if (targetScreenType != null) {
				if (targetScreenType == typeof(LevelSelectScreen)) {
					LevelSelectScreen levelSelectScreen = uiManager.GetScreen<LevelSelectScreen> ();
					if (levelSelectScreen != null) {
						levelSelectScreen.Difficulty = levelSelectTargetDifficulty;
						levelSelectScreen.SelectedLevel = levelSelectTargetIndex;
					}
				}

				uiManager.ShowScreen (targetScreenType, true);
				targetScreenType = null;
			}
		}

		private void OnGameLoaded ()
		{
			// Start targets begin the screen fade on the stored side. Next starts the text fade in
			// only if the fade out has already finished; otherwise the TransitionOut step sees the
			// None set below and starts it. Other targets do nothing.
			switch (currentGameLoadTarget) {
			case GameLoadTarget.StartLeft:
				StartTransitionIn (true);
				break;
			case GameLoadTarget.StartRight:
				StartTransitionIn (false);
				break;
			case GameLoadTarget.Next:
				if (levelTransitionState == LevelTransitionState.None) {
					levelTransitionState = LevelTransitionState.TransitionIn;
					transitionStartTimeS = Time.time;
				}
				break;
			}

			currentGameLoadTarget = GameLoadTarget.None;
		}
	}
}
