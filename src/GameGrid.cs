using UnityEngine;
using System.Collections.Generic;
using UI;

/// <summary>
/// The board. It clones a level's tiles from the tile prefab, turns the pointer into tile
/// selections, draws line segments between neighbouring tiles and tells the GameManager when no
/// black tile is left.
/// </summary>
public class GameGrid : MonoBehaviour
{
	public GameTile tilePrefab;
	public BackgroundGrid backgroundGrid;

	private GameManager gameManager;
	private SoundManager soundManager;
	private GameTile[,] tiles;
	private List<GameLineSegment> lineSegments = new List<GameLineSegment>();
	private GameTile lineEnd;
	private GameTile pointerTile;
	private int segmentsSincePress;
	private bool solved;
	private int viewWidth;
	private int viewHeight;

	/// <summary>
	/// Null outside the board.
	/// </summary>
	public GameTile this[int row, int col]
	{
		get
		{
			if (tiles == null || row < 0 || col < 0 || row >= tiles.GetLength(0) || col >= tiles.GetLength(1))
				return null;
			return tiles[row, col];
		}
	}

	public bool ShowHint
	{
		get { return gameManager.ShowCurrentLevelHint; }
	}

	public bool HasLine
	{
		get { return lineSegments.Count > 0; }
	}

	public void LoadLevel(GameLevel level)
	{
		ClearLevel();
		tiles = new GameTile[level.Rows, level.Cols];
		for (int row = 0; row < level.Rows; row++)
		{
			for (int col = 0; col < level.Cols; col++)
			{
				GameTile tile = Instantiate(tilePrefab, Vector3.zero, Quaternion.identity) as GameTile;
				tile.transform.parent = transform;
				// Centred on the origin with row 0 at the top, as BackgroundGrid lays out its margin.
				tile.transform.localPosition = new Vector3((col - 0.5f * (level.Cols - 1)) * tile.Width, (0.5f * (level.Rows - 1) - row) * tile.Height, 0);
				tile.GameGrid = this;
				tile.Row = row;
				tile.Col = col;
				tile.TileColor = level.GetTileColor(row, col);
				tile.IsStartTile = level.IsStartTile(row, col);
				tiles[row, col] = tile;
			}
		}

		FitView();
	}

	/// <summary>
	/// Takes every segment off, newest first and without sound, so the tiles have the level's
	/// colours again.
	/// </summary>
	public void ResetLevel()
	{
		for (int index = lineSegments.Count - 1; index >= 0; index--)
			RemoveSegment(lineSegments[index], false);
		lineSegments.Clear();
		lineEnd = null;
		solved = false;
	}

	public void ClearLevel()
	{
		if (tiles != null)
		{
			foreach (GameTile tile in tiles)
				Destroy(tile.gameObject);
		}
		tiles = null;
		lineSegments.Clear();
		lineEnd = null;
		pointerTile = null;
		solved = false;
		backgroundGrid.DestroyBackgroundGrid();
	}

	/// <summary>
	/// A press makes the tile the end that the line goes on from. Entering a neighbour of that end
	/// adds a segment to it, or with Quick Erase takes the newest segment back off.
	/// </summary>
	public void Select(int row, int col, bool isButtonDown)
	{
		GameTile tile = this[row, col];
		if (tile == null || solved)
			return;

		if (isButtonDown)
		{
			if (tile.CanStartLine())
			{
				lineEnd = tile;
				segmentsSincePress = 0;
			}
			return;
		}

		if (lineEnd == null || tile == lineEnd || Mathf.Abs(row - lineEnd.Row) > 1 || Mathf.Abs(col - lineEnd.Col) > 1)
			return;

		if (gameManager.Backtrace && lineSegments.Count > 0)
		{
			GameLineSegment newest = lineSegments[lineSegments.Count - 1];
			if (newest.StartRow == row && newest.StartCol == col && newest.EndRow == lineEnd.Row && newest.EndCol == lineEnd.Col)
			{
				RemoveSegment(newest, true);
				lineSegments.Remove(newest);
				lineEnd = tile;
				return;
			}
		}

		if (!tile.CanAddLine(lineEnd.Row, lineEnd.Col))
			return;

		GameLineSegment segment = new GameLineSegment(lineEnd.Row, lineEnd.Col, row, col, !lineEnd.HasLine);
		// Tile sounds rise along a line: the first segment after the press plays intensity 0.
		int intensity = segmentsSincePress++;
		if (segment.StartLine)
			lineEnd.AddLine(segment, true, intensity);
		else
			lineEnd.AddStartLine(segment);
		tile.AddLine(segment, true, intensity);
		lineSegments.Add(segment);
		lineEnd = tile;

		foreach (GameTile boardTile in tiles)
		{
			if (boardTile.TileColor == TileColor.Black)
				return;
		}
		solved = true;
		gameManager.NotifyLevelSolved();
	}

	public void PlaySound(AudioClip clip)
	{
		if (gameManager.TileSound)
			soundManager.PlaySound(clip);
	}

	void Start()
	{
		gameManager = FindObjectOfType<GameManager>();
		soundManager = FindObjectOfType<SoundManager>();
	}

	/// <summary>
	/// Fits the view again when the screen changes. Maps the pointer to the tile under it while a
	/// level is played: the press selects that tile and each other tile entered with the button
	/// held is selected after it.
	/// </summary>
	void Update()
	{
		if (tiles != null && (Screen.width != viewWidth || Screen.height != viewHeight))
			FitView();
		if (tiles == null || solved || !Input.GetMouseButton(0))
			return;

		GameTile tile = null;
		RaycastHit hit;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
			tile = hit.collider.GetComponent<GameTile>();

		if (Input.GetMouseButtonDown(0))
		{
			lineEnd = null;
			if (tile != null)
				tile.Select(true);
		}
		else if (tile != null && tile != pointerTile)
			tile.Select(false);
		pointerTile = tile;
	}

	/// <summary>
	/// Sizes the view to the board for the screen as it is now. The view is centred on the board,
	/// so keeping the HUD's height clear above it keeps the same clear below; half a tile is kept
	/// free around the board. The background fills the rest.
	/// </summary>
	private void FitView()
	{
		int rows = tiles.GetLength(0);
		int cols = tiles.GetLength(1);
		Camera camera = Camera.main;
		float hudPercentage = UIManager.GetHUDHeightPercentage(Screen.width, Screen.height);
		viewWidth = Screen.width;
		viewHeight = Screen.height;
		camera.orthographicSize = Mathf.Max(0.5f * (rows + 1) * tiles[0, 0].Height / (1 - 2 * hudPercentage),
			0.5f * (cols + 1) * tiles[0, 0].Width / camera.aspect);
		backgroundGrid.RecreateBackgroundGrid(2 * camera.orthographicSize * camera.aspect, 2 * camera.orthographicSize, rows, cols, tilePrefab);
	}

	private void RemoveSegment(GameLineSegment segment, bool userInteraction)
	{
		GameTile start = this[segment.StartRow, segment.StartCol];
		this[segment.EndRow, segment.EndCol].RemoveLine(segment, userInteraction);
		if (segment.StartLine)
			start.RemoveLine(segment, false);
		else
			start.RemoveStartLine(segment);
	}
}
