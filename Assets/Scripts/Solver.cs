/*
 * Searches for a sequence of single-cell moves that clears the target block's path. The frontier
 * is a linked list taken from the front: BFS appends children at the back, like a queue, while DFS
 * pushes them on the front, like a stack. States are keyed by grid hash, and each child keeps its
 * parent's identifier as referrer. Once a completed board is dequeued, that chain is followed back
 * to build steps.
 */
using System.Collections.Generic;
using UnityEngine;

public enum Algorithm{
    BFS = 0,
    DFS = 1
}

public class Solver {    
    public List<SolverBoard> steps = new List<SolverBoard>();
    private ulong numberOfNodes;
    private LinkedList<SolverBoard> boards;
    /// <summary>
    /// Visited states keyed by grid hash: the starting board, and any other state once it has been
    /// expanded.
    /// </summary>
    private Dictionary<string, SolverBoard> pastSteps = new Dictionary<string, SolverBoard>();
    private string initialIdentifier;

    public Solver(SolverBoard board) {
        boards = new LinkedList<SolverBoard>();
        boards.AddLast(board);
        initialIdentifier = board.getHash();
        pastSteps.Add(initialIdentifier, board);
    }
    /// <summary>
    /// Builds steps from the goal backwards: the goal first, then each referrer looked up in
    /// pastSteps until an empty referrer, then the starting board. Each parent is stored at the end
    /// of its own expansion, before any of its children can be dequeued, so every lookup finds it.
    /// numberOfNodes keeps the count of stored states before pastSteps is cleared.
    /// </summary>
    private void ConstructSolutionSteps(SolverBoard board) {
        boards.Clear();
        var referrerKey = board.referrer;
        steps.Add(board);

        while (referrerKey != string.Empty) {
            steps.Add(pastSteps[referrerKey]);
            referrerKey = pastSteps[referrerKey].referrer;
        }
        
        numberOfNodes = (ulong) pastSteps.Count;
        steps.Add(pastSteps[initialIdentifier]);
        pastSteps.Clear();
    }

    private SolverBoard CreateMovedInstance(SolverBoard board, int blockIndex, Directions direction) {
        SolverBoard newBoard = new SolverBoard(board);
        // The identifier is the child's own grid hash after the move; the referrer links to the
        // parent.
        newBoard.referrer = board.identifier;
        newBoard.MoveBlock(blockIndex, direction);
        newBoard.identifier = newBoard.getHash();
        return newBoard;
    }

    /// <summary>
    /// Runs until a completed board is dequeued or the frontier empties; in the second case steps
    /// stays empty.
    /// </summary>
    public void Solve(Algorithm algorithm) {
        while (boards.Count != 0) {
            var board = boards.First.Value;
            boards.RemoveFirst();
            if (board.isCompleted()) {
                boards.Clear();
                ConstructSolutionSteps(board);                
                return;
            }

            SolverBoard newBoard = null;
            for (var i = 0; i < board.blocks.Count; i++) {
                if (board.blocks[i].isHorizontal) { 
                    // Iterates LEFT and RIGHT through their enum values 0 and 1; vertical blocks
                    // use UP and DOWN, 2 and 3.
                    for (var direction = Directions.LEFT; direction <= Directions.RIGHT; direction++) {

                        if (board.canMove(board.blocks[i], direction)) {
                            newBoard = CreateMovedInstance(board, i, direction);
                            // Only states already expanded are skipped, so a state reached twice
                            // before its expansion is queued twice.
                            if (!pastSteps.ContainsKey(newBoard.identifier)) {
                                Debug.Log(newBoard.getHash());
                                if (algorithm == Algorithm.BFS) {
                                    boards.AddLast(newBoard);
                                } else {
                                    boards.AddFirst(newBoard);
                                }
                            }
                        }
                    }  
                } else {
                    for (var direction = Directions.UP; direction <= Directions.DOWN; direction++) {

                        if (board.canMove(board.blocks[i], direction)) {
                            newBoard = CreateMovedInstance(board, i, direction);
                            if (!pastSteps.ContainsKey(newBoard.identifier)) {
                                Debug.Log(newBoard.getHash());
                                if (algorithm == Algorithm.BFS) {
                                    boards.AddLast(newBoard);
                                } else {
                                    boards.AddFirst(newBoard);
                                }
                            }
                        }
                    }
                }
            }
            
            // A state queued twice is expanded twice, and Dictionary.Add throws on a duplicate
            // key, so the key is checked first.
            if (!pastSteps.ContainsKey(board.identifier)) {
                pastSteps.Add(board.identifier, board);
            }
        }        
    }
}
