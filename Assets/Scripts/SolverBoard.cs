/*
 * Models one board state: a grid where 0 is empty and any other value is the id of the block
 * covering that cell, plus copies of the blocks. The copy constructor duplicates both, so a state
 * can be branched and changed without affecting its source. canMove tests a move against the grid,
 * MoveBlock applies it, and isCompleted and getHash detect the goal and tell states apart.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class SolverBoard {
    public string identifier;
    public string referrer;
    public int[,] cells = new int[Globals.BOARD_SIZE, Globals.BOARD_SIZE];
    public List<SolverBlock> blocks = new List<SolverBlock>();

    public SolverBoard(Board board) {
        for(int i = 0; i < Globals.BOARD_SIZE; i++) {
            for(int j = 0; j < Globals.BOARD_SIZE; j++) {
                this.cells[i,j] = board.cells[i, j];
            }
        }

        for(int i = 0; i < board.blocks.Count; i++) {
            blocks.Add(new SolverBlock(board.blocks[i]));
        }
        this.identifier = board.identifier;
        this.referrer = board.referrer;
    }

    /// <summary>
    /// A new SolverBlock is built for each block rather than sharing them, so moving a block here
    /// leaves the source board's blocks unchanged.
    /// </summary>
    public SolverBoard(SolverBoard board) {
        for(int i = 0; i < Globals.BOARD_SIZE; i++) {
            for(int j = 0; j < Globals.BOARD_SIZE; j++) {
                this.cells[i,j] = board.cells[i,j];
            }
        }

        for(int i = 0; i < board.blocks.Count; i++) {
            this.blocks.Add(new SolverBlock(board.blocks[i]));
        }
        this.identifier = board.identifier;
        this.referrer = board.referrer;
    }

    /// <summary>
    /// Only the single cell just beyond the block's leading edge is tested. A vertical block at row
    /// 4 with length 2 covers rows 4 and 3, so UP checks row 2 and DOWN checks row 5; a horizontal
    /// one checks c-1 or c+l.
    /// </summary>
    public bool canMove(SolverBlock block, Directions direction) {
        bool moveValue = false;
        int r = block.row;
        int c = block.column;
        int l = block.length;

        if(block.isHorizontal) {
            switch(direction) {
                case Directions.LEFT:
                if(isMovable(r, c-1)) {
                    moveValue = true;
                }
                break;
                case Directions.RIGHT:
                if(isMovable(r, c+l)) {
                    moveValue = true;
                }
                break;
                default:
                break;
            }
        } else {
            switch(direction) {
                case Directions.UP:
                if(isMovable(r-l, c)) {
                    moveValue = true;
                }
                break;
                case Directions.DOWN:
                if(isMovable(r+1, c)) {
                    moveValue = true;
                }
                break;
                default:
                break;
            }
        }

        return moveValue;
    }

    bool isMovable(int row, int column) {
        // The bounds test runs first and && short-circuits, so isEmpty is never called with
        // indices outside the array.
        return isOnBoard(row, column) && isEmpty(row, column);
    }

    bool isEmpty(int row, int column) {
        return this.cells[row, column] == 0;
    }

    bool isOnBoard(int row, int column) {
        return row >= 0 && row < Globals.BOARD_SIZE && column >= 0 && column < Globals.BOARD_SIZE;
    }

    /// <summary>
    /// index is a position in blocks, not a block id. Writing 0 over the old cells before the move
    /// frees them; the second Insert then stamps the id at the new position.
    /// </summary>
    public void MoveBlock(int index, Directions direction) {
        Insert(this.blocks[index], 0);
        this.blocks[index].move(direction);
        Insert(this.blocks[index]);
    }

    /// <summary>
    /// Writes idToInsert, or the block's own id when left at -1, into each covered cell: rightwards
    /// from column for horizontal blocks, upwards from row for vertical ones.
    /// </summary>
    public void Insert(SolverBlock block, int idToInsert = -1) {
        if(idToInsert == -1) {
            idToInsert = block.id;
        }
        if(block.isHorizontal) {
            for(int i = block.column; i < block.column + block.length; i++) {
                this.cells[block.row,i] = idToInsert;
            }
        } else {
            for(int i = block.row; i > block.row - block.length; i--) {
                this.cells[i,block.column] = idToInsert;
            }
        }
    }

    public void PrintBoard() {
        string print = "\n=========\n";
        for(int i = 0; i < Globals.BOARD_SIZE; i++) {
            print += "=";
            for(int j = 0; j < Globals.BOARD_SIZE; j++) {
                print +=  cells[i, j] + " ";
            }
            print += "=\n";
        }
        print += "=========\n";
        Debug.Log(print);
    }

    /// <summary>
    /// The target is the first block in the list; the board is solved once every cell right of it
    /// on its row is empty, so a target at column 2 of length 2 needs columns 4 onward clear.
    /// </summary>
    public bool isCompleted() {
        SolverBlock targetBlock = this.getTargetBlock();
        int column = targetBlock.column + targetBlock.length;
        for(int i = column; i < Globals.BOARD_SIZE; i++) {
            if(!isEmpty(targetBlock.row, i)) {
                return false;
            }
        }

        return true;
    }

    SolverBlock getTargetBlock() {
        return this.blocks.First();
    }

    /// <summary>
    /// One character per cell, '0' plus its id, row by row from the top-left, so ids of 10 and
    /// more can't run into their neighbours.
    /// </summary>
    public string getHash() {
        string hash = string.Empty;
        for(int i = 0; i < Globals.BOARD_SIZE; i++) {
            for(int j = 0; j < Globals.BOARD_SIZE; j++) {
                hash += (char)('0' + this.cells[i, j]);
            }
        }
        return hash;
    }
}
