/*
 * Shows the levels of one difficulty as a scrolling list, marks the chosen entry, and slides the
 * screen in and out sideways. The Difficulty and SelectedLevel setters and Show only raise dirty
 * flags. Update then does the work: it sets the title and the unlock message, rebuilds the list,
 * requests a resize and re-marks the selection. OnResize and ResizeLevelEntry lay out the entries,
 * finding each child by its position. That position order is fixed in BuildLevelList, so the three
 * methods must change together. Button clicks and Escape set a transition goal, and
 * OnTransitionOutEnd reads it to start a game through the HUD screen or to show another screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UI;

namespace UI
{
	/// <summary>
	/// Screen for choosing a game level
	/// </summary>
	public class LevelSelectScreen : UIScreen
	{
		#region Fields
		
		// Settings
		
		private const string LEVEL_DETAILS_FORMAT = "{0}-{1:00}";
		/// <summary>
		/// Filled with the count of levels still locked: with 10 levels and 6 unlocked it reads "+4
		/// Locked".
		/// </summary>
		private const string LEVEL_LOCKED_FORMAT = "+{0} Locked";
		/// <summary>
		/// Filled with the number of levels required and the next difficulty's display text.
		/// </summary>
		private const string LEVEL_UNLOCKED_DETAILS_FORMAT = "Solve {0} to unlock {1}";

		// State
		
		private List<UIObject> tiles = new List<UIObject>();
		private UIObject title;
		private UIObject rule;
		private UIContainer unlockMessageRule;
		private UIObject unlockMessageText;
		private UIList levelList;
		/// <summary>
		/// Starts true so the first Update builds the title, the unlock message and the list.
		/// </summary>
		private bool dirty = true;
		private bool selectedLevelDirty = true;	// if dirty, then the selected level will be updated too
		/// <summary>
		/// Set by the level buttons or TransitionToScreen, read once in OnTransitionOutEnd and then
		/// reset to None.
		/// </summary>
		private TransitionGoal transitionGoal = TransitionGoal.None;
		/// <summary>
		/// Only used when transitionGoal is Back.
		/// </summary>
		private Type targetScreenType = null;
		
		/// <summary>
		/// When true, the last child of levelList is the lock cell and not a playable level;
		/// ResizeLevelEntry and UpdateSelectedLevel both rely on this.
		/// </summary>
		private bool hasLockedLevels = false;
		/// <summary>
		/// Zero on Hard and when no more levels are required, which hides the unlock message.
		/// </summary>
		private int unlockNextDifficultyCount = 0;
		
		private Difficulty difficulty = Difficulty.Easy;
		/// <summary>
		/// The difficulty intended to be shown
		/// </summary>
		public Difficulty Difficulty
		{
			get
			{
				return difficulty;
			}
			set
			{
				// Uses |= so that setting the same value cannot clear a rebuild that is already
				// pending.
				this.dirty |= difficulty != value;
				difficulty = value;
			}
		}
		
		private int selectedLevel = 0;
		/// <summary>
		/// The index of the currently selected level
		/// </summary>
		public int SelectedLevel
		{
			get
			{
				return selectedLevel;
			}
			set
			{
				// There is no range check; an index no entry has just leaves every entry unmarked
				// in UpdateSelectedLevel.
				if(selectedLevel != value) selectedLevelDirty = true;
				selectedLevel = value;
			}
		}
		#endregion
		
		#region Constructors
		
		public LevelSelectScreen(UIManager uiManager) : base(uiManager)
		{
			// Add Image Tiles
			
			UIObject tileTransparent = new UIObject();
			tileTransparent.Alpha = uiManager.tileFadedAlpha;
			tileTransparent.Style = uiManager.tileFadedStyle;
			
			UIObject tileBorder = new UIObject();
			tileBorder.Style = uiManager.tileBorderCutStyle;
			
			// OnResize places tiles by index, so this order matters: 0, 1 and 3 are faded tiles
			// and 2 is the border tile.
			tiles.Add(tileTransparent);
			tiles.Add(tileTransparent.Clone());
			tiles.Add(tileBorder);
			tiles.Add(tileTransparent.Clone());
			
			foreach(UIObject tile in tiles) AddUIObject(tile);
			
			// Add Title
			
			title = new UIObject();
			title.Style = uiManager.labelStyle;
			AddUIObject(title);
			
			// Add Rule
			
			rule = new UIObject();
			rule.Style = uiManager.ruleStyle;
			AddUIObject(rule);
			
			// Add Unlock Difficulty Message
			
			unlockMessageRule = new UIContainer();
			unlockMessageRule.Style = uiManager.labelStyle;
			unlockMessageRule.Visible = false;
			AddUIObject(unlockMessageRule);
			
			UIObject unlockMessageRuleLeft = new UIObject();
			unlockMessageRuleLeft.Style = uiManager.unlockMessageRuleLeftStyle;
			// Children of unlockMessageRule are read by index in OnResize: [0] is the left cap and
			// [1] the middle strip, then the text.
			unlockMessageRule.AddUIObject(unlockMessageRuleLeft);
			
			UIObject unlockMessageRuleMid = new UIObject();
			unlockMessageRuleMid.Style = uiManager.unlockMessageRuleStyle;
			unlockMessageRule.AddUIObject(unlockMessageRuleMid);
			
			unlockMessageText = new UIObject();
			// Copies labelStyle so that the white text colour does not change the shared label
			// style.
			GUIStyle unlockMessageTextStyle = new GUIStyle(uiManager.labelStyle);
			unlockMessageTextStyle.normal.textColor = Color.white;
			unlockMessageText.Style = unlockMessageTextStyle;
			unlockMessageRule.AddUIObject(unlockMessageText);
			
			// Add Level List
			
			levelList = new UIList();
			AddUIObject(levelList);
		}
		#endregion
		
		#region Interface
		
		public override void Show(bool left)
		{
			// Returns early when already visible, so a repeated Show does not restart the
			// animation or begin a second framerate situation.
			if(Visible) return;
			// Forces a rebuild on each show, so lock and solved states reflect the game's current
			// progress.
			dirty = true;
			levelList.ScrollToEntry(selectedLevel);
			
			// Paired with the EndSituation call in OnTransitionOutEnd.
			FramerateManager.BeginSituation(FramerateManager.Situation.UIAnimation);
			
			StartTransitionIn(left);
		}
		
		public override void Hide(bool left)
		{
			// No transition goal is set here, so OnTransitionOutEnd only hides the screen.
			if(!Visible) return;
			
			StartTransitionOut(left);
		}
		
		public override void TransitionToScreen(Type screenType)
		{
			if(Visible == false) return;

			// Back slides out to the right, the opposite of a level start.
			transitionGoal = TransitionGoal.Back;
			targetScreenType = screenType;
			StartTransitionOut(false);
		}
		#endregion
		
		#region Update
		
		/// <summary>
		/// Updates the UI
		/// </summary>
		public override void Update()
		{
			// Update information if dirty
			
			if(dirty)
			{
				dirty = false;
				// A rebuild always re-marks the selection, because new entries start at the
				// unselected alpha with their play buttons hidden.
				selectedLevelDirty = true;
				
				// Title
				
				title.Text = UIManager.GetLevelDifficultyText(difficulty).ToUpper();
				
				// Unlock Difficulty
				
				if(difficulty == Difficulty.Hard) unlockNextDifficultyCount = 0;
				else unlockNextDifficultyCount = uiManager.GameManager.GetRequiredLevelsToUnlock(difficulty + 1);
				
				if(unlockNextDifficultyCount > 0)
				{
					unlockMessageRule.Visible = true;
					unlockMessageText.Text = string.Format(LEVEL_UNLOCKED_DETAILS_FORMAT, unlockNextDifficultyCount, UIManager.GetLevelDifficultyText(difficulty + 1));
				}
				else
				{
					unlockMessageRule.Visible = false;
				}
				
				// Level List
				
				BuildLevelList();
				// The rebuilt entries have no positions yet, so a resize is requested here.
				RequestResize();
			}
			// Runs after any rebuild, so it reads the new list children.
			if(selectedLevelDirty)
			{
				selectedLevelDirty = false;
				UpdateSelectedLevel();
			}
			
			// Update UI
			
			base.Update();
			
			// Check Back Navigation
			
			// back navigation on key press
			if(Visible && TransitionState == UI.TransitionState.None && Input.GetKeyDown(KeyCode.Escape))
			{
				// Only checked while visible and idle, so Escape cannot interrupt a running
				// transition.
				Type previousScreen = uiManager.PreviousScreen;
				if(previousScreen != null) TransitionToScreen(previousScreen);
			}
			
			// Horizontal Animation
			
			float horizontalOffset = 0f;
			
			// At 800 px wide and 25% through TransitionInLeft the offset is -800 × 0.75 = -600,
			// moving toward 0; at 25% of TransitionOutRight it is 200.
			switch(TransitionState)
			{
			case UI.TransitionState.TransitionInLeft:
				horizontalOffset = -1f * UnityEngine.Screen.width * (1f - TransitionPercentage);
				break;
			case UI.TransitionState.TransitionInRight:
				horizontalOffset = UnityEngine.Screen.width * (1f - TransitionPercentage);
				break;
			case UI.TransitionState.TransitionOutLeft:
				horizontalOffset = -1f * UnityEngine.Screen.width * TransitionPercentage;
				break;
			case UI.TransitionState.TransitionOutRight:
				horizontalOffset = UnityEngine.Screen.width * TransitionPercentage;
				break;
			}
			
			// While idle (None), keep the offset left by OnTransitionInEnd.
			if(TransitionState != UI.TransitionState.None)
				TransitionOffsetX = horizontalOffset;
		}
		
		public override void OnResize ()
		{
			// Row height is a fraction of screen height: 1/16 in portrait and 1/12 in landscape.
			bool orientationLandscape = UnityEngine.Screen.width > UnityEngine.Screen.height;
	
			float buttonHeightPercentage = 0.0625f;
			
			if(orientationLandscape) buttonHeightPercentage = 1.0f / 12;
				
			// Despite its name, this holds pixels until the division below. At 1920×1080 landscape
			// it is 384 − 1080/12 × 0.25 = 361.5 px, raised to the HUD height if smaller, then
			// divided by 1920 to give about 0.188.
			float leftBorderPercentage = UnityEngine.Screen.width * 0.2f - UnityEngine.Screen.height * buttonHeightPercentage * 0.25f;
			if(leftBorderPercentage < UIManager.GetHUDHeightPercentage(UnityEngine.Screen.width, UnityEngine.Screen.height) * UnityEngine.Screen.height) // margin for back button
			leftBorderPercentage = UIManager.GetHUDHeightPercentage(UnityEngine.Screen.width, UnityEngine.Screen.height) * UnityEngine.Screen.height;
				
			leftBorderPercentage /= UnityEngine.Screen.width;
			
			for(int i = 0; i < tiles.Count; i++)
			{
				tiles[i].Left = leftBorderPercentage;

				// Turns the row height into a width fraction so the tiles come out square.
				tiles[i].Width = buttonHeightPercentage * UnityEngine.Screen.height / UnityEngine.Screen.width;
				tiles[i].Height = buttonHeightPercentage;
			}

			// Landscape hides tile 0 and starts the column at tile 1, half a row above the top;
			// portrait keeps all four tiles.
			if(orientationLandscape)
			{
				tiles[0].Visible = false;
				tiles[1].Top = -0.5f* buttonHeightPercentage;
			}
			else
			{
				tiles[0].Visible = true;
				tiles[0].Top = -0.5f * buttonHeightPercentage;
				tiles[1].Top = tiles[0].Top + buttonHeightPercentage;
			}
			
			tiles[2].Top = tiles[1].Top + buttonHeightPercentage;
			tiles[3].Top = tiles[2].Top + buttonHeightPercentage;
			
			// Title
			
			GUIStyle titleStyle = title.Style;
			
			// Width in pixels left for the title: 90% of the screen, less the tile column's left
			// edge and one row.
			float maxTitleWidth = UnityEngine.Screen.width * 0.9f - leftBorderPercentage * UnityEngine.Screen.width - buttonHeightPercentage * UnityEngine.Screen.height;
			
			// Picks a font size that fits both 1.4 row heights and maxTitleWidth.
			titleStyle.fontSize = UIManager.GetFontSizeForSpace(title.Text, titleStyle, Mathf.RoundToInt(buttonHeightPercentage * UnityEngine.Screen.height * 1.4f), maxTitleWidth); 
			
			float firstCharacterWidth = UIManager.GetFirstCharacterWidth(title.Text, titleStyle);
			title.FontScale = (float) titleStyle.fontSize / UnityEngine.Screen.height;
			
			// Centres the title's first character on the tile column: the column's left edge plus
			// half a row, less half that character's width, plus a small nudge in proportion to
			// the font size.
			title.Left = (leftBorderPercentage * UnityEngine.Screen.width + buttonHeightPercentage * 0.5f * UnityEngine.Screen.height - firstCharacterWidth * 0.5f + titleStyle.fontSize * 0.035f) / UnityEngine.Screen.width;
			title.Width = UIManager.GetStringWidth(title.Text, titleStyle) / UnityEngine.Screen.width;
			title.Height = buttonHeightPercentage;
			
			if(orientationLandscape) title.Top = 0.5f * buttonHeightPercentage - title.FontScale * 0.05f;
			else title.Top = 1.5f * buttonHeightPercentage - title.FontScale * 0.05f;
			
			// Rule
			
			float ruleLeft = leftBorderPercentage * UnityEngine.Screen.width - 1.5f * buttonHeightPercentage * UnityEngine.Screen.height;
			// Keeps the rule at least 2.5% of the screen width from the left edge.
			ruleLeft = Mathf.Max(ruleLeft, 0.025f * UnityEngine.Screen.width);
			
			rule.Left = ruleLeft / UnityEngine.Screen.width;
			// Places the rule 2.5 rows below the title and centres its 0.15-row height on that
			// line.
			rule.Top = title.Top + 2.5f * buttonHeightPercentage - 0.075f * buttonHeightPercentage; 
			rule.Width = 1f - rule.Left;
			rule.Height = 0.15f * buttonHeightPercentage;
				
			// Level List
			
			float levelsOffsetX = (leftBorderPercentage * UnityEngine.Screen.width - buttonHeightPercentage * UnityEngine.Screen.height) / UnityEngine.Screen.width;
			float levelsWidth = (UnityEngine.Screen.width * 0.95f + buttonHeightPercentage * UnityEngine.Screen.height - leftBorderPercentage * UnityEngine.Screen.width) / UnityEngine.Screen.width;
	
			levelList.Left = 0;
			levelList.Top = title.Top + 3 * buttonHeightPercentage;
			levelList.Width = 1f;
			// Eight rows high, plus three more in portrait where the screen is taller.
			levelList.Height = buttonHeightPercentage * 8;
			if(orientationLandscape == false) levelList.Height += buttonHeightPercentage * 3;
			
			// Unlock Difficulty Message
			
			UIObject unlockMessageRuleLeft = unlockMessageRule[0];
			UIObject unlockMessageRuleMid = unlockMessageRule[1];
			
			unlockMessageRule.Top = rule.Top + rule.Height * 0.75f;
			unlockMessageRule.Height = buttonHeightPercentage * 0.4f;
			
			// Checks the top in pixels for evenness; an odd value moves up one pixel, as does a
			// fractional one (300.5 becomes 299.5), since it is not rounded.
			if(unlockMessageRule.Top * UnityEngine.Screen.height % 2 != 0)
				unlockMessageRule.Top = (unlockMessageRule.Top * UnityEngine.Screen.height - 1) / UnityEngine.Screen.height; // ensure that it is even
			
			unlockMessageRuleLeft.Top = 0;
			unlockMessageRuleLeft.Left = 0;
			// The left cap is square: its height converted to a width fraction.
			unlockMessageRuleLeft.Width = unlockMessageRule.Height * UnityEngine.Screen.height / UnityEngine.Screen.width;
			unlockMessageRuleLeft.Height = unlockMessageRule.Height;
			
			unlockMessageRuleMid.Top = 0;
			unlockMessageRuleMid.Left = unlockMessageRuleLeft.Width;
			// The middle strip is 1024/32 = 32 times its height in pixels, capped at the width
			// left after the cap.
			unlockMessageRuleMid.Width = Mathf.Min(unlockMessageRule.Height * UnityEngine.Screen.height * 1024 / 32 / UnityEngine.Screen.width, 1f - unlockMessageRule.Left - unlockMessageRuleLeft.Width);
			unlockMessageRuleMid.Height = unlockMessageRule.Height;
			
			// The text starts 24/32 of the way across the left cap.
			float unlockMessageLeftOffset = unlockMessageRuleLeft.Width * 24 / 32;
			
			// Half a row right of levelsOffsetX, which lines the text up with the centre of the
			// entries' play-button column.
			float unlockMessageTextOffset = levelsOffsetX + buttonHeightPercentage * UnityEngine.Screen.height * 0.5f / UnityEngine.Screen.width;
			
			// Shifts the container left by the cap offset so the text child, at
			// unlockMessageLeftOffset inside it, lands on unlockMessageTextOffset.
			unlockMessageRule.Left = unlockMessageTextOffset - unlockMessageLeftOffset;
			unlockMessageRule.Width = 1f - unlockMessageRule.Left;
			
			unlockMessageText.Left = unlockMessageLeftOffset;
			unlockMessageText.Top = unlockMessageRule.Height * -0.1f;
			unlockMessageText.Width = 1f - unlockMessageTextOffset - 0.05f;
			unlockMessageText.Height = unlockMessageRule.Height;
			unlockMessageText.FontScale = unlockMessageText.Height;
			
			// Equal padding on all four sides: 15% of a row in pixels, rounded up; a 90 px row
			// gives 13.5, which becomes 14.
			RectOffset levelPadding = new RectOffset(Mathf.CeilToInt(buttonHeightPercentage * 0.15f * UnityEngine.Screen.height), Mathf.CeilToInt(buttonHeightPercentage * 0.15f * UnityEngine.Screen.height), Mathf.CeilToInt(buttonHeightPercentage * 0.15f * UnityEngine.Screen.height), Mathf.CeilToInt(buttonHeightPercentage * 0.15f * UnityEngine.Screen.height));
			// Entries are found by position, so this depends on the layout fixed in
			// BuildLevelList.
			for(int i = 0; i < levelList.UIObjectsCount; i++)
				ResizeLevelEntry(levelList[i] as UIContainer, i, levelsOffsetX, levelsWidth, buttonHeightPercentage, levelPadding);
				
			base.OnResize();
		}
		#endregion
		
		#region Transition and Navigation Events
		
		protected override void OnTransitionInStart()
		{
			// Made visible first so the first animated frame is drawn.
			Visible = true;
			
			// disable back
			BackScreen back = uiManager.GetScreen<BackScreen>();
			if(back != null) back.Enabled = false;
			
			// Starts a full screen width off to the side the transition comes from.
			TransitionOffsetX = TransitionState == UI.TransitionState.TransitionInLeft ? -1f * UnityEngine.Screen.width : UnityEngine.Screen.width;
		}
		
		protected override void OnTransitionInEnd()
		{
			// enable back
			BackScreen back = uiManager.GetScreen<BackScreen>();
			if(back != null) back.Enabled = true;
			
			// Update leaves this zero offset in place while the screen is idle.
			TransitionOffsetX = 0;
		}
		
		protected override void OnTransitionOutStart()
		{
			// disable back
			BackScreen back = uiManager.GetScreen<BackScreen>();
			if(back != null) back.Enabled = false;
			
			// Music stops only when leaving to play a level, not on Back or Hide.
			if(transitionGoal == TransitionGoal.Level) uiManager.MusicManager.Stop();
		}

		protected override void OnTransitionOutEnd()
		{
			Visible = false;
			
			// Leaves the screen parked a full width off to the side it left toward.
			TransitionOffsetX = TransitionState == UI.TransitionState.TransitionOutLeft ? -1f * UnityEngine.Screen.width : UnityEngine.Screen.width;
			
			switch(transitionGoal)
			{
			case TransitionGoal.Level:
				// alert HUDScreen
				HUDScreen hud = uiManager.GetScreen<HUDScreen>();
				// The HUD is given the difficulty and level before it is shown, and the game
				// starts only after that.
				if(hud != null) hud.SetLevelSelectTarget(difficulty, selectedLevel);
				
				uiManager.ShowScreen(typeof(HUDScreen), false);
				// start new game
				uiManager.GameManager.StartGame(difficulty, selectedLevel);
				break;
			case TransitionGoal.Back:
				if(targetScreenType != null) uiManager.ShowScreen(targetScreenType, true);
				break;
			}
			// Reset so a later Hide or Back does not repeat a level start.
			transitionGoal = TransitionGoal.None;

			FramerateManager.EndSituation(FramerateManager.Situation.UIAnimation);
		}

		#endregion
		
		#region Internal Level List UI Management
		
		/// <summary>
		/// Rebuilds every entry from scratch; when either level list is null the list stays empty
		/// and hasLockedLevels stays false.
		/// </summary>
		private void BuildLevelList()
		{
			// Clear existing UI
			
			levelList.RemoveAllUIObjects();
			
			// Rebuild UI
			
			hasLockedLevels = false;
			
			List<GameLevel> allLevels = uiManager.GameManager.GetGameLevels(difficulty);
			List<GameLevel> unlockedLevels = uiManager.GameManager.GetUnlockedGameLevels(difficulty);
			
			if(allLevels != null && unlockedLevels != null)
			{
				hasLockedLevels = allLevels.Count != unlockedLevels.Count;
				// With 10 levels and 6 unlocked there are 7 entries: the 6 unlocked levels plus
				// one lock cell. With none locked, every level gets an entry.
				int totalCount = hasLockedLevels ? unlockedLevels.Count + 1 : allLevels.Count;
				
				for(int i = 0; i < totalCount; i++)
				{
					if(!hasLockedLevels || i < unlockedLevels.Count)
					{
						// The for loop has one variable i for all iterations, so the click
						// handlers below need this per-iteration copy.
						int levelIndex = i;
		
						UIContainer uiContainer = new UIContainer();
						uiContainer.Alpha = uiManager.unselectedLevelAlpha;
						
						// Child order is fixed: [0] play button, [1] thumbnail, [2] solved marker,
						// [3] details, [4] name, [5] info button. ResizeLevelEntry and
						// UpdateSelectedLevel read children by these indices.
						UIButton button = new UIButton();
						button.Style = uiManager.playButtonStyle;
						button.Visible = false;
						// The play button starts the selected level at once. It is only shown on
						// the selected entry.
						button.OnClick += delegate {
							uiManager.SoundManager.PlaySound(uiManager.buttonClickAudioClip);
							transitionGoal = TransitionGoal.Level;
							StartTransitionOut(true);
						};
						uiContainer.AddUIObject(button);
						
						GameLevel level;
						if(hasLockedLevels) level = unlockedLevels[i];
						else level = allLevels[i];
						
						UIObject thumbnail = new UIObject();
						thumbnail.Style = uiManager.thumbnailStyle;
						thumbnail.Texture2D = level.Thumbnail;
						uiContainer.AddUIObject(thumbnail);
						
						UIObject solvedIndicator = new UIObject();
						solvedIndicator.Style = level.GameWon ? uiManager.levelSolvedStyle : uiManager.levelUnsolvedStyle;
						solvedIndicator.Alpha = 0.6f;
						uiContainer.AddUIObject(solvedIndicator);
						
						UIObject levelDetailsLabel = new UIObject();
						levelDetailsLabel.Style = uiManager.labelStyle;
						// Level order 3 gives the difficulty text followed by "-03".
						levelDetailsLabel.Text = string.Format(LEVEL_DETAILS_FORMAT, UIManager.GetLevelDifficultyText(level.Difficulty), level.Order);
						levelDetailsLabel.Alpha = 0.6f;
						uiContainer.AddUIObject(levelDetailsLabel);
						
						UIObject displayNameLabel = new UIObject();
						displayNameLabel.Style = uiManager.labelStyle;
						displayNameLabel.Text = level.DisplayName;
						uiContainer.AddUIObject(displayNameLabel);

						UIButton infoButton = new UIButton();
						infoButton.Style = uiManager.labelStyle;
						// A first click selects this entry; a click on the entry already selected
						// starts the level.
						infoButton.OnClick += delegate {
							uiManager.SoundManager.PlaySound(uiManager.buttonClickAudioClip);
							if(SelectedLevel != levelIndex) SelectedLevel = levelIndex;
							else
							{
								transitionGoal = TransitionGoal.Level;
								StartTransitionOut(true);
							}
						};
						uiContainer.AddUIObject(infoButton);
						
						levelList.AddUIObject(uiContainer);
					}
					else
					{
						// The lock cell has two children: [0] the lock image and [1] a label with
						// the count of locked levels.
						UIContainer uiContainer = new UIContainer();
						uiContainer.Alpha = uiManager.unselectedLevelAlpha;
						
						UIObject lock_ = new UIObject();
						lock_.Style = uiManager.lockStyle;
						uiContainer.AddUIObject(lock_);
						
						UIObject lockLabel = new UIObject();
						lockLabel.Style = uiManager.labelStyle;
						lockLabel.Text = string.Format(LEVEL_LOCKED_FORMAT, allLevels.Count - unlockedLevels.Count);
						uiContainer.AddUIObject(lockLabel);
						
						levelList.AddUIObject(uiContainer);
					}
				}
			}
		}
		
		/// <summary>
		/// All positions are screen fractions; widths given in row heights are turned into width
		/// fractions through height / width.
		/// </summary>
		private void ResizeLevelEntry(UIContainer level, int index, float listLeft, float listWidth, float buttonHeightPercentage, RectOffset padding)
		{
			if(level == null) return;
			
			// Only the last child can be the lock cell, and only when some levels are locked.
			bool levelCellIsLocked = hasLockedLevels && index == levelList.UIObjectsCount-1;
			
			level.Width = listWidth;
			level.Height = buttonHeightPercentage;
			if(!levelCellIsLocked)
			{
				UIObject playButton = level[0];
				playButton.Left = listLeft + buttonHeightPercentage * 0.05f * UnityEngine.Screen.height / UnityEngine.Screen.width;
				playButton.Top = buttonHeightPercentage * 0.05f;
				playButton.Width = buttonHeightPercentage * 0.9f * UnityEngine.Screen.height / UnityEngine.Screen.width;
				playButton.Height = buttonHeightPercentage * 0.9f;

				UIObject thumbnail = level[1];
				thumbnail.Left = listLeft + buttonHeightPercentage * UnityEngine.Screen.height / UnityEngine.Screen.width;
				thumbnail.Top = 0;
				thumbnail.Width = buttonHeightPercentage * UnityEngine.Screen.height / UnityEngine.Screen.width;
				thumbnail.Height = buttonHeightPercentage;
				GUIStyle thumbnailStyle = thumbnail.Style;
				// Sets the padding on the style object the thumbnail returns, then assigns it
				// back.
				thumbnailStyle.padding = padding;
				thumbnail.Style = thumbnailStyle;
				
				// 2.1 rows from listLeft: the play-button row, the thumbnail row and a 0.1-row
				// gap.
				float thumbnailWidthEdge = buttonHeightPercentage * 2.1f * UnityEngine.Screen.height / UnityEngine.Screen.width;
				
				UIObject solvedIndicator = level[2];
				solvedIndicator.Left = listLeft + thumbnailWidthEdge;
				solvedIndicator.Top = buttonHeightPercentage * 0.125f;
				solvedIndicator.Height = buttonHeightPercentage * 0.3f;
				// Square marker: its height converted to a width fraction.
				solvedIndicator.Width = solvedIndicator.Height * UnityEngine.Screen.height / UnityEngine.Screen.width;
				
				UIObject levelDetailsLabel = level[3];
				levelDetailsLabel.Left = listLeft + thumbnailWidthEdge + solvedIndicator.Width + buttonHeightPercentage * 0.1f * UnityEngine.Screen.height / UnityEngine.Screen.width;
				levelDetailsLabel.Top = 0.1f * buttonHeightPercentage;
				levelDetailsLabel.Width = listWidth - thumbnailWidthEdge - listLeft - solvedIndicator.Width - buttonHeightPercentage * 0.1f;
				levelDetailsLabel.Height = buttonHeightPercentage * 0.3f;
				levelDetailsLabel.FontScale = buttonHeightPercentage * 0.4f;

				UIObject levelNameLabel = level[4];
				levelNameLabel.Left = listLeft + thumbnailWidthEdge;
				levelNameLabel.Top = 0.3f * buttonHeightPercentage;
				levelNameLabel.Width = listWidth - thumbnailWidthEdge - listLeft;
				levelNameLabel.Height = buttonHeightPercentage * 0.6f;
				levelNameLabel.FontScale = buttonHeightPercentage * 0.75f;

				UIObject levelInfoButton = level[5];
				levelInfoButton.Left = listLeft + buttonHeightPercentage * UnityEngine.Screen.height / UnityEngine.Screen.width;
				levelInfoButton.Top = 0;
				// Covers everything from the thumbnail to the entry's right edge, so a click
				// anywhere on the row text reaches the info button.
				levelInfoButton.Width = (listWidth * UnityEngine.Screen.width - buttonHeightPercentage * UnityEngine.Screen.height) / UnityEngine.Screen.width;
				levelInfoButton.Height = buttonHeightPercentage;
			}
			else
			{
				UIObject lock_ = level[0];
				lock_.Left = listLeft + buttonHeightPercentage * UnityEngine.Screen.height / UnityEngine.Screen.width;
				lock_.Top = 0;
				lock_.Width = buttonHeightPercentage * UnityEngine.Screen.height / UnityEngine.Screen.width;
				lock_.Height = buttonHeightPercentage;
				
				float thumbnailWidthEdge = buttonHeightPercentage * 2.1f * UnityEngine.Screen.height / UnityEngine.Screen.width;
				UIObject lockLabel = level[1];
				lockLabel.Left = listLeft + thumbnailWidthEdge;
				lockLabel.Top = 0.3f * buttonHeightPercentage;
				lockLabel.Width = listWidth - thumbnailWidthEdge;
				lockLabel.Height = buttonHeightPercentage * 0.6f;
				lockLabel.FontScale = buttonHeightPercentage * 0.75f;
			}
		}

		/// <summary>
		/// Gives the selected entry full alpha and shows its play button; the others are dimmed and
		/// their play buttons hidden. The lock cell is left alone.
		/// </summary>
		private void UpdateSelectedLevel()
		{
			// update level state
			for(int i = 0; i < levelList.UIObjectsCount; i++)
			{
				bool levelCellIsLocked = hasLockedLevels && i == levelList.UIObjectsCount-1;
				
				UIContainer level = levelList[i] as UIContainer;
				
				if(!levelCellIsLocked && level != null)
				{
					if(selectedLevel == i)
					{
						level[0].Visible = true;
						level.Alpha = 1.0f;	
					}
					else
					{
						level[0].Visible = false;
						level.Alpha = uiManager.unselectedLevelAlpha;
					}
				}
			}
		}
		#endregion
		
		#region Enums
		
		/// <summary>
		/// Records why the screen is leaving, so OnTransitionOutEnd knows what to show next.
		/// </summary>
		private enum TransitionGoal
		{
			None,
			Level,
			Back
		}
		#endregion
	}
}
