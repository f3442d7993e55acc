/*
 * Shows a single back button in the top-left corner and fades it with Alpha instead of sliding. A
 * click plays the click sound and asks the current screen to transition to the previous one, so
 * that screen does the navigating. Other screens toggle this screen's Enabled flag during their
 * slides, and Update passes it on to the button.
 */
using UnityEngine;

namespace UI {
	public class BackScreen : UIScreen {

        private UIButton backButton = null;

		public BackScreen(UIManager uiManager) : base(uiManager) {			
            this.backButton = new UIButton();
            this.backButton.Style = uiManager.backButtonStyle;
            
            this.backButton.OnClick += delegate() {
                uiManager.SoundManager.PlaySound(uiManager.buttonClickAudioClip);

                System.Type previousScreenType = uiManager.PreviousScreen;
                UIScreen currentScreen = uiManager.CurrentScreen;

                // Does nothing when either the previous screen or the current screen is missing.
                if(previousScreenType != null && currentScreen != null) {
                    currentScreen.TransitionToScreen(previousScreenType);
                }
            };
            
            AddUIObject(this.backButton);
		}

		// Override AllowedOnStack to return false, so this screen is never
		// pushed onto the screen stack.
		public override bool AllowedOnStack {
			get {
				return false;
			}
		}

		//
		// "Public" methods
		//
        public override void Show(bool left) {
            if(!this.Visible) {
                StartTransitionIn(left);
            }
        }
        
        public override void Hide(bool left) {
            if(Visible) {
                StartTransitionOut(left);
            }
        }

        /// <summary>
        /// Left empty because this overlay never navigates by itself; the back button hands that to
        /// the current screen.
        /// </summary>
        public override void TransitionToScreen(System.Type screenType) {}

		public override void Update() {
            base.Update();

            // Follows the screen's Enabled, but only re-enables while visible and not fading, so a
            // hidden or fading overlay keeps its button off.
            if(this.Enabled != this.backButton.Enabled) {
                if(!this.Enabled) {
                    this.backButton.Enabled = false;
                } else if(Visible && TransitionState == TransitionState.None) {
                    this.backButton.Enabled = true;
                }
            }

			// Alpha follows transition progress, e.g. 30% into a transition in gives 0.3 and 30%
			// into a transition out gives 0.7; direction makes no difference to a fade.
			switch(TransitionState) {
				case TransitionState.TransitionInLeft:
					Alpha = TransitionPercentage;
					break;
				case TransitionState.TransitionInRight:
					Alpha = TransitionPercentage;
					break;
				case TransitionState.TransitionOutLeft:
					Alpha = 1.0f - TransitionPercentage;
					break;
				case TransitionState.TransitionOutRight:
					Alpha = 1.0f - TransitionPercentage;
					break;
			}
		}
		
		public override void OnResize() {
            // Multiplying by height/width makes the pixel gap from the left edge equal the gap
            // from the top.
            this.backButton.Left = UIManager.HUD_PADDING_SCREEN_PERCENTAGE * Screen.height/Screen.width;
            this.backButton.Top = UIManager.HUD_PADDING_SCREEN_PERCENTAGE;
            // The button is square in pixels: the HUD height fraction less 0.02, with the width
            // converted through the aspect ratio.
            this.backButton.Width = (UIManager.GetHUDHeightPercentage(Screen.width, Screen.height) - 0.02f) * Screen.height/Screen.width;
            this.backButton.Height = UIManager.GetHUDHeightPercentage(Screen.width, Screen.height) - 0.02f;

            // On iOS 7 and later the status bar overlays the top of the screen,
            // so keep the back button below it.
            if(Application.platform == RuntimePlatform.IPhonePlayer && GameManager.IOSVersion > 6) {
                // Status bar height is 40 px at 320 dpi or more and 20 px otherwise; e.g. with 40
                // px on a 1136-tall screen, a top above that line moves to 40/1136 ≈ 0.035.
                float statusBarHeight = (Screen.dpi >= 320) ? 40.0f : 20.0f;

                if((this.backButton.Top * Screen.height) < statusBarHeight) {
                    this.backButton.Top = statusBarHeight / Screen.height;
                }
            }
            
			base.OnResize();
		}
		
		//
		// Event handlers
		//
		protected override void OnTransitionInStart() {
            Visible = true;
            
            Alpha = 0.0f;
            
            // The button stays off until OnTransitionInEnd, so it can't be clicked mid-fade.
            this.backButton.Enabled = false;
		}
		
		protected override void OnTransitionInEnd() {
            this.Alpha = 1.0f;
            
            this.backButton.Enabled = true;
		}

		protected override void OnTransitionOutStart() {
            this.backButton.Enabled = false;
		}

		protected override void OnTransitionOutEnd() {
            Visible = false;
		}
	}
}
