using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UI;

/// <summary>
/// Keeps the settings and the progress in PlayerPrefs, reads the levels, decides which levels and
/// difficulties are open, and runs a level on the GameGrid from its start to its win.
/// </summary>
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Solved levels of a difficulty that open the next one.
	/// </summary>
	private const int LEVELS_TO_UNLOCK_DIFFICULTY = 3;
	/// <summary>
	/// Unsolved levels open at once in an open difficulty.
	/// </summary>
	private const int OPEN_UNSOLVED_LEVELS = 3;
	private const string SOLVED_KEY_FORMAT = "Solved_{0}_{1}";

	public float transitionTimeS;

	public event Action OnGameLoaded;

	private UIManager uiManager;
	private MusicManager musicManager;
	private GameGrid gameGrid;
	private Dictionary<Difficulty, List<GameLevel>> gameLevels = new Dictionary<Difficulty, List<GameLevel>>();
	private GameLevel currentLevel;
	private Difficulty currentDifficulty;
	private int currentLevelIndex;
	private bool showCurrentLevelHint;
	private bool playing;

	private bool backtrace;
	private bool hints;
	private bool sound;
	private bool tileSound;
	private bool music;
	private bool fullscreen;

	//----- Settings -----
	#region Settings
	public bool Backtrace
	{
		get { return backtrace; }
		set { backtrace = value; SaveSetting("Backtrace", value); }
	}

	public bool Hints
	{
		get { return hints; }
		set { hints = value; SaveSetting("Hints", value); }
	}

	public bool Sound
	{
		get { return sound; }
		set { sound = value; SaveSetting("Sound", value); }
	}

	public bool TileSound
	{
		get { return tileSound; }
		set { tileSound = value; SaveSetting("TileSound", value); }
	}

	public bool Music
	{
		get { return music; }
		set { music = value; SaveSetting("Music", value); }
	}

	public bool Fullscreen
	{
		get { return fullscreen; }
		set
		{
			fullscreen = value;
			Screen.fullScreen = value;
			SaveSetting("Fullscreen", value);
		}
	}
	#endregion Settings

	public bool ShowCurrentLevelHint
	{
		get { return showCurrentLevelHint; }
		set { showCurrentLevelHint = value; }
	}

	public GameLevel CurrentLevel
	{
		get { return currentLevel; }
	}

	public Difficulty CurrentDifficulty
	{
		get { return currentDifficulty; }
	}

	public int CurrentLevelIndex
	{
		get { return currentLevelIndex; }
	}

	public bool CurrentLevelHasLine
	{
		get { return gameGrid.HasLine; }
	}

	/// <summary>
	/// The major version in the system's name: "iPhone OS 7.0.4" gives 7, and no number gives 0.
	/// </summary>
	public static int IOSVersion
	{
		get
		{
			Match version = Regex.Match(SystemInfo.operatingSystem ?? string.Empty, @"\d+");
			return version.Success ? int.Parse(version.Value) : 0;
		}
	}

	public static bool isPlatformPC()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.LinuxPlayer:
			case RuntimePlatform.LinuxEditor:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Reads the levels and their solved marks, then lets the splash move on.
	/// </summary>
	public void Load()
	{
		gameLevels = new Dictionary<Difficulty, List<GameLevel>>();
		List<string> block = new List<string>();
		foreach (string line in Resources.Load<TextAsset>("levels").text.Split('\n'))
		{
			string trimmed = line.Trim();
			if (trimmed.StartsWith("#"))
				continue;
			if (trimmed.Length > 0)
				block.Add(trimmed);
			else
				AddGameLevel(block);
		}
		AddGameLevel(block);

		uiManager.NotifyGameManagerLoaded();
	}

	public List<GameLevel> GetGameLevels(Difficulty difficulty)
	{
		List<GameLevel> levels;
		return gameLevels.TryGetValue(difficulty, out levels) ? levels : null;
	}

	/// <summary>
	/// The front of the difficulty's levels: none while it is locked, else its solved count plus
	/// OPEN_UNSOLVED_LEVELS.
	/// </summary>
	public List<GameLevel> GetUnlockedGameLevels(Difficulty difficulty)
	{
		List<GameLevel> levels = GetGameLevels(difficulty);
		if (levels == null || GetRequiredLevelsToUnlock(difficulty) > 0)
			return new List<GameLevel>();
		return levels.GetRange(0, Mathf.Min(levels.Count, GetSolvedLevelCount(difficulty) + OPEN_UNSOLVED_LEVELS));
	}

	/// <summary>
	/// How many more levels of the difficulty before this one must be solved to open it. Beginner
	/// is always open.
	/// </summary>
	public int GetRequiredLevelsToUnlock(Difficulty difficulty)
	{
		if (difficulty == Difficulty.Basic)
			return 0;
		return Mathf.Max(0, LEVELS_TO_UNLOCK_DIFFICULTY - GetSolvedLevelCount(difficulty - 1));
	}

	public void StartGame(Difficulty difficulty, int index)
	{
		currentDifficulty = difficulty;
		currentLevelIndex = index;
		LoadCurrentLevel();
	}

	/// <summary>
	/// After the last level of a difficulty comes the first level of the next one.
	/// </summary>
	public void NextGameLevel()
	{
		if (currentLevelIndex < GetGameLevels(currentDifficulty).Count - 1)
			currentLevelIndex++;
		else
		{
			currentDifficulty++;
			currentLevelIndex = 0;
		}
		LoadCurrentLevel();
	}

	public void Reset()
	{
		gameGrid.ResetLevel();
	}

	public void QuitGame()
	{
		gameGrid.ClearLevel();
		if (playing)
		{
			playing = false;
			FramerateManager.EndSituation(FramerateManager.Situation.Gameplay);
		}
		musicManager.PlayMenuMusic();
	}

	/// <summary>
	/// Called by the GameGrid once no black tile is left.
	/// </summary>
	public void NotifyLevelSolved()
	{
		Difficulty nextDifficulty = currentDifficulty + 1;
		bool nextWasLocked = currentDifficulty != Difficulty.Hard && GetRequiredLevelsToUnlock(nextDifficulty) > 0;

		currentLevel.GameWon = true;
		PlayerPrefs.SetInt(string.Format(SOLVED_KEY_FORMAT, currentLevel.Difficulty, currentLevel.Order), 1);
		PlayerPrefs.Save();

		// The win screen must hear of the new difficulty before it is shown.
		if (nextWasLocked && GetRequiredLevelsToUnlock(nextDifficulty) == 0)
			uiManager.NotifyDifficultyAvailable(nextDifficulty);
		AchievementsManager.UnlockAchievements(this, uiManager);
		uiManager.NotifyGameWon();
	}

	//----- Monobehaviour Methods -----
	#region Monobehaviour
	/// <summary>
	/// Settings are read here, before any Start reads them. On a first run all are on but
	/// Fullscreen, which starts as the screen is.
	/// </summary>
	void Awake()
	{
		backtrace = PlayerPrefs.GetInt("Backtrace", 1) == 1;
		hints = PlayerPrefs.GetInt("Hints", 1) == 1;
		sound = PlayerPrefs.GetInt("Sound", 1) == 1;
		tileSound = PlayerPrefs.GetInt("TileSound", 1) == 1;
		music = PlayerPrefs.GetInt("Music", 1) == 1;
		fullscreen = PlayerPrefs.GetInt("Fullscreen", Screen.fullScreen ? 1 : 0) == 1;
		Screen.fullScreen = fullscreen;
	}

	void Start()
	{
		uiManager = FindObjectOfType<UIManager>();
		musicManager = FindObjectOfType<MusicManager>();
		gameGrid = FindObjectOfType<GameGrid>();
	}
	#endregion Monobehaviour

	private static void SaveSetting(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		PlayerPrefs.Save();
	}

	private int GetSolvedLevelCount(Difficulty difficulty)
	{
		List<GameLevel> levels = GetGameLevels(difficulty);
		return levels == null ? 0 : levels.FindAll(level => level.GameWon).Count;
	}

	/// <summary>
	/// A level's block: its difficulty and display name, then a line a row (W white, B black,
	/// N neutral; lower case marks a start tile). Blocks come in their order in the difficulty.
	/// </summary>
	private void AddGameLevel(List<string> block)
	{
		if (block.Count == 0)
			return;

		string[] header = block[0].Split(new char[] { ' ' }, 2);
		Difficulty difficulty = (Difficulty)Enum.Parse(typeof(Difficulty), header[0]);
		int rows = block.Count - 1;
		int cols = block[1].Length;
		TileColor[,] tileColors = new TileColor[rows, cols];
		bool[,] startTiles = new bool[rows, cols];
		for (int row = 0; row < rows; row++)
		{
			for (int col = 0; col < cols; col++)
			{
				char tile = block[row + 1][col];
				tileColors[row, col] = char.ToUpper(tile) == 'B' ? TileColor.Black : char.ToUpper(tile) == 'N' ? TileColor.Neutral : TileColor.White;
				startTiles[row, col] = char.IsLower(tile);
			}
		}

		if (!gameLevels.ContainsKey(difficulty))
			gameLevels[difficulty] = new List<GameLevel>();
		GameLevel level = new GameLevel(difficulty, gameLevels[difficulty].Count + 1, header[1], tileColors, startTiles);
		level.GameWon = PlayerPrefs.GetInt(string.Format(SOLVED_KEY_FORMAT, difficulty, level.Order), 0) == 1;
		gameLevels[difficulty].Add(level);
		block.Clear();
	}

	private void LoadCurrentLevel()
	{
		currentLevel = GetGameLevels(currentDifficulty)[currentLevelIndex];
		showCurrentLevelHint = false;
		gameGrid.LoadLevel(currentLevel);
		if (!playing)
		{
			playing = true;
			FramerateManager.BeginSituation(FramerateManager.Situation.Gameplay);
		}
		musicManager.PlayNewTrack();
		if (OnGameLoaded != null)
			OnGameLoaded();
	}
}
