using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Depth-first backtracking generator on a kDimension by kDimension grid, starting at cell [0,0].
/// </summary>
public class Maze {
	//***************PUBLIC VARIABLES******************
	public static int kDimension;
	//**************PRIVATE VARIABLES*******************

	// 2d array of cells
	private Cell[,] mCellArray;
	private Stack mCellStack;
	private int mNumCellsVisited;
	private int mTotalNumCells;
	private Cell mCurrentCell;
	

	//*************PRIVATE FUNCTIONS******************
	// constructor
	public Maze() {
		mCellStack = new Stack();
		mNumCellsVisited = 1;
		mTotalNumCells = kDimension*kDimension;
		Initialize();
	}	
	
	static Maze ()
	{
		kDimension = 13;
	}
	
	//Поиск соседей клетки
	private ArrayList findNeighbors(Cell aCell) {
		// first find out how many neighbors this cell has
		ArrayList neighbors = new ArrayList();
		int neighborRow,neighborColumn;
		for(neighborRow = -1; neighborRow <=1; neighborRow++) {
			for(neighborColumn = -1; neighborColumn <= 1; ++neighborColumn) {
				// Only in-grid orthogonal neighbours count: the zero check drops diagonals, and
				// the inequality drops the cell itself. A cell that still has all four walls is
				// unvisited.
				if(((aCell.Row + neighborRow) < kDimension) && ((aCell.Column + neighborColumn) < kDimension) && ((aCell.Row + neighborRow) >= 0) && ((aCell.Column + neighborColumn) >= 0)) {

					if(neighborColumn == 0  || neighborRow == 0) {
						if (neighborRow != neighborColumn) {
							//Если клетка имеет все стены, то добавляем ее в список
							if(mCellArray[aCell.Row + neighborRow, aCell.Column + neighborColumn].HasAllWalls()) {
								neighbors.Add(mCellArray[aCell.Row + neighborRow, aCell.Column + neighborColumn]);
							}
							
						}
					}
				}
			}
		}
		return neighbors;
	}
	
	
	public void Initialize() {
		// initialize the cells in our maze
		mCellArray = new Cell[kDimension, kDimension];
		mTotalNumCells = kDimension*kDimension;
		
		for(int rowCounter = 0; rowCounter < kDimension; rowCounter++) {
			for(int colCounter = 0; colCounter < kDimension; colCounter++) {
				// create new cell
				mCellArray[rowCounter, colCounter] = new Cell();
				// row& column number
				mCellArray[rowCounter,colCounter].Row = rowCounter;
				mCellArray[rowCounter,colCounter].Column = colCounter;
			}
		}
		// setup the cell
		mCurrentCell = mCellArray[0, 0];
		mNumCellsVisited = 1;
		// clear the stack
		mCellStack.Clear();
	}
	
	// draw generate the maze
	public void Generate() {
		// Ends when every cell has been reached. For a grid of 13, that is 169 cells, including
		// the start cell, which is counted from 1.
		while(mNumCellsVisited < mTotalNumCells) {
			ArrayList neighbors = findNeighbors(mCurrentCell);
			if(neighbors.Count > 0) {
				//use the Random class to choose which neighbor should be
				//knocked down
				int selectedNeighbor = UnityEngine.Random.Range(0,neighbors.Count);
				//knock down wall betw current cell and next one
				Cell chosenCell = (Cell)neighbors[selectedNeighbor];
				mCurrentCell.KnockDownWall(chosenCell);
				// push current cell onto stak
				mCellStack.Push(mCurrentCell);
				// mark next cell as visited
				mCurrentCell = chosenCell;
				mNumCellsVisited++;
			} else {
				// if this cell has no unvisited neighbors, pop last visted
				// cell from the stack
				mCurrentCell = (Cell)mCellStack.Pop();
			}
		}
	}

	// draws the MAze into the log
	public void Draw() {
		// preview the mz
		string textDisplay = string.Empty;
		for(int rowCounter = 0; rowCounter < kDimension; rowCounter++) {
			for(int CelColCounter = 0; CelColCounter < kDimension; CelColCounter++) {
				textDisplay += "0";
				
			}
			textDisplay += "\n";
		}
		Debug.LogWarning(textDisplay);
	}
}
