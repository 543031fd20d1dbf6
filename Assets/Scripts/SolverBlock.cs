/*
 * Holds a lightweight copy of a sliding block's id, position, length and axis, taken from a Block
 * or from another SolverBlock, so it can be moved without touching the scene object. A horizontal
 * block is anchored at its leftmost cell and a vertical one at its bottom cell. move shifts that
 * anchor by one cell along the block's axis.
 */
using UnityEngine;

public class SolverBlock {
    public int id;
    public int row;
    public int column;
    public int length;
    public bool isHorizontal;

    public SolverBlock(Block block) {
        this.id = block.id;
        this.row = block.row;
        this.column = block.column;
        this.length = block.length;
        this.isHorizontal = block.isHorizontal;
    }

    public SolverBlock(SolverBlock block) {
        this.id = block.id;
        this.row = block.row;
        this.column = block.column;
        this.length = block.length;
        this.isHorizontal = block.isHorizontal;
    }

    /// <summary>
    /// Directions across the block's axis do nothing. Each check compares the block's far edge with
    /// the board edge: a vertical block at row 2 of length 3 covers rows 2, 1 and 0, so row -
    /// length + 1 is 0 and UP logs an error.
    /// </summary>
    public void move(Directions direction) {
        if(isHorizontal) {
            switch(direction) {
                case Directions.LEFT:
                    if(column == 0) {
                        Debug.LogError(string.Format("Block cannot move left {0}", id));
                    }
                    column--;
                    break;
                case Directions.RIGHT:
                    if(column + length == Globals.BOARD_SIZE) {
                        Debug.LogError(string.Format("Block cannot move right {0}", id));
                    }
                    column++;
                    break;
                default:
                    break;
            }
        } else {
            switch(direction) {
                case Directions.UP:
                    if(row - length + 1 == 0) {
                        Debug.LogError(string.Format("Block cannot move up {0}", id));
                    }
                    row--;
                    break;
                case Directions.DOWN:
                    if(row == Globals.BOARD_SIZE - 1) {
                        Debug.LogError(string.Format("Block cannot move down {0}", id));
                    }
                    row++;
                    break;
                default:
                    break;
            }
        }
    }
}
