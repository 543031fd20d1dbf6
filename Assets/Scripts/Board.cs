/*
 * Builds the puzzle grid for a level and keeps it in step with the block objects. PopulateBoard
 * parses a board string from PuzzlesLoader into Block components and stamps each block's id into
 * the cells matrix, where 0 means empty. Touch handling asks GetMoveRange for drag limits and uses
 * MoveBlock to snap a dragged block back to a cell. GetWorldPosition and ConvertWorldPosition
 * convert between cells and local positions using the shared static step. canMove, the index-based
 * MoveBlock, isCompleted and getHash match the calls Solver makes on its boards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class Board : MonoBehaviour {
    /// <summary>
    /// Set to empty in Awake; Solver treats an empty referrer as the end of a solution chain.
    /// </summary>
    public string identifier;
    public string referrer;
    [SerializeField]
    private GameObject block2, block3;
    [SerializeField]
    private float _step = 0.83f;
    [SerializeField]
    private Sprite verticalView, horizontalView, bigVerticalView, bigHorizontalView;
	// Матрица игрового поля
	public int[,] cells = new int[Globals.BOARD_SIZE, Globals.BOARD_SIZE];
	public List<Block> blocks = new List<Block>();

    /// <summary>
    /// Static copy of _step so the static conversion methods can use it; the last Board to run
    /// Awake sets it for all of them.
    /// </summary>
    private static float step;

	void Awake(){
        step = _step;
        identifier = string.Empty;
        referrer = string.Empty;
    }

	public void PopulateBoard(int boardID, bool solved = false) {
        // Destroys the previous level's block objects and clears the grid, so a reload, as Refresh
        // and SolveBoard do, starts from nothing.
        blocks.ForEach(block => Destroy(block.gameObject));
        blocks = new List<Block>();
        cells = new int[Globals.BOARD_SIZE, Globals.BOARD_SIZE];

        int row = -1;
        int column = -1;
        // Ids start at 1 so that 0 can mean an empty cell; the first block in the string gets id 1
        // and is the target block for isCompleted.
        int id = 1;
        int length = -1;
        bool direction = false;
        bool player = false;
        Sprite sprite = null;
        Block block;

        string resultBoard = solved ? PuzzlesLoader.boardsData[boardID].solvedBoard : PuzzlesLoader.boardsData[boardID].board;

        // Each space-separated entry reads column,row,direction,player,length, with 1 meaning
        // horizontal and 1 meaning the player block.
        var parameters = resultBoard.Split(' ');
        foreach (string parameter in parameters){
            var attributes = parameter.Split(',');
            row = Convert.ToInt32(attributes[1]);
            column = Convert.ToInt32(attributes[0]);
            direction = attributes[2] == "1";
            player = attributes[3] == "1";
            length = Convert.ToInt32(attributes[4]);

            // Vertical entries give the top cell but Block keeps the bottom one: an entry with row
            // 1 and length 3 becomes row 3, spanning rows 1 to 3.
            if (!direction){
                row += length == 3 ? 2 : 1;
            }

            // The player block keeps the sprite from its prefab; every other block gets a sprite
            // chosen by orientation and length.
            if (!player) {
                if (direction){
                    sprite = length == 3 ? bigHorizontalView : horizontalView;
                } else {
                    sprite = length == 3 ? bigVerticalView : verticalView;
                }
            }

            GameObject gm = Instantiate(length == 3 ? block3 : block2, gameObject.transform);
            block = gm.AddComponent<Block>();
            block.Initialize(id++, row, column, length, direction, player, sprite);

            gm.transform.localPosition = GetWorldPosition(block);
            gm.transform.localEulerAngles = GetRotation(block);
            blocks.Add(block);
            Insert(block);
        }
	}

    /// <summary>
    /// Maps a block's cell to its local position, one step per cell. For a horizontal length 2
    /// block at row 2, column 2 this gives (0, 0.41, -1). Length 3 blocks get an extra 0.41 along
    /// their own axis, which ConvertWorldPosition subtracts again.
    /// </summary>
    public static Vector3 GetWorldPosition(Block block) {
        Vector3 position = Vector3.zero;

        if (block.isHorizontal) {
            if(block.length == 3) {
                position = new Vector3((block.column - 2) * step + 0.41f, (-block.row + 2) * step + 0.41f, -1);
            } else {
                position = new Vector3((block.column - 2) * step, (-block.row + 2) * step + 0.41f, -1);
            }
        } else {
            if (block.length == 3) {
                position = new Vector3(0.41f + (block.column - 3) * step, (-block.row + 3) * step + 0.41f, -1);
            } else {
                position = new Vector3(0.41f + (block.column - 3) * step, (-block.row + 3) * step, -1);
            }            
        }
        return position;
    }

    /// <summary>
    /// Returns the local coordinates the block may be dragged between along its axis. It starts
    /// from the current position and adds one step per empty cell until it reaches a wall or an
    /// occupied cell. For horizontal blocks [0] is the lowest x and [1] the highest. For vertical
    /// blocks [0] is the highest y, from free cells above row - length, and [1] the lowest, from
    /// free cells below row. A horizontal block with one empty cell to its left gets [0] = x -
    /// step.
    /// </summary>
    public float[] GetMoveRange(Block block) {
        float[] result = new float[2];
        Transform objTransform = block.gameObject.transform;

        if (block.isHorizontal) {
            result = new float[2] { objTransform.localPosition.x, objTransform.localPosition.x };
            int i = block.column - 1;
            while (i >= 0 && this.cells[block.row, i] == 0){
                result[0] -= step;
                i--;
            }
            i = block.column + block.length;
            while (this.cells.GetLength(1) > i && this.cells[block.row, i] == 0){
                result[1] += step;
                i++;
            }
        } else{
            result = new float[2] { objTransform.localPosition.y, objTransform.localPosition.y };
            int i = block.row - block.length;
            while (i >= 0 && this.cells[i, block.column] == 0){
                result[0] += step;
                i--;
            }
            i = block.row + 1;
            while (this.cells.GetLength(0) > i && this.cells[i, block.column] == 0){
                result[1] -= step;
                i++;
            }
        }
        return result;
    }

    /// <summary>
    /// Inverse of GetWorldPosition along the block's axis, rounded to the nearest cell. With the
    /// default step, a horizontal length 2 block dragged to x = 0.9 gives 0.9 / 0.83 + 2 = 3.08,
    /// which is column 3. For vertical blocks it returns the row, because y / step - 3 equals -row.
    /// </summary>
    public static int ConvertWorldPosition(Block block) {
        float position = 0;

        if (block.isHorizontal) {
            if(block.length == 3) {
                position = (block.gameObject.transform.localPosition.x - 0.41f) / step + 2;
            } else {
                position = (block.gameObject.transform.localPosition.x) / step + 2;
            }
        } else {
            if(block.length == 3) {
                position = (Math.Abs((block.gameObject.transform.localPosition.y - 0.41f) / step - 3));
            } else {
                position = (Math.Abs((block.gameObject.transform.localPosition.y) / step - 3));
            }
        }
        return Convert.ToInt32(Math.Round(position, 0));
    }

    private Vector3 GetRotation(Block block) {
        Vector3 rotation = Vector3.zero;

        if (block.isHorizontal) {
            rotation = new Vector3(0, 0, -90f);
        }
        return rotation;
    }

    /// <summary>
    /// Checks only the single cell next to the block in the given direction: column - 1, column +
    /// length, the cell above the top at row - length, or row + 1. A direction off the block's axis
    /// returns false.
    /// </summary>
    public bool canMove(Block block, Directions direction){
        bool result = false;
        int row = block.row;
        int column = block.column;
        int length = block.length;
        if (block.isHorizontal){
            switch (direction){
                case Directions.LEFT:
                    if (isMovable(row, column - 1)){
                        result = true;
                    }
                    break;
                case Directions.RIGHT:
                    if (isMovable(row, column + length)){
                        result = true;
                    }
                    break;
            }
        }else{
            switch (direction){
                case Directions.UP:
                    if (isMovable(row - length, column)){
                        result = true;
                    }
                    break;
                case Directions.DOWN:
                    if (isMovable(row + 1, column)){
                        result = true;
                    }
                    break;
            }
        }
        return result;
    }

    private bool isMovable(int row, int column){
        return isOnBoard(row, column) && isEmpty(row, column);
    }

    private bool isEmpty(int row, int column){
        return cells[row, column] == 0;
    }

    private bool isOnBoard(int row, int column){
        return (row >= 0 && row < Globals.BOARD_SIZE && column >= 0 && column < Globals.BOARD_SIZE);
    }

    /// <summary>
    /// Writes idToInsert into every cell the block covers; the default -1 means the block's own id,
    /// and 0 erases the block.
    /// </summary>
    public void Insert(Block block, int idToInsert = -1) {
        if (idToInsert == -1) {
            idToInsert = block.id;        
        }

        if (block.isHorizontal){
            for (var i = block.column; i < block.column + block.length; i++){
                cells[block.row, i] = idToInsert;
            }
        }else{
            for (var i = block.row; i > block.row - block.length; i--){
                cells[i, block.column] = idToInsert;
            }
        }
    }

    /// <summary>
    /// Erase, move and restamp must run in this order. Restamping without erasing would leave the
    /// old cells marked, and erasing after the move would clear the wrong cells.
    /// </summary>
    public void MoveBlock(int index, Directions direction){
        Insert(blocks[index], 0);
        blocks[index].move(direction);
        Insert(blocks[index], -1);
    }

    /// <summary>
    /// Called when a drag ends. It erases the block, reads the new column or row from the current
    /// local position, stamps the block back and returns whether the cell changed, which decides if
    /// the car sound plays. The caller snaps the object itself afterwards.
    /// </summary>
    public bool MoveBlock(Block block) {
        Insert(block, 0);
        bool moved = true;

        if (block.isHorizontal) {
            int oldColumnValue = block.column;
            block.column = Board.ConvertWorldPosition(block);
            moved = !(block.column == oldColumnValue);
        } else {
            int oldRowValue = block.row;
            block.row = Board.ConvertWorldPosition(block);
            moved = !(block.row == oldRowValue);
        }
        Insert(block);
        return moved;
    }

    public void PrintBoard() {
        var result = "\n=========\n";
        for (var i = 0; i < Globals.BOARD_SIZE; i++){
            result += "=";
            for (var j = 0; j < Globals.BOARD_SIZE; j++){
                result += cells[i, j] + " ";
            }
            result += "=\n";
        }
        result += "=========\n";
        Debug.Log(result);
    }

    /// <summary>
    /// The puzzle counts as solved when every cell to the right of the target block in its row is
    /// empty; the target is the first block parsed.
    /// </summary>
    public bool isCompleted() {
        var targetBlock = getTargetBlock();
        var column = targetBlock.column + targetBlock.length;
        for (var i = column; i < Globals.BOARD_SIZE; i++){
            if (!isEmpty(targetBlock.row, i)){
                return false;
            }
        }
        return true;
    }

    private Block getTargetBlock(){
        return blocks.First();
    }

    /// <summary>
    /// One character per cell, '0' plus its id, so ids of 10 and more can't run into their
    /// neighbours; the string is used only as a visited-state key.
    /// </summary>
    public string getHash(){
        var hash = string.Empty;

        for (var row = 0; row < Globals.BOARD_SIZE; row++){
            for (var column = 0; column < Globals.BOARD_SIZE; column++){
                hash += (char)('0' + cells[row, column]);
            }
        }

        return hash;
    }
}
