using UnityEngine;

/// <summary>
/// One level as the level data gives it: its place in its difficulty and its tiles, row 0 at the
/// top. The thumbnail art is missing, so every level shows the same blank placeholder.
/// </summary>
public class GameLevel
{
	private static Texture2D thumbnail;

	private Difficulty difficulty;
	private int order;
	private string displayName;
	private TileColor[,] tileColors;
	private bool[,] startTiles;
	private bool gameWon;

	public GameLevel(Difficulty difficulty, int order, string displayName, TileColor[,] tileColors, bool[,] startTiles)
	{
		this.difficulty = difficulty;
		this.order = order;
		this.displayName = displayName;
		this.tileColors = tileColors;
		this.startTiles = startTiles;
	}

	public Difficulty Difficulty
	{
		get { return difficulty; }
	}

	/// <summary>
	/// 1-based place in its difficulty.
	/// </summary>
	public int Order
	{
		get { return order; }
	}

	public string DisplayName
	{
		get { return displayName; }
	}

	public Texture2D Thumbnail
	{
		get
		{
			if (thumbnail == null)
				thumbnail = new Texture2D(64, 64);
			return thumbnail;
		}
	}

	public bool GameWon
	{
		get { return gameWon; }
		set { gameWon = value; }
	}

	public int Rows
	{
		get { return tileColors.GetLength(0); }
	}

	public int Cols
	{
		get { return tileColors.GetLength(1); }
	}

	public TileColor GetTileColor(int row, int col)
	{
		return tileColors[row, col];
	}

	public bool IsStartTile(int row, int col)
	{
		return startTiles[row, col];
	}
}
