/*
 * Builds and lays out the achievements page: a column of square decorative tiles, a title, a
 * horizontal rule and a scrollable list with one row per achievement. Show marks the list dirty,
 * so the next Update rebuilds the rows and requests a resize. OnResize then positions everything
 * as fractions of the screen, all derived from one tile height. The screen slides in and out
 * horizontally by setting TransitionOffsetX each frame, and it disables the BackScreen while it
 * moves. A requested navigation target is stored and acted on only when the slide out finishes.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace UI {
	public class AchievementsScreen : UIScreen {
        
        private UIObject title = null;
        private UIObject rule = null;
        
        private UIList achievementsList = null;
        
        /// <summary>
        /// Screen to show once the current slide out completes; null means the slide out is a plain
        /// hide.
        /// </summary>
        private System.Type targetScreenType = null;

        /// <summary>
        /// Holds the four column tiles from top to bottom; OnResize indexes them 0 to 3, so the
        /// order they are added in the constructor matters.
        /// </summary>
        private List<UIObject> tiles = new List<UIObject>();

        /// <summary>
        /// Starts true so the first Update builds the list; Show sets it again so unlocked state is
        /// read afresh each time the screen appears.
        /// </summary>
        private bool dirty = true;

		public AchievementsScreen(UIManager uiManager) : base(uiManager) {
            // Setup our tiles
            UIObject faded = new UIObject();
            faded.Alpha = uiManager.tileFadedAlpha;
            faded.Style = uiManager.tileFadedStyle;
            
            UIObject border = new UIObject();
            border.Style = uiManager.tileBorderCutStyle;
            
            tiles.Add(faded);
            tiles.Add(faded.Clone());
            
            // Index 2 is the cut-border tile; OnResize puts the title on the same row, so the
            // title sits inside this frame.
            tiles.Add(border);
            
            tiles.Add(faded.Clone());

            foreach(UIObject tile in tiles) {
                AddUIObject(tile);
            }

            // Title
            title = new UIObject();
            title.Style = uiManager.labelStyle;
            
            title.Text = "ACHIEVEMENTS";
            
            AddUIObject(title);
            
            rule = new UIObject();
            rule.Style = uiManager.ruleStyle;
            AddUIObject(rule);

            achievementsList = new UIList();

            AddUIObject(achievementsList);
		}

		//
		// "Public" methods
		//
        public override void Show(bool left) {
            // Guarded so a repeated Show doesn't restart the slide or begin a second UIAnimation
            // situation; the matching EndSituation is in OnTransitionOutEnd.
            if(!this.Visible) {
                dirty = true;

                this.achievementsList.ScrollToEntry(0);

                FramerateManager.BeginSituation(FramerateManager.Situation.UIAnimation);
                
                StartTransitionIn(left);
            }
        }
        
        public override void Hide(bool left) {
            if(Visible) {
                StartTransitionOut(left);
            }
        }

        public override void TransitionToScreen(System.Type screenType) {
            if(Visible) {
                // Read in OnTransitionOutEnd, which shows the target screen once the slide out finishes.
                this.targetScreenType = screenType;

                uiManager.HideScreen(typeof(BackScreen), false);

                StartTransitionOut(false);
            }
        }

		public override void Update() {
            // Rows are rebuilt before base.Update, and RequestResize follows because newly built
            // rows have no positions until OnResize lays them out.
            if(this.dirty) {
                this.dirty = false;
                this.BuildAchievementsList();
                this.RequestResize();
            }

            base.Update();
            
            // Escape acts only when fully shown and idle, so a key press mid-slide can't start a
            // second transition; with no previous screen it does nothing.
            if(Visible && TransitionState == TransitionState.None && Input.GetKeyDown(KeyCode.Escape)) {
                System.Type previousScreenType = uiManager.PreviousScreen;

                if(previousScreenType != null) {
                    TransitionToScreen(previousScreenType);
                }
            }
            
            // Offset in pixels, e.g. on a 1920-wide screen 25% into TransitionInLeft gives -1920 *
            // 0.75 = -1440, reaching 0 at 100%; the out cases run from 0 towards plus or minus the
            // full width.
            float transitionOffsetX = 0;
            
            switch(TransitionState) {
                case TransitionState.TransitionInLeft:
                    transitionOffsetX = -1.0f * Screen.width * (1.0f - TransitionPercentage);
                    break;
                case TransitionState.TransitionInRight:
                    transitionOffsetX = Screen.width * (1.0f - TransitionPercentage);
                    break;
                case TransitionState.TransitionOutLeft:
                    transitionOffsetX = -1.0f * Screen.width * TransitionPercentage;
                    break;
                case TransitionState.TransitionOutRight:
                    transitionOffsetX = Screen.width * TransitionPercentage;
                    break;
            }
            
            if(TransitionState != TransitionState.None) {
                TransitionOffsetX = transitionOffsetX;
            }
		}
		
		public override void OnResize() {
			// All layout derives from tileRelativeHeight, the tile height as a fraction of screen
			// height: 1/16 in portrait, 1/12 in landscape.
			bool isLandscape = Screen.width > Screen.height;

            float tileRelativeHeight = 0.0625f;

            if(isLandscape) {
                tileRelativeHeight = 1.0f/12.0f;
            }

            // Column left edge in pixels, e.g. landscape 1920x1080: 0.2*1920 - (1/12)*0.25*1080 =
            // 384 - 22.5 = 361.5; it is raised to at least the HUD height in pixels, then turned
            // into a width fraction (361.5/1920 ≈ 0.188).
            float tileDesiredLeft = (0.2f * Screen.width) - (tileRelativeHeight * 0.25f * Screen.height);

            if(tileDesiredLeft < (UIManager.GetHUDHeightPercentage(Screen.width, Screen.height) * Screen.height)) {
                tileDesiredLeft = UIManager.GetHUDHeightPercentage(Screen.width, Screen.height) * Screen.height;
            }

            tileDesiredLeft /= Screen.width;
                        
            for(int i = 0; i < tiles.Count; i++) {
                tiles[i].Left = tileDesiredLeft;
                // Width goes through the aspect ratio so each tile is square in pixels, e.g.
                // (1/12)*1080/1920 ≈ 0.047 of the width, 90 px on both axes.
                tiles[i].Width = tileRelativeHeight * Screen.height/Screen.width;
                tiles[i].Height = tileRelativeHeight;
            }

            // Landscape hides tile 0 and starts from tile 1 at -0.5, which puts the border tile at
            // 0.5 tile heights; portrait stacks all four from -0.5, which puts it at 1.5. The
            // negative start lets the top tile run off the screen edge.
            if(isLandscape) {
                tiles[0].Visible = false;
                tiles[1].Top = -0.5f * tileRelativeHeight;
            } else {
                tiles[0].Visible = true;
                tiles[0].Top = -0.5f * tileRelativeHeight;
                tiles[1].Top = tiles[0].Top + tileRelativeHeight;
            }

            tiles[2].Top = tiles[1].Top + tileRelativeHeight;
            tiles[3].Top = tiles[2].Top + tileRelativeHeight;
            

            // Update the title font size
            GUIStyle titleStyle = title.Style;
            
            // Pixel space for the title, from the tile column to 90% of the width less one tile;
            // the font size chosen below fits this width and a height of 1.4 tiles.
            float titleWidth = (Screen.width * 0.9f) - (tileDesiredLeft * Screen.width) - (tileRelativeHeight * Screen.height);

            titleStyle.fontSize = UIManager.GetFontSizeForSpace(title.Text, titleStyle,
                Mathf.RoundToInt(1.4f * tileRelativeHeight * Screen.height), titleWidth);

            float firstCharacterWidth = UIManager.GetFirstCharacterWidth(title.Text, titleStyle);

            title.FontScale = (float)titleStyle.fontSize / Screen.height;
            
            // Centres the title's first character within the tile column so that letter appears
            // framed by the border tile, then nudges it right by 3.5% of the font size.
            title.Left = ((tileDesiredLeft * Screen.width) + (0.5f * ((tileRelativeHeight * Screen.height) - firstCharacterWidth)) + (titleStyle.fontSize * 0.035f)) / Screen.width;
            title.Width = UIManager.GetStringWidth(title.Text, titleStyle) / Screen.width;
            title.Height = tileRelativeHeight;

            // These offsets match the border tile's top in each orientation; subtracting 5% of
            // FontScale lifts the text slightly.
            float titleTileOffset = 0.0f;

            if(isLandscape) {
                titleTileOffset = 0.5f * tileRelativeHeight;
            } else {
                titleTileOffset = 1.5f * tileRelativeHeight;
            }

            title.Top = titleTileOffset - (title.FontScale * 0.05f);
            

            // Position rule
            float ruleLeft = (tileDesiredLeft * Screen.width) - 1.5f * tileRelativeHeight * Screen.height;
            
            // The rule starts 1.5 tile widths left of the column but no nearer than 2.5% of the
            // width to the left edge, and runs to the right edge.
            ruleLeft = Mathf.Max(ruleLeft, 0.025f * Screen.width);
            
            rule.Left = ruleLeft / Screen.width;
            rule.Top = title.Top + (2.5f * tileRelativeHeight) - 0.075f * tileRelativeHeight;
            rule.Width = 1.0f - rule.Left;
            rule.Height = 0.15f * tileRelativeHeight;


            // Rows start one tile width left of the column and reach 95% of the screen width.
            float listLeft = ((tileDesiredLeft * Screen.width) - (tileRelativeHeight * Screen.height)) / Screen.width;
            float listWidth = ((Screen.width * 0.95f) + (tileRelativeHeight * Screen.height) - (tileDesiredLeft * Screen.width)) / Screen.width;

            // Now the list
            this.achievementsList.Left = 0.0f;
            this.achievementsList.Top = title.Top + (3.0f * tileRelativeHeight);
            this.achievementsList.Width = 1.0f;
            // List height is 8 tile heights (2/3 of the screen) in landscape and 11 (0.6875) in
            // portrait.
            this.achievementsList.Height = 8.0f * tileRelativeHeight;

            if(!isLandscape) {
                this.achievementsList.Height += 3.0f * tileRelativeHeight;
            }

            RectOffset paddingOffset = new RectOffset(
                    Mathf.CeilToInt((tileRelativeHeight * 0.15f) * Screen.height),
                    Mathf.CeilToInt((tileRelativeHeight * 0.15f) * Screen.height),
                    Mathf.CeilToInt((tileRelativeHeight * 0.15f) * Screen.height),
                    Mathf.CeilToInt((tileRelativeHeight * 0.15f) * Screen.height)
                );

            for(int i = 0; i < achievementsList.UIObjectsCount; i++) {
                this.ResizeAchievementEntry(achievementsList[i] as UIContainer, i, listLeft, listWidth, tileRelativeHeight, paddingOffset);
            }

			base.OnResize();
		}

		//
		// Event handlers
		//
		protected override void OnTransitionInStart() {
            Visible = true;

            // Disabling BackScreen turns its button off through BackScreen.Update;
            // OnTransitionInEnd enables it again.
            BackScreen backScreen = uiManager.GetScreen<BackScreen>();
            
            if(backScreen != null) {
                backScreen.Enabled = false;
            }
            
            // Placed a full screen width off the side it enters from before the first slide frame.
            TransitionOffsetX = (this.TransitionState == TransitionState.TransitionInLeft) ?
                    -1.0f * Screen.width :
                    Screen.width;
		}
		
		protected override void OnTransitionInEnd() {
            BackScreen backScreen = uiManager.GetScreen<BackScreen>();
            
            if(backScreen != null) {
                backScreen.Enabled = true;
            }
            
            TransitionOffsetX = 0;
		}

		protected override void OnTransitionOutStart() {
            BackScreen backScreen = uiManager.GetScreen<BackScreen>();
            
            if(backScreen != null) {
                backScreen.Enabled = false;
            }
		}

		protected override void OnTransitionOutEnd() {
            Visible = false;
            
            if(TransitionState == TransitionState.TransitionOutLeft) {
                // Parked a full width off the side it left from.
                TransitionOffsetX = -1.0f * Screen.width;
            } else {
                TransitionOffsetX = Screen.width;
            }

            // If a screen transition was requested, then show the resulting
            // screen with a transition.
            if(targetScreenType != null) {
                uiManager.ShowScreen(targetScreenType, true);
                // Cleared after use so a later plain Hide doesn't navigate again.
                targetScreenType = null;
            }

            // Balances the BeginSituation in Show; it runs at the end of every slide out.
            FramerateManager.EndSituation(FramerateManager.Situation.UIAnimation);
		}
        
        private void BuildAchievementsList() {
            System.Array achievementTypes = System.Enum.GetValues(typeof(AchievementsManager.Achievement));

            // Clearing first keeps repeated rebuilds from duplicating rows; one row is then added
            // per value of the Achievement enum.
            this.achievementsList.RemoveAllUIObjects();

            foreach(AchievementsManager.Achievement achievementType in achievementTypes) {
                UIContainer entry = new UIContainer();
                
                if(!AchievementsManager.IsAchievementUnlocked(achievementType)) {
                    // Dimming the container fades the icon and both labels together for locked
                    // achievements.
                    entry.Alpha = uiManager.unselectedLevelAlpha;
                }

                UIObject icon = new UIObject();
                icon.Style = uiManager.thumbnailStyle;
                icon.Texture2D = AchievementsManager.GetAchievementIcon(achievementType);
                // Children are added as icon, description, name; ResizeAchievementEntry reads them
                // back by index 0, 1 and 2, so this order must hold.
                entry.AddUIObject(icon);

                UIObject description = new UIObject();
                description.Style = uiManager.labelStyle;
                description.Alpha = 0.6f;
                description.TruncateText = true;
                description.Text = AchievementsManager.GetAchievementDescription(achievementType);
                entry.AddUIObject(description);
                
                UIObject name = new UIObject();
                name.Style = uiManager.labelStyle;
                name.Text = AchievementsManager.GetAchievementName(achievementType);
                
                entry.AddUIObject(name);

                this.achievementsList.AddUIObject(entry);
            }
        }

        private void ResizeAchievementEntry(UIContainer achievement, int index, float listLeft, float listWidth, float buttonHeightPercentage, RectOffset padding) {
            // The list item arrives through an as-cast, so anything that isn't a UIContainer shows
            // up as null and is skipped.
            if(achievement == null) {
                return;
            }
            
            achievement.Width = listWidth;
            achievement.Height = buttonHeightPercentage;

            UIObject icon = achievement[0];
            
            // The icon sits one tile width in from the list's left and is square like the column
            // tiles.
            icon.Left = listLeft + (buttonHeightPercentage * Screen.height/Screen.width);
            icon.Top = 0.0f;
            icon.Width = buttonHeightPercentage * Screen.height/Screen.width;
            icon.Height = buttonHeightPercentage;

            // Text starts 2.1 tile widths in, just past the icon's right edge at 2 tile widths.
            float textMargin = buttonHeightPercentage * 2.1f * Screen.height/Screen.width;

            UIObject description = achievement[1];
            
            description.Left = listLeft + textMargin;
            // Description is the small upper line (font 0.4 of a tile); the name fills the lower
            // 0.6 of the row with font 0.75.
            description.Top = 0.1f * buttonHeightPercentage;
            description.Width = listWidth - textMargin - listLeft;
            description.Height = buttonHeightPercentage * 0.3f;
            description.FontScale = buttonHeightPercentage * 0.4f;
            
            UIObject name = achievement[2];
            
            name.Left = listLeft + textMargin;
            name.Top = 0.3f * buttonHeightPercentage;
            name.Width = listWidth - textMargin - listLeft;
            name.Height = buttonHeightPercentage * 0.6f;
            name.FontScale = buttonHeightPercentage * 0.75f;
        }
	}
}
