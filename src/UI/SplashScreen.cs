/*
 * Shows the startup page. On entry it fades the UI in while the camera background goes from black
 * to white, then starts the game manager's Load. Once NotifyGameManagerLoaded has been called and
 * more than MIN_DISPLAY_TIME_S has passed since the fade ended, it slides out, starts menu music,
 * and shows MainScreen when the slide finishes.
 */
using UnityEngine;
using System;

namespace UI {

    public class SplashScreen : UIScreen
    {
        private Color cameraColor = new Color(0, 0, 0, 1);

        private const float MIN_DISPLAY_TIME_S = 1.5f;

        private enum TransitionGoal
        {
            None,
            Main
        }

        private UIObject loadingText;
        private UIObject logo;

        /// <summary>
        /// Set by NotifyGameManagerLoaded; both it and the timer must be satisfied before the page
        /// leaves.
        /// </summary>
        private bool gameManagerLoaded;
        private float displayStartTimeS;

        /// <summary>
        /// Stays None unless the exit condition fires, so a slide-out started any other way shows
        /// no screen at the end.
        /// </summary>
        private TransitionGoal transitionGoal;

        public SplashScreen(UIManager uiManager)
            : base(uiManager)
        {
            loadingText = new UIObject();
            loadingText.Style = uiManager.centerLabelStyle;
            loadingText.Text = "Starting Unium...";
            AddUIObject(loadingText);

            logo = new UIObject();
            logo.Style = uiManager.logoStyle;
            logo.Alpha = 0.6f;
            AddUIObject(logo);
        }

        public override void Show(bool left)
        {
            if (!Visible)
            {
                StartTransitionIn(left);
            }
        }

        public override void Hide(bool left)
        {
            if (Visible)
            {
                StartTransitionOut(left);
            }
        }

        /// <summary>
        /// Requests to move elsewhere are ignored; this page leaves only through its own timer and
        /// load check.
        /// </summary>
        public override void TransitionToScreen(Type screenType)
        {
        }

        public void NotifyGameManagerLoaded()
        {
            gameManagerLoaded = true;
        }

        public override void Update()
        {
            base.Update();

            // Both entry directions fade the same way: alpha and the grey background follow the
            // transition percentage, so 0.5 gives half alpha over a (0.5, 0.5, 0.5) camera. Exits
            // slide sideways instead.
            switch (TransitionState)
            {
                case TransitionState.TransitionInLeft:
                    float alpha = this.TransitionPercentage;
                    this.Alpha = alpha;
                    cameraColor.r = alpha;
                    cameraColor.g = alpha;
                    cameraColor.b = alpha;
                    Camera.main.backgroundColor = cameraColor;
                    break;
                case TransitionState.TransitionInRight:
                    float alpha2 = this.TransitionPercentage;
                    this.Alpha = alpha2;
                    cameraColor.r = alpha2;
                    cameraColor.g = alpha2;
                    cameraColor.b = alpha2;
                    Camera.main.backgroundColor = cameraColor;
                    break;
                case TransitionState.TransitionOutLeft:
                    this.TransitionOffsetX = -1 * UnityEngine.Screen.width * this.TransitionPercentage;
                    break;
                case TransitionState.TransitionOutRight:
                    this.TransitionOffsetX = UnityEngine.Screen.width * this.TransitionPercentage;
                    break;
            }

            // Fires once: starting the slide moves TransitionState off None, and the end of the
            // slide hides the page.
            if (Visible && TransitionState == TransitionState.None && Time.time - displayStartTimeS > MIN_DISPLAY_TIME_S && gameManagerLoaded)
            {
                transitionGoal = TransitionGoal.Main;
                this.StartTransitionOut(true);
                this.uiManager.MusicManager.PlayMenuMusic();
            }
        }

        public override void OnResize()
        {
            loadingText.Left = 0.02f;
            loadingText.Top = 0.35f;
            loadingText.Width = 0.96f;
            loadingText.Height = 0.065f;
            loadingText.FontScale = 0.065f;

            // The logo is a square 12.5% of the height, centered horizontally: on 1280x720 it is
            // 90 px, with left (1280 - 90) / 2 / 1280 ≈ 0.465.
            float logoLength = 0.125f * UnityEngine.Screen.height;
            logo.Left = (UnityEngine.Screen.width - logoLength) * 0.5f / UnityEngine.Screen.width;
            logo.Top = 0.6f;
            logo.Width = logoLength / UnityEngine.Screen.width;
            logo.Height = logoLength / UnityEngine.Screen.height;

            base.OnResize();
        }

        protected override void OnTransitionInStart()
        {
            this.Visible = true;
            cameraColor.r = 0.0f;
            cameraColor.g = 0.0f;
            cameraColor.b = 0.0f;
            Camera.main.backgroundColor = cameraColor;
            this.Alpha = 0.0f;
        }

        protected override void OnTransitionInEnd()
        {
            this.Alpha = 1.0f;
            cameraColor.r = 1.0f;
            cameraColor.g = 1.0f;
            cameraColor.b = 1.0f;
            Camera.main.backgroundColor = cameraColor;
            // The timer starts only after the fade-in, so the minimum display time excludes the
            // fade; NotifyGameManagerLoaded sets the flag the exit check also waits for.
            displayStartTimeS = Time.time;
            this.uiManager.GameManager.Load();
        }

        protected override void OnTransitionOutStart()
        {
        }

        protected override void OnTransitionOutEnd()
        {
            this.Visible = false;

            this.TransitionOffsetX = this.TransitionState == TransitionState.TransitionOutLeft ? -1 * UnityEngine.Screen.width : UnityEngine.Screen.width;

            if (transitionGoal == TransitionGoal.Main)
            {
                this.uiManager.ShowScreen(typeof(MainScreen), false);
            }
        }
    }

}
