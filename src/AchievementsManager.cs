using UnityEngine;
using System;
using UI;

/// <summary>
/// The achievements, kept as unlocked in PlayerPrefs. The icon art is missing, so every icon is
/// the same blank placeholder.
/// </summary>
public static class AchievementsManager
{
	public enum Achievement
	{
		FirstLevel,
		AllBeginner,
		AllEasy,
		AllMedium,
		AllAdvanced
	}

	private const string UNLOCKED_KEY_FORMAT = "Achievement_{0}";

	private static Texture2D icon;

	public static string GetAchievementName(Achievement achievement)
	{
		if (achievement == Achievement.FirstLevel)
			return "First Solve";
		return UIManager.GetLevelDifficultyText(GetDifficulty(achievement)) + " Master";
	}

	public static string GetAchievementDescription(Achievement achievement)
	{
		if (achievement == Achievement.FirstLevel)
			return "Solve a level";
		return "Solve every " + UIManager.GetLevelDifficultyText(GetDifficulty(achievement)) + " level";
	}

	public static Texture2D GetAchievementIcon(Achievement achievement)
	{
		if (icon == null)
			icon = new Texture2D(64, 64);
		return icon;
	}

	public static bool IsAchievementUnlocked(Achievement achievement)
	{
		return PlayerPrefs.GetInt(string.Format(UNLOCKED_KEY_FORMAT, achievement), 0) == 1;
	}

	/// <summary>
	/// Called on each solve: every achievement it earns that isn't unlocked yet is saved and
	/// queued in the popup, which shows the rest of its queue itself.
	/// </summary>
	public static void UnlockAchievements(GameManager gameManager, UIManager uiManager)
	{
		foreach (Achievement achievement in Enum.GetValues(typeof(Achievement)))
		{
			bool earned = achievement == Achievement.FirstLevel ||
				gameManager.GetGameLevels(GetDifficulty(achievement)).TrueForAll(level => level.GameWon);
			if (earned && !IsAchievementUnlocked(achievement))
			{
				PlayerPrefs.SetInt(string.Format(UNLOCKED_KEY_FORMAT, achievement), 1);
				PlayerPrefs.Save();
				uiManager.AddAchievementToPopupQueue(achievement);
				uiManager.ShowScreen(typeof(AchievementPopup), false);
			}
		}
	}

	/// <summary>
	/// The difficulty whose levels all earn the achievement, in the order of both enums.
	/// </summary>
	private static Difficulty GetDifficulty(Achievement achievement)
	{
		return (Difficulty)(achievement - Achievement.AllBeginner);
	}
}
