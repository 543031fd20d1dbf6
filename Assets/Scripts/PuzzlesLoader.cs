/*
 * Loads every puzzle from the puzzles JSON text into the static boardsData, which Board indexes by
 * level number, and sets loaded when done. The object survives scene loads, and the data is only
 * available after its Start has run.
 */
using UnityEngine;

public class PuzzlesLoader : MonoBehaviour {

    [System.Serializable]
    public class PuzzlesData {
        public Puzzle[] data;
    }

    [System.Serializable]
    public class Puzzle {
        public int minmove;
        public int pack;
        public string board;
        public string solvedBoard;
        public int puzzle;
    }

    public static Puzzle[] boardsData = null;

    public static bool loaded = false;

    void Awake() {
        DontDestroyOnLoad(this);
    }

	// Use this for initialization
	void Start () {
        string json = Tools.LoadAsText("puzzles", "json");
        boardsData = JsonUtility.FromJson<PuzzlesData>(json).data;
        loaded = true;
    }
}
