/*
 * Turns the button into a toggle: its own click handler flips Checked, and Update swaps Style
 * between the two stored styles only when a dirty flag shows the state or a style changed. The
 * style setters store copies, and Clone carries both styles and the checked value into a fresh
 * instance.
 */
using UnityEngine;

namespace UI {

    public class UICheckBox : UIButton
    {
        private bool check;
        private bool dirty = true;
        private GUIStyle uncheckedStyle = new GUIStyle();
        private GUIStyle checkedStyle = new GUIStyle();

        public UICheckBox()
            : base()
        {
            // Subscribed in the constructor, so this toggle runs before any handler other code
            // adds later.
            this.OnClick += delegate
            {
                Checked = !Checked;
            };
        }

        public bool Checked
        {
            get
            {
                return check;
            }
            set
            {
                // The flag is cleared only in Update, so setting the same value keeps a pending
                // refresh instead of dropping it.
                dirty = dirty || check != value;
                check = value;
            }
        }

        public GUIStyle UncheckedStyle
        {
            get
            {
                return uncheckedStyle;
            }
            set
            {
                dirty = true;
                uncheckedStyle = new GUIStyle(value);
            }
        }

        public GUIStyle CheckedStyle
        {
            get
            {
                return checkedStyle;
            }
            set
            {
                dirty = true;
                checkedStyle = new GUIStyle(value);
            }
        }

        public override void Update()
        {
            if (dirty)
            {
                dirty = false;
                if (check)
                {
                    this.Style = CheckedStyle;
                }
                else
                {
                    this.Style = UncheckedStyle;
                }
            }
            base.Update();
        }

        /// <summary>
        /// Hides UIButton.Clone; a call through a UIButton reference returns a plain UIButton.
        /// </summary>
        public new UICheckBox Clone()
        {
            UICheckBox checkBox = new UICheckBox();
            this.Copy(checkBox);
            return checkBox;
        }

        protected new void Copy(UICheckBox checkBox)
        {
            base.Copy(checkBox);
            checkBox.UncheckedStyle = uncheckedStyle;
            checkBox.CheckedStyle = checkedStyle;
            checkBox.check = check;
        }
    }

}
