/// <summary>
/// One step of a line, from a tile to one of its eight neighbours. StartLine is true when the step
/// begins a line, that is, when its start tile had no segment yet.
/// </summary>
public class GameLineSegment
{
	private int startRow;
	private int startCol;
	private int endRow;
	private int endCol;
	private bool startLine;

	public GameLineSegment(int startRow, int startCol, int endRow, int endCol, bool startLine)
	{
		this.startRow = startRow;
		this.startCol = startCol;
		this.endRow = endRow;
		this.endCol = endCol;
		this.startLine = startLine;
	}

	public int StartRow
	{
		get { return startRow; }
	}

	public int StartCol
	{
		get { return startCol; }
	}

	public int EndRow
	{
		get { return endRow; }
	}

	public int EndCol
	{
		get { return endCol; }
	}

	public bool StartLine
	{
		get { return startLine; }
	}
}
