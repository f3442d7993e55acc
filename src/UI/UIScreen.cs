/*
 * Base class for full-screen UI pages that slide in and out. Each screen covers the whole screen
 * (0, 0, 1, 1) and takes its transition time from the GameManager when it is built.
 * StartTransitionIn and StartTransitionOut record the direction and start time, tell
 * FramerateManager that a UI transition has begun and call the subclass start hook. Update then
 * moves an eased progress value forward each frame, and once the time is up it ends the framerate
 * situation, calls the end hook and returns to None.
 */
using System;
using UnityEngine;

namespace UI
{
    public enum TransitionState
    {
        None,
        TransitionInLeft,
        TransitionInRight,
        TransitionOutLeft,
        TransitionOutRight
    }

    public abstract class UIScreen : UIContainer
    {
        protected UIManager uiManager;

        private float transitionStartTimeS; // gets set to current time when starting transition in/out
        private TransitionState transitionState;
        /// <summary>
        /// Eased progress from 0 to 1; the raw value next to it is linear.
        /// </summary>
        private float transitionPercentage;
        private float transitionPercentageRaw;
        private float transitionTimeS;

        public UIScreen(UIManager uiManager)
        {
            this.uiManager = uiManager;
            // Needs GameManager to be found already, which UIManager.Start does before it builds
            // the screens.
            transitionTimeS = uiManager.GameManager.transitionTimeS;

            Left = 0;
            Top = 0;
            Width = 1;
            Height = 1;
        }

        public TransitionState TransitionState
        {
            get { return transitionState; }
        }

        public float TransitionPercentage
        {
            get { return transitionPercentage; }
        }

        public float TransitionPercentageRaw
        {
            get { return transitionPercentageRaw; }
        }

        /// <summary>
        /// Update divides elapsed time by this value.
        /// </summary>
        public virtual float TransitionTimeS
        {
            get { return transitionTimeS; }
        }

        /// <summary>
        /// Returning false makes UIManager.ShowScreen show the screen without changing the current
        /// screen or the history.
        /// </summary>
        public virtual bool AllowedOnStack
        {
            get { return true; }
        }

        public void StartTransitionIn(bool left)
        {
            // A request made while a transition is running is ignored, so each BeginSituation call
            // is matched by exactly one EndSituation call.
            if (transitionState == TransitionState.None)
            {
                transitionState = left ? TransitionState.TransitionInLeft : TransitionState.TransitionInRight;
                transitionStartTimeS = Time.time;
                FramerateManager.BeginSituation(FramerateManager.Situation.UITransition);
                OnTransitionInStart();
            }
        }

        public void StartTransitionOut(bool left)
        {
            if (transitionState == TransitionState.None)
            {
                transitionState = left ? TransitionState.TransitionOutLeft : TransitionState.TransitionOutRight;
                transitionStartTimeS = Time.time;
                FramerateManager.BeginSituation(FramerateManager.Situation.UITransition);
                OnTransitionOutStart();
            }
        }

        protected abstract void OnTransitionInStart();

        protected abstract void OnTransitionInEnd();

        protected abstract void OnTransitionOutStart();

        protected abstract void OnTransitionOutEnd();

        public abstract void Show(bool left);

        public abstract void Hide(bool left);

        public abstract void TransitionToScreen(Type screenType);

        public override void Update()
        {
            // start at 0 and go to pi/2
            if (transitionState == TransitionState.TransitionInLeft || transitionState == TransitionState.TransitionInRight)
            {
                // Example: a 0.5 s transition that is 0.25 s in gives a raw value of 0.5 and
                // sin(pi/4), about 0.707, so transitions in start fast and then slow down.
                transitionPercentageRaw = (Time.time - transitionStartTimeS) / TransitionTimeS;

                if (transitionPercentageRaw < 1f)
                {
                    transitionPercentage = Mathf.Sin(transitionPercentageRaw * Mathf.PI * 0.5f);
                }
                else
                {
                    // The end hook runs before the state goes back to None, so a transition
                    // started from inside the hook is ignored.
                    transitionPercentageRaw = 1f;
                    transitionPercentage = 1f;
                    FramerateManager.EndSituation(FramerateManager.Situation.UITransition);
                    OnTransitionInEnd();
                    transitionState = TransitionState.None;
                }
            }
            // start at 0 and go to pi/2
            else if (transitionState == TransitionState.TransitionOutLeft || transitionState == TransitionState.TransitionOutRight)
            {
                transitionPercentageRaw = (Time.time - transitionStartTimeS) / TransitionTimeS;

                if (transitionPercentageRaw < 1f)
                {
                    // At the same point, 1 - cos(pi/4) is about 0.293, so transitions out start
                    // slowly and then speed up.
                    transitionPercentage = 1f - Mathf.Cos(transitionPercentageRaw * Mathf.PI * 0.5f);
                }
                else
                {
                    transitionPercentageRaw = 1f;
                    transitionPercentage = 1f;
                    FramerateManager.EndSituation(FramerateManager.Situation.UITransition);
                    OnTransitionOutEnd();
                    transitionState = TransitionState.None;
                }
            }
            else
            {
                // When idle, both progress values read 0.
                transitionPercentageRaw = 0f;
                transitionPercentage = 0f;
            }

            base.Update();
        }
    }
}
