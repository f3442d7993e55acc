/*
 * Renders one grid tile whose color flips between black and white as line segments are added or
 * removed, and decides whether a new segment from a given start tile may end here. Each frame
 * Update compares the color and start-hint state with what was last shown. On a change, the shown
 * material moves into a second renderer slot, and the new material fades in while the old one
 * fades out. The owning GameGrid supplies the hint setting, the tile lookup used by the corner
 * check and sound playback. PlayTile, PlayTileBack and the line checks use it without a null
 * check, so it must be set first.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameTile : MonoBehaviour
{
	/// <summary>
	/// Seconds a color crossfade takes; Awake turns it into fadeRate, so 0.5 gives a rate of 2 per
	/// second.
	/// </summary>
	public float fadeTimeS;
	public Material blackMaterial;
	public Material whiteMaterial;
	public Material neutralMaterial;
	public Material startBlackMaterial;
	public Material startWhiteMaterial;
	public Material startNeutralMaterial;
	public Material backgroundMaterial;
	public AudioClip[] flipBlackTileClips;
	public AudioClip[] flipWhiteTileClips;
	public AudioClip flipNeutralTileClip;
	public AudioClip flipTileBackClip;
	
	private MeshRenderer meshRenderer;
	/// <summary>
	/// Per-tile copies are made in Start so alpha changes on this tile leave the shared material
	/// assets alone; OnDestroy destroys them.
	/// </summary>
	private Material blackMaterialInstance;
	private Material whiteMaterialInstance;
	private Material neutralMaterialInstance;
	private Material startBlackMaterialInstance;
	private Material startWhiteMaterialInstance;
	private Material startNeutralMaterialInstance;
	private Material backgroundMaterialInstance;
	/// <summary>
	/// Fraction of the fade completed per second, 1 / fadeTimeS.
	/// </summary>
	private float fadeRate;
	/// <summary>
	/// Progress of the current crossfade from 0 to 1; at exactly 1 the renderer is given the
	/// single-material array.
	/// </summary>
	private float fadePercentage;
	/// <summary>
	/// Single-slot array handed to the renderer when no fade is running.
	/// </summary>
	private Material[] materials = new Material[1];
	/// <summary>
	/// Slot 0 holds the outgoing material and slot 1 the incoming one while a fade runs.
	/// </summary>
	private Material[] crossFadeMaterials = new Material[2];
	/// <summary>
	/// Scratch color for every material write, so each written color is white with a varying alpha.
	/// </summary>
	private Color fadeColor = new Color(1, 1, 1, 0);
	private float tileAlpha = 1;
	/// <summary>
	/// usingStartTile and lastTileColor record what was last shown, so UpdateTileColor can spot
	/// changes to UseStartTile and tileColor.
	/// </summary>
	private bool usingStartTile;
	private TileColor lastTileColor;
	private TileColor tileColor;
	private bool isStartTile;
	private int row;
	private int col;
	private float width;
	private float height;
	private GameGrid gameGrid;
	/// <summary>
	/// Segments registered with this tile; every add checks Contains first, so a segment is held at
	/// most once.
	/// </summary>
	private List<GameLineSegment> lineSegments = new List<GameLineSegment>();
	
    //----- Properties -----
    #region Properties
    public TileColor TileColor
    {
    	get { return tileColor; }
    	set { tileColor = value; }
    }

    public float TileAlpha
    {
    	get { return tileAlpha; }
    	set
    	{
    		// Clamped to 0..1, e.g. 1.4 becomes 1; before Start the forced update does nothing and
    		// Start later uses the stored value.
    		tileAlpha = Mathf.Clamp01(value);
    		// Update color and alpha
    		UpdateTileColor(true);
    	}
    }
    
    public bool IsStartTile
    {
    	get { return isStartTile; }
    	set { isStartTile = value; }
    }
    
    public int Row
    {
    	get { return row; }
    	set { row = value; }
    }

    public int Col
    {
    	get { return col; }
    	set { col = value; }
    }
    
    public float Width
    {
    	get { return width; }
    }

	public float Height
	{
		get { return height; }
	}
	
	public GameGrid GameGrid
	{
		get { return gameGrid; }
		set { gameGrid = value; }
	}
	
	public bool HasLine
	{
		get
		{
			return (lineSegments.Count > 0);
		}
	}
	
	public bool HasOverlap
	{
		get
		{
			// Three or more segments always count as overlap; two count only when one is a start
			// line; zero or one never do.
			bool hasOverlap = false;
			
			if (lineSegments.Count > 2)
				hasOverlap = true;
			else if (lineSegments.Count > 1)
			{
				bool hasStartTile = false;
				for (int lineIndex = 0; lineIndex < lineSegments.Count; lineIndex++)
				{
					if (lineSegments[lineIndex].StartLine)
					{
						hasStartTile = true;
						break;
					}
				}
				hasOverlap = hasStartTile;
			}
			
			return hasOverlap;
		}
	}

	private bool UseStartTile
    {
        get
        {
        	// The start-tile look is shown only when the grid's hint is on; with no grid the flag
        	// alone decides.
        	return gameGrid != null ? isStartTile && gameGrid.ShowHint : isStartTile;
        }
    }

    private Material CurrentMaterial
    {
    	get { return crossFadeMaterials[1]; }
    	set
    	{ 
    		// materials and crossFadeMaterials[1] both track the current material, so whichever
    		// array is handed over below contains it.
    		materials[0] = value;
    		crossFadeMaterials[1] = value;
    		
    		// Once the array is assigned, its entries are reloaded from what the renderer reports,
    		// so the getters and later color writes use the renderer's entries.
    		if (fadePercentage == 1)
			{
				meshRenderer.materials = materials;
				materials[0] = meshRenderer.materials[0];
			}
			else
			{
				meshRenderer.materials = crossFadeMaterials;
				crossFadeMaterials[0] = meshRenderer.materials[0];
				crossFadeMaterials[1] = meshRenderer.materials[1];
			}
		}
	}

    private Material LastMaterial
    {
    	get { return crossFadeMaterials[0]; }
    	set
    	{
    		// Only the crossfade array holds the last material; while no fade runs, the renderer
    		// keeps the single-material array.
    		crossFadeMaterials[0] = value;
    		
    		if (fadePercentage == 1)
			{
				meshRenderer.materials = materials;
				materials[0] = meshRenderer.materials[0];
			}
			else
			{
				meshRenderer.materials = crossFadeMaterials;
				crossFadeMaterials[0] = meshRenderer.materials[0];
				crossFadeMaterials[1] = meshRenderer.materials[1];
			}
		}
	}

	public void Select(bool isButtonDown)
	{
		// Forwards the press or release with this tile's coordinates; without a grid it is
		// ignored.
		if (gameGrid != null)
			gameGrid.Select(row, col, isButtonDown);
	}
	
	public void AddLine(GameLineSegment gameLineSegment, bool userInteraction, int intensity)
	{
		// Duplicate adds are ignored entirely, with no sound and no flip.
		if (!lineSegments.Contains(gameLineSegment))
        {
        	lineSegments.Add(gameLineSegment);
			// The sound is chosen from the color before the flip below.
			if (userInteraction)
				PlayTile(intensity);
     
	    	// Each added segment swaps black and white; Neutral and Background tiles keep their
	    	// color, and Update animates the change.
	    	if (tileColor == TileColor.Black)
	        	tileColor = TileColor.White;
	    	else if (tileColor == TileColor.White)
	        	tileColor = TileColor.Black;
		}
	}
	
	public void AddStartLine(GameLineSegment gameLineSegment)
	{
		if (!lineSegments.Contains(gameLineSegment))
        {
        	// Start segments are recorded without flipping color or playing sound.
        	lineSegments.Add(gameLineSegment);
     	}
	}
	
	public void RemoveLine(GameLineSegment gameLineSegment, bool userInteraction)
	{
		if (lineSegments.Contains(gameLineSegment))
        {
        	lineSegments.Remove(gameLineSegment);
			
    		// Removal flips the color back, so adding and then removing the same segment restores
    		// the original color.
    		if (tileColor == TileColor.Black)
        		tileColor = TileColor.White;
    		else if (tileColor == TileColor.White)
        		tileColor = TileColor.Black;
        	
			if (userInteraction)
				PlayTileBack();
 		}
	}
	
	public void RemoveStartLine(GameLineSegment gameLineSegment)
	{
		if (lineSegments.Contains(gameLineSegment))
        {
        	lineSegments.Remove(gameLineSegment);
 		}
	}

	// Checks whether tile can be a starting point for a new line segment
	public bool CanStartLine()
	{
		return true;
	}

	// Check whether a new line segment is allowed
	public bool CanAddLine(int startRow, int startCol)
	{
		// With no segments here, only the corner rule applies.
		if (lineSegments.Count == 0)
			return !HasCornerCondition(startRow, startCol);
		
		// This tile wouldn't create multiple lines with identical ends
		bool isRepeated = false;
		for (int lineIndex = 0; lineIndex < lineSegments.Count; lineIndex++)
        {
        	GameLineSegment line = lineSegments[lineIndex];
			// Rejected when the segment already exists in either direction, or the start lies two
			// columns or two rows from an existing segment's end. E.g. an end at (4, 5) rules out
			// starts at (4, 3), (4, 7), (2, 5) and (6, 5).
			if ((startRow == line.StartRow &&  startCol == line.StartCol && row == line.EndRow && col == line.EndCol) ||
				(startRow == line.EndRow &&  startCol == line.EndCol && row == line.StartRow && col == line.StartCol) ||
				(startRow == line.EndRow && (startCol == line.EndCol - 2 || startCol == line.EndCol + 2)) ||
				(startCol == line.EndCol && (startRow == line.EndRow - 2 || startRow == line.EndRow + 2)))
			{
				isRepeated = true;
				break;
			}
		}
		
		if (isRepeated)
			return false;

		// Do not connect two parallel regions
		bool isConnectedParallel = false;
		for (int lineIndex = 0; lineIndex < lineSegments.Count; lineIndex++)
        {
        	GameLineSegment line = lineSegments[lineIndex];
			// Looks for a segment ending here paired with another starting here whose far ends
			// differ in both row and column; any such pair refuses the new segment.
			if (line.EndRow == row && line.EndCol == col)
			{
				for (int otherLineIndex = 0; otherLineIndex < lineSegments.Count; otherLineIndex++)
				{
					if (otherLineIndex == lineIndex)
						continue;
					
					GameLineSegment otherLine = lineSegments[otherLineIndex];
					if (otherLine.StartRow == row && otherLine.StartCol == col &&
						line.StartRow != otherLine.EndRow && line.StartCol != otherLine.EndCol)
					{
						isConnectedParallel = true;
						break;
					}
				}
			}
		}
		
		if (isConnectedParallel)
			return false;

		// Reject impossible diagonals
		return !HasCornerCondition(startRow, startCol);
	}
	
	public void PlayTile(int intensity)
	{
		// A negative intensity plays nothing.
		if (intensity < 0)
			return;
		
		switch (tileColor)
		{
			case TileColor.Black:
				
				// Intensities past the last clip use the last one, e.g. 7 with three clips plays
				// index 2.
				if (intensity > flipBlackTileClips.Length - 1)
					intensity = flipBlackTileClips.Length - 1;
				
				gameGrid.PlaySound(flipBlackTileClips[intensity]);
				break;
			
			case TileColor.White:

				if (intensity > flipWhiteTileClips.Length - 1)
					intensity = flipWhiteTileClips.Length - 1;
				
				gameGrid.PlaySound(flipWhiteTileClips[intensity]);
				break;
			
			// Neutral ignores intensity; Background has no case and plays nothing.
			case TileColor.Neutral:
				
				gameGrid.PlaySound(flipNeutralTileClip);
				break;
		}
	}
	
	public void PlayTileBack()
	{
		gameGrid.PlaySound(flipTileBackClip);
	}
	#endregion Properties


    //----- Monobehaviour Methods -----
    #region Monobehaviour

	void Awake()
    {
		// Size comes from the renderer's world-space bounds, so it reflects the object's scale at
		// Awake.
		MeshRenderer mr = GetComponent<MeshRenderer>();
		width = mr.bounds.size.x;
		height = mr.bounds.size.y;
		// A zero fadeTimeS gives an infinite rate, so a fade completes on its first frame with
		// nonzero frame time.
		fadeRate = 1 / fadeTimeS;
    }

	void Start()
    {
		// The renderer is cached here and not in Awake, so it stays null until Start;
		// UpdateTileColor relies on that null.
		meshRenderer = GetComponent<MeshRenderer>();
		blackMaterialInstance = Instantiate(blackMaterial, Vector3.zero, Quaternion.identity) as Material;
		whiteMaterialInstance = Instantiate(whiteMaterial, Vector3.zero, Quaternion.identity) as Material;
		neutralMaterialInstance = Instantiate(neutralMaterial, Vector3.zero, Quaternion.identity) as Material;
		startBlackMaterialInstance = Instantiate(startBlackMaterial, Vector3.zero, Quaternion.identity) as Material;
        startWhiteMaterialInstance = Instantiate(startWhiteMaterial, Vector3.zero, Quaternion.identity) as Material;
		startNeutralMaterialInstance = Instantiate(startNeutralMaterial, Vector3.zero, Quaternion.identity) as Material;
		backgroundMaterialInstance = Instantiate(backgroundMaterial, Vector3.zero, Quaternion.identity) as Material;
		
		// Black starts visible at the tile's alpha and every other copy transparent, matching both
		// slots being black below.
		fadeColor.a = tileAlpha;
		blackMaterialInstance.color = fadeColor;
		fadeColor.a = 0;
		whiteMaterialInstance.color = fadeColor;
		neutralMaterialInstance.color = fadeColor;
		startBlackMaterialInstance.color = fadeColor;
		startWhiteMaterialInstance.color = fadeColor;
		startNeutralMaterialInstance.color = fadeColor;
		backgroundMaterialInstance.color = fadeColor;
		
		// Force update of current material color to black on Start, but not the last material
		materials[0] = blackMaterialInstance;
		crossFadeMaterials[0] = blackMaterialInstance;
		crossFadeMaterials[1] = blackMaterialInstance;
		meshRenderer.materials = crossFadeMaterials;
		
		// The forced update picks the material for the current color and hint, since tileColor may
		// already be set, and snaps it to full alpha with no fade.
		UpdateTileColor(true);
    }

	void Update()
    {
		// Runs every frame: starts a transition when color or hint changes and advances any
		// running fade.
		UpdateTileColor();
    }
    
    void OnDestroy()
    {
    	Destroy(blackMaterialInstance);
    	Destroy(whiteMaterialInstance);
    	Destroy(neutralMaterialInstance);
    	Destroy(startBlackMaterialInstance);
		Destroy(startWhiteMaterialInstance);
		Destroy(startNeutralMaterialInstance);
		Destroy(backgroundMaterialInstance);
    }
    #endregion Monobehaviour


	private void UpdateTileColor()
	{
		UpdateTileColor(false);
	}
	
	private void UpdateTileColor(bool force)
	{
		// Ignore calls made before Start
		if (meshRenderer == null)
			return;
				
		// A color change, a hint change or a force starts a new transition from the material shown
		// now.
		if (lastTileColor != tileColor || usingStartTile != UseStartTile || force)
		{
			lastTileColor = tileColor;
			usingStartTile = UseStartTile;
			// The shown material becomes the outgoing one before the new one is chosen.
			LastMaterial = CurrentMaterial;
			switch (tileColor)
			{
				case TileColor.White:
					if (UseStartTile)
						CurrentMaterial = startWhiteMaterialInstance;
					else
						CurrentMaterial = whiteMaterialInstance;
					break;
				case TileColor.Black:
					if (UseStartTile)
						CurrentMaterial = startBlackMaterialInstance;
					else
						CurrentMaterial = blackMaterialInstance;
					break;
				case TileColor.Neutral:
					if (UseStartTile)
						CurrentMaterial = startNeutralMaterialInstance;
					else
						CurrentMaterial = neutralMaterialInstance;
					break;
				case TileColor.Background:
					CurrentMaterial = backgroundMaterialInstance;
					break;
			}
			
			// After a finished fade (1) the new one starts at 0, but a fade stopped at 0.3 starts
			// the new one at 0.7, giving the new material 0.7 of the tile alpha at once.
			fadePercentage = 1 - fadePercentage;
			fadeColor.a = fadePercentage * tileAlpha;
			Material newMaterial = CurrentMaterial;
	        newMaterial.color = fadeColor;
	        CurrentMaterial = newMaterial;
		}
				
		// A forced update skips the animation: current at full tile alpha, last transparent, and
		// the fade marked done.
		if (force)
		{
			fadePercentage = 1;
			fadeColor.a = tileAlpha;
			Material newMaterial = CurrentMaterial;
			newMaterial.color = fadeColor;
			CurrentMaterial = newMaterial;
			
			fadeColor.a = 0;
			newMaterial = LastMaterial;
			newMaterial.color = fadeColor;
			LastMaterial = newMaterial;
		}
		else if (fadePercentage < 1)
	    {
			// Example: fadeTimeS 0.5 gives rate 2, so at 60 frames per second progress rises about
			// 0.033 a frame and ends after about 30 frames; current alpha is progress times
			// tileAlpha and last gets the remainder.
			fadePercentage += fadeRate * Time.deltaTime;
			if (fadePercentage > 1)
				fadePercentage = 1;
	        fadeColor.a = fadePercentage * tileAlpha;
			Material newMaterial = CurrentMaterial;
	        newMaterial.color = fadeColor;
	        CurrentMaterial = newMaterial;
					
			fadeColor.a = (1 - fadePercentage) * tileAlpha;
			newMaterial = LastMaterial;
	        newMaterial.color = fadeColor;
	        LastMaterial = newMaterial;
	    }
	}
	
	private bool HasCornerCondition(int startRow, int startCol)
	{
		// Ignore impossible diagonals
		// Store start tile
		GameTile startTile = gameGrid[startRow, startCol];
		// Only consider when start of this line exists
		bool isImpossibleDiagonal = false;
		if (startTile != null)
		{
			for (int lineIndex = 0; lineIndex < startTile.lineSegments.Count; lineIndex++)
			{
				GameLineSegment line = startTile.lineSegments[lineIndex];
				// Ensure this line is one of the tile starters
				if (line.StartRow == startRow && line.StartCol == startCol)
				{
					// Matches a start-tile segment ending two rows or two columns from this tile
					// on the side facing the start. E.g. this tile at (3, 3) with start (1, 1)
					// matches a segment ending at (1, 3) or (3, 1).
					if (line.EndCol == col && line.EndRow == row + (int)Mathf.Sign(startRow - row) * 2 ||
						line.EndRow == row && line.EndCol == col + (int)Mathf.Sign(startCol - col) * 2)
					{
						isImpossibleDiagonal = true;
						break;
					}
				}
			}
		}
		return isImpossibleDiagonal;
	}
}
