/*
 * Holds one block's grid position and shape and shifts that position by one cell. A horizontal
 * block's row and column give its leftmost cell. A vertical block's row gives its bottom cell, so
 * it spans from row up to row - length + 1. The Directions values 0 to 3 also serve as loop bounds
 * in Solver.
 */
using UnityEngine;

public enum Directions{
	LEFT = 0,
	RIGHT = 1,
	UP = 2,
	DOWN = 3
};

public class Block : MonoBehaviour {
	// id - идентификатор
	public int id;
	// row - строка
	public int row;
	// column - колонка
	public int column;
	// length - длинна
	public int length;
    // direction - направление
    // 1 - горизонтальное, 0 - вертикальное
    public bool isHorizontal;
	// player - игрок
    // 1 - игрок, 0 - не игрок
	public bool player;

    public void Initialize(int id, int row, int column, int length, bool direction, bool player, Sprite view) {
        this.id = id;
        this.row = row;
        this.column = column;
        this.length = length;
        this.isHorizontal = direction;
        this.player = player;

        if (!player)
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = view;
        }
    }

    /// <summary>
    /// Only row or column changes here; Board.MoveBlock clears and restamps the cell matrix around
    /// this call. A direction off the block's axis does nothing. At an edge the error is logged but
    /// the change still goes ahead, so callers check Board.canMove first, as Solver does.
    /// </summary>
    public void move(Directions direction) {
		if (isHorizontal) {
			switch (direction) {
			case Directions.LEFT:
				if (this.column == 0) {
                    UnityEngine.Debug.LogError(string.Format("Block cannot move left {0}", this.id));
                }
				this.column--;
				break;
			case Directions.RIGHT:
				if (this.column + this.length == Globals.BOARD_SIZE) {
                    UnityEngine.Debug.LogError(string.Format("Block cannot move right {0}", this.id));
                }
				this.column++;
				break;
			}
		} else {
			switch (direction) {
			case Directions.UP:
				// The top cell is row - length + 1; for a length 3 block with row 2 that is 0, the
				// top edge.
				if (this.row - this.length + 1 == 0) {
                    UnityEngine.Debug.LogError(string.Format("Block cannot move up {0}", this.id));
                }
				row--;
				break;
			case Directions.DOWN:
				if (this.row == Globals.BOARD_SIZE - 1) {
                    UnityEngine.Debug.LogError(string.Format("Block cannot move down {0}", this.id));
                }
				this.row++;
				break;
			}
		}
	}
}
