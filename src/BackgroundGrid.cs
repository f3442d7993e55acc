using UnityEngine;
using System.Collections.Generic;

public class BackgroundGrid : MonoBehaviour 
{
	private List<GameTile> tilePool = new List<GameTile>();
	
	private int poolUsage = 0;	//	Tracks which tile in the pool we are to add to the grid
	private int rows = 0;		//	The number of rows of the background grid
	private int cols = 0;		//	The number of columns of the background grid
	private float width = 0.0f;		//	The width of the background grid
	private float height = 0.0f;	//	The height of the background grid
	
	public float Width { get { return width; } }
	public float Height { get { return height; } }
	
	public void RecreateBackgroundGrid(float worldWidth, float worldHeight, int gameGridRows, int gameGridCols,
		GameTile backgroundTile)
	{
		DestroyBackgroundGrid();
		
		float tileWidth = 0;
		float tileHeight = 0;
		
		// Taken only to read the tile size. Resetting poolUsage below rewinds the pool, so this tile is handed out
		// again by the loop.
		GameTile tile = GetBackgroundTile(backgroundTile);
		
		tileWidth = tile.Width;
		tileHeight = tile.Height;
		
		poolUsage = 0;
		
		rows = Mathf.CeilToInt(worldHeight / tileHeight);		//	Now we have calculated how many rows with the background
		cols = Mathf.CeilToInt(worldWidth / tileWidth);			//	tiles and the world positions. Now we must recalculate
																//	everything to make sure that the game grid is placed
		if ((Mathf.Max(rows - gameGridRows, 0) % 2) != 0)		//	smack bang in the middle of the background and if there
		{														//	is any difference that needs to be made up for, then 
			++rows;												//	evenly mark it around the game grid.
		}
		
		if ((Mathf.Max(cols - gameGridCols, 0) % 2) != 0)
		{
			++cols;
		}
		
		// With 15 rows for an 8-row board, the odd gap of 7 becomes 8, giving 16 rows and rowDiff
		// 4. That is under 5, so rows becomes 18 and rowDiff 5.
		int rowDiff = Mathf.Max((rows - gameGridRows) / 2, 0);
		int colDiff = Mathf.Max((cols - gameGridCols) / 2, 0);
		
		if (rowDiff < 5)
		{
			rows = gameGridRows + 10;
			
			if ((Mathf.Max(rows - gameGridRows, 0) % 2) != 0)
			{
				++rows;
			}
			
			rowDiff = Mathf.Max((rows - gameGridRows) / 2, 0);
		}
		
		if (colDiff < 5)
		{
			cols = gameGridCols + 10;
			
			if ((Mathf.Max(cols - gameGridCols, 0) % 2) != 0)
			{
				++cols;
			}
			
			colDiff = Mathf.Max((cols - gameGridCols) / 2, 0);
		}
		
		Vector3 pos = Vector3.zero;
		
		// The world size is overwritten with a whole number of tiles, so positions below use the
		// rounded-up size.
		width = worldWidth = tileWidth * cols;
		height = worldHeight = tileHeight * rows;
		
		for (int r = 0; r < rows; ++r)
		{
			for (int c = 0; c < cols; ++c)
			{
				// Only the margin gets tiles. Cells under the game grid stay empty.
				if (r < rowDiff || r >= rows - rowDiff || c < colDiff || c >= cols - colDiff)
				{
					tile = GetBackgroundTile(backgroundTile);
					
					// c/cols * worldWidth equals c * tileWidth. The half-size offsets centre the
					// grid on the origin, with row 0 at the top.
					pos.Set(((float)c/(float)cols) * worldWidth - worldWidth * 0.5f + tileWidth * 0.5f, 
						worldHeight * 0.5f - ((float)r/(float)rows) * worldHeight - tileHeight * 0.5f, 
						0.0f);
					tile.transform.localPosition = pos;
					tile.renderer.enabled = true;

					int diffR = 0;
					int diffC = 0;

					if (r < rowDiff)
					{
						diffR = rowDiff - r;
					}
					else if (r >= rows - rowDiff)
					{
						diffR = r - (rows - rowDiff) + 1;
					}

					if (c < colDiff)
					{
						diffC = colDiff - c;
					}
					else if (c >= cols - colDiff)
					{
						diffC = c - (cols - colDiff) + 1;
					}

					int max = Mathf.Max(diffR, diffC);
					// Alpha falls with the ring distance from the board: 1/4 for the nearest ring,
					// 1/6 for the next, 1/12 at the fifth.
					tile.TileAlpha = 1.0f / (max * 2.0f + 2.0f);
				}
			}
		}
	}
	
	/// <summary>
	/// Tiles are only hidden and kept in the pool for reuse.
	/// </summary>
	public void DestroyBackgroundGrid()
	{
		foreach (GameTile tile in tilePool)
		{
			tile.renderer.enabled = false;
		}
		
		poolUsage = 0;
	}
	
	private void Start () 
	{
	}
	
	private void Update () 
	{
	}
	
	private GameTile GetBackgroundTile(GameTile backgroundTile)
	{
		if (tilePool.Count > poolUsage)
		{
			return tilePool[poolUsage++];
		}
		
		Quaternion rotator = Quaternion.Euler(0.0f, 180.0f, 0.0f);
		// New tiles start hidden with their collider off. They show only when placed.
		GameTile tile = Instantiate(backgroundTile, Vector3.zero, rotator) as GameTile;
		tile.TileColor = TileColor.Background;
		tile.transform.parent = transform;
		tile.renderer.enabled = false;
		tile.collider.enabled = false;

		tilePool.Add(tile);
		++poolUsage;
		
		return tile;
	}
}
