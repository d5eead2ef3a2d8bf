/// <summary>
/// One cell of the Maze grid: its place and its four walls (top, right, bottom, left), all standing at first.
/// </summary>
public class Cell {
	public int Row;
	public int Column;

	// 0 top (row - 1), 1 right (column + 1), 2 bottom (row + 1), 3 left (column - 1)
	private bool[] mWalls = new bool[] { true, true, true, true };

	// A cell with every wall standing has not been reached by the generator yet.
	public bool HasAllWalls() {
		for(int i = 0; i < mWalls.Length; i++) {
			if(!mWalls[i]) {
				return false;
			}
		}
		return true;
	}

	// Knocks down the wall between this cell and a neighbour that is next to it in a row or a column, on both sides.
	public void KnockDownWall(Cell aCell) {
		int wall = WallTowards(aCell);
		if(wall < 0) {
			return;
		}
		mWalls[wall] = false;
		aCell.mWalls[(wall + 2) % 4] = false;
	}

	private int WallTowards(Cell aCell) {
		if(aCell.Column == Column) {
			if(aCell.Row == Row - 1) return 0;
			if(aCell.Row == Row + 1) return 2;
		}
		if(aCell.Row == Row) {
			if(aCell.Column == Column + 1) return 1;
			if(aCell.Column == Column - 1) return 3;
		}
		return -1;
	}
}
