/*
 * Shows unlocked achievements one at a time in a banner that slides in vertically, stays for three
 * seconds, then slides out. AddAchievementToQueue only stores the achievement. Show takes the next
 * one when the popup is hidden, fills in the icon and texts, and starts the slide-in. Update moves
 * the banner by the transition percentage, counts display time once no transition is running, and
 * asks the UI manager to hide the screen after the limit. When the slide-out ends with
 * achievements still waiting, a flag makes the next Update ask the UI manager to show the screen
 * again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace UI {
	public class AchievementPopup : UIScreen {
		/// <summary>
		/// Counted only while no transition runs, so slide-in and slide-out time are excluded.
		/// </summary>
		private const float ACHIEVEMENT_POPUP_DISPLAY_TIME_S = 3.0f;

		private UIContainer popupWindow;

		private UIObject achievementIcon;
		private UIObject achievementUnlockedText;
		private UIObject achievementNameText;

		private Queue<AchievementsManager.Achievement> achievementsQueue = new Queue<AchievementsManager.Achievement>();
		private AchievementsManager.Achievement currentAchievement;
		/// <summary>
		/// Set when a slide-out ends with achievements still queued; consumed by the next Update.
		/// </summary>
		private bool showNextAchievement;
		
		private float displayTime;

		/// <summary>
		/// Starts true so the first Update requests a resize; Show sets it again after changing the
		/// texts, so the layout is recomputed for them.
		/// </summary>
		private bool dirty = true;

		public AchievementPopup(UIManager uiManager) : base(uiManager)
		{
			popupWindow = new UIContainer();
			this.AddUIObject(popupWindow);

			// OnResize reads the window's first three children by index, so these three must stay
			// the first ones added, in this order.
			UIObject popupWindowLeftEnd = new UIObject();
			popupWindowLeftEnd.Style = uiManager.backgroundStripeBorderLeftStyle;
			popupWindow.AddUIObject(popupWindowLeftEnd);

			UIObject popupWindowRightEnd = new UIObject();
			popupWindowRightEnd.Style = uiManager.backgroundStripeBorderRightStyle;
			popupWindow.AddUIObject(popupWindowRightEnd);

			UIObject popupWindowMiddle = new UIObject();
			popupWindowMiddle.Style = uiManager.backgroundStripeStyle;
			popupWindow.AddUIObject(popupWindowMiddle);

			achievementIcon = new UIObject();
			achievementIcon.Style = uiManager.thumbnailStyle;
			popupWindow.AddUIObject(achievementIcon);

			achievementUnlockedText = new UIObject();
			achievementUnlockedText.Style = uiManager.labelStyle;
			popupWindow.AddUIObject(achievementUnlockedText);

			achievementNameText = new UIObject();
			achievementNameText.Style = uiManager.labelStyle;
			popupWindow.AddUIObject(achievementNameText);
		}

		public override bool AllowedOnStack {
			get {
				return false;
			}
		}

		#region implemented abstract members of UIScreen
		public override void Show(bool left) {
			// A popup already on screen is not interrupted; the new achievement waits until the
			// current one has slid out.
			if(!this.Visible && achievementsQueue.Count > 0) {
				currentAchievement = achievementsQueue.Dequeue();
				displayTime = 0.0f;
				this.setupAchievementDisplay();
				this.dirty = true;

				// Paired with EndSituation in OnTransitionOutEnd.
				FramerateManager.BeginSituation(FramerateManager.Situation.UIAnimation);
				StartTransitionIn(left);
			}
		}

		public override void Hide(bool left) {
			if(this.Visible) {
				this.StartTransitionOut(left);
			}
		}

		public override void TransitionToScreen(Type screenType) {
			if(this.Visible) {
				this.StartTransitionOut(false);
			}
		}

		public override void Update () {
			if(this.dirty) {
				this.dirty = false;
				this.RequestResize();
			}

			base.Update ();

			float transitionOffsetY = 0;
			switch(this.TransitionState) {
			case TransitionState.TransitionInLeft:
				// Sliding in, the offset runs from minus or plus a full screen height toward zero
				// as TransitionPercentage goes from 0 to 1; on a 1080-pixel screen at 0.25 it is
				// 810 pixels. Sliding out runs the reverse.
				transitionOffsetY = -1 * Screen.height * (1.0f - TransitionPercentage);
				break;
			case TransitionState.TransitionInRight:
				transitionOffsetY = Screen.height * (1.0f - TransitionPercentage);
				break;
			case TransitionState.TransitionOutLeft:
				transitionOffsetY = -1 * Screen.height * TransitionPercentage;
				break;
			case TransitionState.TransitionOutRight:
				transitionOffsetY = Screen.height * TransitionPercentage;
				break;
			}

			if(this.TransitionState != TransitionState.None) {
				this.TransitionOffsetY = transitionOffsetY;
			} else {
				this.displayTime += Time.deltaTime;
			}

			// Once past the limit, the hide request repeats every frame; only Show resets the
			// timer.
			if(this.displayTime > ACHIEVEMENT_POPUP_DISPLAY_TIME_S) {
				uiManager.HideScreen(typeof(AchievementPopup), false);
			}

			if(this.showNextAchievement) {
				uiManager.ShowScreen(typeof(AchievementPopup), false);
				this.showNextAchievement = false;
			}
		}

		public override void OnResize() {
			// Layout values are fractions of the screen size, converted to and from pixels with
			// Screen.width and Screen.height.
			bool inLandscape = Screen.width > Screen.height;

			UIObject popupWindowLeftEnd = popupWindow[0];
			UIObject popupWindowRightEnd = popupWindow[1];
			UIObject popupWindowMiddle = popupWindow[2];

			popupWindowLeftEnd.Style = inLandscape ? uiManager.backgroundStripeBorderLeftStyle : uiManager.backgroundStripeBorderLeftPortraitStyle;
			popupWindowRightEnd.Style = inLandscape ? uiManager.backgroundStripeBorderRightStyle : uiManager.backgroundStripeBorderRightPortraitStyle;

			popupWindow.Left = 0;
			popupWindow.Width = 1;
			// The window spans the full width, with its bottom edge at 95% of the screen height.
			popupWindow.Height = inLandscape ? 0.1f : 0.075f;
			popupWindow.Top = 0.95f - popupWindow.Height;

			popupWindowLeftEnd.Height = popupWindow.Height;
			popupWindowRightEnd.Height = popupWindow.Height;
			popupWindowMiddle.Height = popupWindow.Height;

			popupWindowLeftEnd.Top = 0;
			popupWindowRightEnd.Top = 0;
			popupWindowMiddle.Top = 0;

			float middleWidth;
			if(inLandscape) {
				middleWidth = 0.6f;
			} else {
				middleWidth = 0.75f;
			}

			// The middle stripe is 0.55 of the width in landscape and 0.7 in portrait.
			popupWindowMiddle.Width = middleWidth - 0.05f;
			// Converts the window height into a width fraction so each cap is twice as wide as it
			// is tall in landscape and square in portrait; at 1920x1080, a 0.1 height is 108
			// pixels tall and 216 wide, or 0.1125 of the width.
			popupWindowLeftEnd.Width = popupWindowLeftEnd.Height * Screen.height * (inLandscape ? 2 : 1) / Screen.width;
			popupWindowRightEnd.Width = popupWindowRightEnd.Height * Screen.height * (inLandscape ? 2 : 1) / Screen.width;

			// If both caps would not fit beside the middle, each gets half the remaining width.
			if(popupWindowLeftEnd.Width + popupWindowRightEnd.Width > 1 - popupWindowMiddle.Width) {
				popupWindowLeftEnd.Width = (1 - popupWindowMiddle.Width) * 0.5f;
				popupWindowRightEnd.Width = (1 - popupWindowMiddle.Width) * 0.5f;
			}

			// The middle stripe is centred and the caps touch its edges; with a 0.55 middle it
			// starts at 0.225, the right cap starts at 0.775, and a 0.1125 left cap starts at
			// 0.1125.
			popupWindowLeftEnd.Left = (1 - popupWindowMiddle.Width) * 0.5f - popupWindowLeftEnd.Width;
			popupWindowRightEnd.Left = 1 - (1 - popupWindowMiddle.Width) * 0.5f;
			popupWindowMiddle.Left = (1 - popupWindowMiddle.Width) * 0.5f;

			// The icon is square in pixels, with 0.01 of the screen height left above and below it
			// inside the window.
			achievementIcon.Width = (popupWindow.Height - 0.02f) * Screen.height / Screen.width;
			achievementIcon.Height = popupWindow.Height - 0.02f;

			GUIStyle achievementUnlockedTextStyle = achievementUnlockedText.Style;
			// Font size is capped at 40% of the window's pixel height and at the middle width
			// minus the icon and a gap of 1% of the screen height; FontScale then stores that size
			// as a fraction of the screen height.
			achievementUnlockedTextStyle.fontSize = UIManager.GetFontSizeForSpace(achievementUnlockedText.Text, achievementUnlockedTextStyle, Mathf.RoundToInt(popupWindow.Height * 0.4f * Screen.height), Screen.width * middleWidth - achievementIcon.Width * Screen.width - 0.01f * Screen.height);
			achievementUnlockedText.FontScale = (float)achievementUnlockedTextStyle.fontSize / Screen.height;
			float unlockedTextWidth = UIManager.GetStringWidth(achievementUnlockedText.Text, achievementUnlockedTextStyle);

			GUIStyle achievementNameTextStyle = achievementNameText.Style;
			achievementNameTextStyle.fontSize = UIManager.GetFontSizeForSpace(achievementNameText.Text, achievementNameTextStyle, Mathf.RoundToInt(popupWindow.Height * 0.75f * Screen.height), Screen.width * middleWidth - achievementIcon.Width * Screen.width - 0.01f * Screen.height);
			achievementNameText.FontScale = (float)achievementNameTextStyle.fontSize / Screen.height;
			float nameTextWidth = UIManager.GetStringWidth(achievementNameText.Text, achievementNameTextStyle);

			// The icon, the gap and the wider of the two texts are centred together as one block.
			float totalWidth = achievementIcon.Width * Screen.width + 0.01f * Screen.height + Mathf.Max(unlockedTextWidth, nameTextWidth);
			float totalLeft = (Screen.width - totalWidth) * 0.5f;

			achievementIcon.Left = totalLeft / Screen.width;
			achievementIcon.Top = 0.01f;

			achievementUnlockedText.Left = (totalLeft + achievementIcon.Width * Screen.width + 0.01f * Screen.height) / Screen.width;
			// The unlocked text spans 10% to 40% of the inner height, and the name text spans 30%
			// to 90%.
			achievementUnlockedText.Top = 0.01f + (popupWindow.Height - 0.02f) * 0.1f;
			achievementUnlockedText.Width = unlockedTextWidth / Screen.width;
			achievementUnlockedText.Height = (popupWindow.Height - 0.02f) * 0.3f;

			achievementNameText.Left = (totalLeft + achievementIcon.Width * Screen.width + 0.01f * Screen.height) / Screen.width;
			achievementNameText.Top = 0.01f + (popupWindow.Height - 0.02f) * 0.3f;
			achievementNameText.Width = nameTextWidth / Screen.width;
			achievementNameText.Height = (popupWindow.Height - 0.02f) * 0.6f;

			base.OnResize ();
		}
		#endregion

		public void AddAchievementToQueue(AchievementsManager.Achievement achievement) {
			this.achievementsQueue.Enqueue(achievement);
		}

		protected void setupAchievementDisplay() {
			this.achievementIcon.Texture2D = AchievementsManager.GetAchievementIcon(this.currentAchievement);
			this.achievementUnlockedText.Text = "Achievement Unlocked";
			this.achievementNameText.Text = AchievementsManager.GetAchievementName(currentAchievement);
		}

		#region implemented abstract members of UIScreen
		protected override void OnTransitionInStart () {
			this.Visible = true;
			// Starts a full screen height off screen, matching Update's offset at zero percent.
			this.TransitionOffsetY = this.TransitionState == TransitionState.TransitionInLeft ? -1 * Screen.height : Screen.height;
		}

		protected override void OnTransitionInEnd () {
			this.TransitionOffsetY = 0;
		}

		protected override void OnTransitionOutStart () {
		}

		protected override void OnTransitionOutEnd () {
			this.Visible = false;
			// Parks the banner off screen on the side it left by.
			this.TransitionOffsetY = this.TransitionState == TransitionState.TransitionOutLeft ? -1 * Screen.height : Screen.height;
			FramerateManager.EndSituation(FramerateManager.Situation.UIAnimation);

			// Show only dequeues while the popup is hidden, so the next achievement is started
			// from here, through Update.
			if(this.achievementsQueue.Count > 0) {
				this.showNextAchievement = true;
			}
		}
		#endregion
	}
}
