/*
 * Draws a clickable IMGUI button on each GUI pass while enabled and raises OnClick when GUI.Button
 * reports a press; when disabled it falls back to the base drawing, so no click can fire. Clone
 * returns a new button filled by Copy.
 */
using UnityEngine;

namespace UI {

    public class UIButton : UIObject
    {

        public event System.Action OnClick;

        public UIButton()
        {
        }

        public override void OnDrawGUI()
        {
            if (Enabled)
            {
                if (GUI.Button(screenRect, Content, Style))
                {
                    if (OnClick != null)
                    {
                        OnClick();
                    }
                }
            }
            else
            {
                base.OnDrawGUI();
            }
        }

        public UIButton Clone()
        {
            UIButton button = new UIButton();
            this.Copy(button);
            return button;
        }
    }

}
