/*
 * Runs a level from loading to win and records progress for each difficulty. LoadLevel populates
 * the board, raises StartGame and starts a 30 second hint timer, which is stopped again before
 * each new load or win. Touch events from TouchController select, drag and drop blocks through
 * Board. GameWin hides the board, raises StopGame and saves progress, which is the highest level
 * number won in each difficulty. Progress is stored in PlayerPrefs as comma-separated Name:value
 * pairs, and each Difficult value is also that difficulty's starting progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public enum Difficult {
	Easy = 0,
	Normal = 100,
	Hard = 200,
	Super = 300,
	Special = 400,
	God = 500
}

public class GameController : Singleton<GameController> {
	public int currentLevel = -1;
	public Board board;
	public Action<int> StartGame;
	public Action StopGame;
	public Dictionary<Difficult, int> progress;

	// Блок на котором был совершен клик
	private Block touchedBlock;
	// Диапазон перемещения блока
	private float[] moveRange;
	private static string PROGRESS = "PROGRESS";
	public Difficult currentDiff;

	/// <summary>
	/// True while the loaded layout is the solved one; it blocks a second solve, and no hint timer
	/// runs for such a layout.
	/// </summary>
	private bool solved;

	private Coroutine hintWaitCoroutine;

    /// <summary>
    /// Subscribes in Awake, before Start; OnDestroy unsubscribes so TouchController stops calling a
    /// destroyed controller.
    /// </summary>
    void Awake(){
        Singleton<TouchController>.instance.touchEvent += TouchEvent;
    }

    void OnDestroy() {
        Singleton<TouchController>.instance.touchEvent -= TouchEvent;
    }

	void Start(){
		progress = new Dictionary<Difficult, int>();

		LoadProgress ();
	}

	public void NextLevel(){

		// True when currentLevel is a multiple of 100, since the integer division is already
		// whole. After level 100 the difficulty becomes Normal and level 101 loads. After a
		// multiple of 100 in God, the player goes back home.
		if (currentLevel - Math.Truncate((double)(currentLevel / 100)) * 100 == 0) {
			switch (currentDiff) {
			case Difficult.Easy:
				currentDiff = Difficult.Normal;
				break;
			case Difficult.Normal:
				currentDiff = Difficult.Hard;
				break;
			case Difficult.Hard:
				currentDiff = Difficult.Super;
				break;
			case Difficult.Super:
				currentDiff = Difficult.Special;
				break;
			case Difficult.Special:
				currentDiff = Difficult.God;
				break;
			case Difficult.God:
                Singleton<UIController>.instance.BackHome();
				return;
			}
		}

		currentLevel++;
		LoadLevel (currentLevel, currentDiff);		
	}

	/// <summary>
	/// Any running hint timer is stopped first so an old one cannot show the hint panel during the
	/// new level.
	/// </summary>
	public void LoadLevel(int level, Difficult difficult, bool solved = false){
        if (hintWaitCoroutine != null)
            StopCoroutine(hintWaitCoroutine);

        if (StartGame != null) {
			StartGame (level);
		}

		board.gameObject.SetActive (true);
		board.PopulateBoard (level, solved);

		currentLevel = level;
		currentDiff = difficult;

        this.solved = solved;
        if (!solved)
            hintWaitCoroutine = StartCoroutine(WantHint());
    }

	/// <summary>
	/// Reloads the current level in its unsolved layout.
	/// </summary>
	public void Refresh(){
		LoadLevel (currentLevel, currentDiff);
	}

	public void SolveBoard(){
        if (solved) {
            return;
        }
		LoadLevel (currentLevel, currentDiff, true);
	}

    /// <summary>
    /// Counts real time, so a changed time scale does not stretch the 30 seconds.
    /// </summary>
    IEnumerator WantHint() {
        yield return new WaitForSecondsRealtime(30f);
        Singleton<UIController>.instance.hintPanel.SetActive(true);
    }

	public void GameWin() {
        if (hintWaitCoroutine != null)
            StopCoroutine(hintWaitCoroutine);

        board.gameObject.SetActive (false);

		if (StopGame != null) {
			StopGame ();
		}

		// Stores the level only if it is at least the saved one, so replaying an earlier level
		// keeps the higher record.
		if(progress[currentDiff] <= currentLevel){
			progress [currentDiff] = currentLevel;
			SaveProgress ();
		}
	}

	/// <summary>
	/// Expects each saved pair as Name:value, with a name that Enum.Parse accepts. Without a saved
	/// string, each difficulty starts at its base (Easy 0, Normal 100 and so on), which
	/// DifficultButton shows as 0/100, and this is saved at once.
	/// </summary>
	void LoadProgress(){
		if (PlayerPrefs.HasKey (PROGRESS)) {
			string prog = PlayerPrefs.GetString (PROGRESS);
			string[] difs = prog.Split (',');

			foreach (string dif in difs) {
				string[] elem = dif.Split (':');
				progress.Add ((Difficult)Enum.Parse(typeof(Difficult), elem [0]), Convert.ToInt32 (elem [1]));
			}
		} else {
			foreach (Difficult gd in Enum.GetValues(typeof(Difficult))) {

				int handledProgress = 0;

				switch(gd){
				case Difficult.Normal:
					handledProgress = 100;
					break;
				case Difficult.Hard:
					handledProgress = 200;
					break;
				case Difficult.Super:
					handledProgress = 300;
					break;
				case Difficult.Special:
					handledProgress = 400;
					break;
				case Difficult.God:
					handledProgress = 500;
					break;
				}

				progress.Add (gd, handledProgress);
			}

			SaveProgress ();
		}
	}

	void SaveProgress(){
		string prog = string.Empty;
		foreach (KeyValuePair<Difficult, int> pair in this.progress) {
			prog += pair.Key.ToString () + ":" + pair.Value.ToString () + ",";
		}
		// Drops the trailing comma; this needs at least one entry, because an empty string would
		// give an index of -1.
		prog = prog.Remove (prog.Length - 1);
		PlayerPrefs.SetString (PROGRESS, prog);
		PlayerPrefs.Save ();
	}

	public int GetProgress(Difficult diff){
		return progress [diff];
	}

    /// <summary>
    /// On Began, a raycast hit on layer 8 selects a block, computes its drag range once and greys
    /// it. On Moved, the touch coordinate is clamped to that range along the block's axis and the
    /// other axis is kept. On Ended, Board.MoveBlock snaps the block to the nearest cell and the
    /// car sound plays if the cell changed. The object then tweens to that cell in 0.15 s and the
    /// selection is cleared.
    /// </summary>
    private void TouchEvent(int touchIndex, TouchType touchType, Vector3 position) {
        switch(touchType) {
            case TouchType.Began:
                RaycastHit2D hit = Physics2D.Raycast(position, Vector3.forward);

                if (hit.collider && hit.transform.gameObject.layer == 8) {
                    touchedBlock = hit.transform.GetComponent<Block>();
                    moveRange = board.GetMoveRange(touchedBlock);

                    touchedBlock.gameObject.GetComponent<SpriteRenderer>().color = Color.gray;
                }
                break;
            case TouchType.Moved:
                if (touchedBlock == null) {
                    return;
                }
                var movePos = Vector3.zero;

                if (touchedBlock.isHorizontal) {
                
                    if (position.x > moveRange[1]) {
                        movePos.x = moveRange[1];
                    } else if (position.x < moveRange[0]) {
                        movePos.x = moveRange[0];
                    } else {
                        movePos.x = position.x;
                    }
                    movePos.y = touchedBlock.transform.localPosition.y;
                } else {
                    
                    // For vertical blocks range[0] is the upper y limit and range[1] the lower
                    // one, the reverse of the horizontal order.
                    if (position.y > moveRange[0]) {
                        movePos.y = moveRange[0];
                    } else if (position.y < moveRange[1]) {
                        movePos.y = moveRange[1];
                    } else {
                        movePos.y = position.y;
                    }
					movePos.x = touchedBlock.transform.localPosition.x;
                }

                touchedBlock.transform.localPosition = movePos;
                break;
            case TouchType.Ended:
                if (touchedBlock == null) {
                    return;
                }
                if (board.MoveBlock(touchedBlock)) {
                    Singleton<MusicController>.instance.CarPlay();
                }
                LeanTween.moveLocal(touchedBlock.gameObject, Board.GetWorldPosition(touchedBlock), 0.15f).setEase(LeanTweenType.easeInQuad);
                touchedBlock.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
                touchedBlock = null;
                break;
        }
    }
}
