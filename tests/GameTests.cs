/*
 * Plays the example game end to end through GameScene, clicking buttons by label and dragging
 * blocks by grid cell, then checks screens, sounds, ads, saved prefs and the board hash. Each
 * GameTests instance gets its own temporary prefs file and sends console output into a log, which
 * tests search for the Appodeal, Facebook and store messages. Every click or drag is followed by
 * running the engine for GameScene.settle, so the asserts see the scene after it has come to rest.
 * IntegrationTests checks the dependency list of each ad integration.
 */
using System;
using System.IO;
using System.Linq;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the game through the example's scene, on empty saved prefs.
public class GameTests : IDisposable {
    /// <summary>
    /// A board row with no block in it. Hashes below are six such six-digit rows, top to bottom.
    /// </summary>
    const string empty = "000000";
    /// <summary>
    /// A fresh file name per instance, so saved progress and sound settings never leak from one
    /// test into another.
    /// </summary>
    readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;
    GameScene scene;

    public GameTests() {
        // Redirected before Launch so that messages logged at startup, such as the Facebook
        // activation line, land in the log.
        Console.SetOut(log);
        PlayerPrefs.path = prefs;
        Launch();
    }

    public void Dispose() {
        Engine.Quit();
        // The file only exists if the game saved something, and File.Delete does not throw when it
        // is missing.
        File.Delete(prefs);
        Console.SetOut(console);
    }

    void Launch() {
        scene = new GameScene();
        scene.Start();
    }

    // Quits and starts again on the prefs that the game saved.
    void Restart() {
        Engine.Quit();
        // Points the new scene at the same file, so it starts with whatever the previous one
        // saved.
        PlayerPrefs.path = prefs;
        Launch();
    }

    void Click(params string[] labels) {
        foreach (string label in labels) {
            // Fails the test if no button matches, because scene.Click then returns a different
            // message, such as "no button 102 to click".
            Assert.Equal("clicked " + label, scene.Click(label));
            Engine.Run(GameScene.settle);
        }
    }

    void Drag(int column1, int row1, int column2, int row2) {
        scene.Drag(column1, row1, column2, row2);
        Engine.Run(GameScene.settle);
    }

    void Win() {
        scene.game.SolveBoard();
        Engine.Run(GameScene.settle);
        // After SolveBoard, the red row is clear, and dragging from column 0 to column 5 on row 2
        // drives the block out through the exit.
        Drag(0, 2, 5, 2);
    }

    string[] Labels(GameObject screen) {
        // Button captions in child order, which is the order the menu screens are asserted in.
        return screen.GetComponentsInChildren<Button>().Select(GameScene.Label).ToArray();
    }

    [Fact]
    public void LaunchShowsTheMenu() {
        Assert.True(scene.menuCanvas.activeSelf);
        Assert.False(scene.gameCanvas.activeSelf);
        // Menu screens slide along x in steps of 1080. A screen at 0 is on view, at -1080 it is
        // off to the left, at 1080 it is off to the right.
        Assert.Equal(0f, scene.startScreen.transform.localPosition.x);
        float scale = scene.logo.transform.localScale.x;
        Engine.Run(0.5f);
        Assert.NotEqual(scale, scene.logo.transform.localScale.x);
        Assert.True(scene.source.isPlaying);
        Assert.Equal("menu", scene.source.clip.name);
        Assert.Equal(1f, scene.source.volume);
        Assert.True(Appodeal.bannerShown);
        Assert.Contains("Facebook: app activated", log.ToString());
        // Level numbers run 1 to 600 across six packs of 100. A 601st entry is loaded as well.
        Assert.Equal(601, PuzzlesLoader.boardsData.Length);
    }

    [Fact]
    public void MenuSlidesBetweenScreens() {
        Click("Start");
        Assert.Equal(-1080f, scene.startScreen.transform.localPosition.x);
        Assert.Equal(0f, scene.difficultScreen.transform.localPosition.x);
        // Each caption shows completed levels out of 100, all zero on empty prefs.
        Assert.Equal(new[] { "Back", "EASY 0/100", "NORMAL 0/100", "HARD 0/100", "SUPER 0/100", "SPECIAL 0/100", "GOD 0/100" }, Labels(scene.difficultScreen));
        Click("EASY", "Back");
        Assert.Equal(1080f, scene.levelsScreen.transform.localPosition.x);
        Assert.Equal(0f, scene.difficultScreen.transform.localPosition.x);
        Click("Back");
        Assert.Equal(0f, scene.startScreen.transform.localPosition.x);
        Assert.Equal(1080f, scene.difficultScreen.transform.localPosition.x);
    }

    [Fact]
    public void PackOffersItsLevelsUpToItsProgress() {
        Click("Start", "NORMAL");
        string[] levels = Labels(scene.levelsScreen);
        // The Back button plus 100 levels. With no NORMAL progress, only its first level, 101, is
        // open.
        Assert.Equal(101, levels.Length);
        Assert.Equal(new[] { "Back", "101" }, levels.Take(2));
        Assert.All(levels.Skip(2), level => Assert.Equal("locked", level));
        Assert.Equal("no button 102 to click", scene.Click("102"));
    }

    [Fact]
    public void LevelFadesToItsBoard() {
        Click("Start", "EASY", "1");
        Assert.True(scene.gameCanvas.activeSelf);
        Assert.False(scene.menuCanvas.activeSelf);
        Assert.False(scene.FadeCovers);
        Assert.Equal("001", scene.levelText.text);
        Assert.Equal(empty + "000200" + "110200" + empty + empty + empty, scene.board.getHash());
    }

    [Fact]
    public void DragMovesABlockAsFarAsTheFreeCells() {
        Click("Start", "EASY", "1");
        // Trace on level 1: the two-cell block on row 2 already sits at column 0, so this drag
        // moves nothing and no car sound plays.
        Drag(1, 2, 0, 2);
        Assert.False(scene.carSource.isPlaying);
        // The block slides right only one cell, to columns 1 and 2, because the block in column 3
        // stops it.
        Drag(0, 2, 5, 2);
        Assert.Equal(empty + "000200" + "011200" + empty + empty + empty, scene.board.getHash());
        Assert.True(scene.carSource.isPlaying);
        Assert.True(scene.board.gameObject.activeSelf);
        // The vertical block in column 3 drops from rows 1 and 2 to rows 4 and 5, the bottom of
        // the board, which clears row 2.
        Drag(3, 1, 3, 5);
        Assert.Equal(empty + empty + "011000" + empty + "000200" + "000200", scene.board.getHash());
        Assert.Equal(Board.GetWorldPosition(scene.board.blocks[1]).y, scene.board.blocks[1].transform.localPosition.y, 3);
    }

    [Fact]
    public void ExitWinsTheLevel() {
        Click("Start", "EASY", "1");
        Drag(3, 1, 3, 5);
        Drag(0, 2, 5, 2);
        Assert.False(scene.board.gameObject.activeSelf);
        Assert.Equal("win", scene.source.clip.name);
        Assert.True(scene.endGameCanvas.activeSelf);
        Assert.True(scene.removeAdPanel.activeSelf);
        Assert.False(scene.FadeCovers);
        Assert.Contains("Appodeal: interstitial shown", log.ToString());
        Assert.Equal(1, scene.game.GetProgress(Difficult.Easy));
        // Progress is saved as comma-separated "Pack:count" pairs.
        Assert.StartsWith("Easy:1,", PlayerPrefs.GetString("PROGRESS"));
    }

    [Fact]
    public void NextMovesOnThroughThePacksAndHomeAfterTheLast() {
        // Each count is the last level reached in its pack, so EASY 100 and GOD 600 are playable
        // straight away.
        PlayerPrefs.SetString("PROGRESS", "Easy:99,Normal:100,Hard:200,Super:300,Special:400,God:599");
        Restart();
        Click("Start", "EASY", "100");
        Win();
        // Winning the last EASY level goes on to the first NORMAL level, 101, instead of back to
        // the menu.
        Click("Next");
        Assert.Equal("101", scene.levelText.text);
        Assert.Equal(Difficult.Normal, scene.game.currentDiff);
        Assert.True(scene.board.gameObject.activeSelf);

        Click("Home", "Start", "GOD", "600");
        Win();
        // 600 is the last level of the last pack, so Next goes home.
        Click("Next");
        Assert.True(scene.menuCanvas.activeSelf);
        Assert.False(scene.gameCanvas.activeSelf);
        Assert.False(scene.board.gameObject.activeSelf);
        Assert.False(scene.FadeCovers);
    }

    [Fact]
    public void HomeShowsTheMenuWithNewProgress() {
        Click("Start", "EASY", "1");
        Drag(3, 1, 3, 5);
        Drag(0, 2, 5, 2);
        Click("Home");
        Assert.True(scene.menuCanvas.activeSelf);
        Assert.False(scene.endGameCanvas.activeSelf);
        Assert.Equal(0f, scene.startScreen.transform.localPosition.x);
        Assert.Equal("menu", scene.source.clip.name);
        Click("Start");
        Assert.Contains("EASY 1/100", Labels(scene.difficultScreen));
        Click("EASY");
        // A won level is marked with a trailing star, and the next level unlocks.
        Assert.Equal(new[] { "Back", "1*", "2", "locked" }, Labels(scene.levelsScreen).Take(4));
    }

    [Fact]
    public void RestartPutsTheBoardBack() {
        Click("Start", "EASY", "1");
        string start = scene.board.getHash();
        Drag(3, 1, 3, 5);
        Assert.NotEqual(start, scene.board.getHash());
        Click("Restart");
        Assert.Equal(start, scene.board.getHash());
    }

    [Fact]
    public void HintAfterThirtySecondsLoadsTheSolvedBoard() {
        Click("Start", "EASY", "1");
        // The clicks' settle time adds to these 28 seconds, so the panel is still hidden here and
        // shows after one more second.
        Engine.Run(28);
        Assert.False(scene.ui.hintPanel.activeSelf);
        Engine.Run(1);
        Assert.True(scene.ui.hintPanel.activeSelf);
        Click("Hint");
        Assert.Contains("Appodeal: rewarded video shown", log.ToString());
        // The hint board has the vertical block already moved down to rows 3 and 4, leaving the
        // red row free.
        Assert.Equal(empty + empty + "110000" + "000200" + "000200" + empty, scene.board.getHash());
        Assert.True(scene.ui.hintButton.interactable);
        // The panel hides again some time after the hint is used.
        Engine.Run(31);
        Assert.False(scene.ui.hintPanel.activeSelf);

        // The SDK starts over with no video loaded: the hint fades back to the unsolved board.
        Click("Restart");
        string start = scene.board.getHash();
        // Waits long enough for the hint panel to come back before clicking Hint again.
        Engine.Run(30);
        Appodeal.initialize(Globals.APPODEAL_KEY_ANDROID, 147);
        Click("Hint");
        Assert.False(scene.FadeCovers);
        Assert.Equal(start, scene.board.getHash());
    }

    [Fact]
    public void SoundSwitchesOffAndOn() {
        Click("Sound");
        Assert.All(new[] { scene.source, scene.clickSource, scene.carSource }, source => Assert.Equal(0f, source.volume));
        Assert.Equal("soundOff", scene.music.soundButtonImage.sprite.name);
        // Sound off is saved as soundlevel 1, which Restart later reads back.
        Assert.Equal(1, PlayerPrefs.GetInt("soundlevel"));
        Click("Sound");
        Assert.Equal(1f, scene.source.volume);
        Assert.Equal("soundOn", scene.music.soundButtonImage.sprite.name);
    }

    [Fact]
    public void PurchaseRemovesTheAds() {
        Click("Start", "EASY", "1");
        Win();
        Click("Buy");
        // The store refuses the first Buy, so the banner stays up until CompletePurchase.
        Assert.Contains("failed: unpaid", log.ToString());
        Assert.True(Appodeal.bannerShown);
        scene.store.CompletePurchase();
        Assert.False(Appodeal.bannerShown);

        Restart();
        Assert.False(Appodeal.bannerShown);
        Click("Start", "EASY", "2");
        Win();
        // The log survives Restart, so the only "interstitial shown" line is the one from the
        // first win. Level 2 shows none once ads are removed.
        Assert.Single(log.ToString().Split('\n'), line => line.Contains("interstitial shown"));
        Assert.True(scene.endGameCanvas.activeSelf);
        Assert.False(scene.removeAdPanel.activeSelf);
        Assert.False(scene.FadeCovers);
    }

    [Fact]
    public void ProgressAndSoundSurviveARestart() {
        Click("Sound", "Start", "EASY", "1");
        Win();
        Restart();
        Assert.Equal(0f, scene.source.volume);
        Click("Start");
        Assert.Contains("EASY 1/100", Labels(scene.difficultScreen));
    }

    [Fact]
    public void SolverStepsRunFromASolvedBoardBackToTheStart() {
        // Each string lists the blocks, separated by spaces, for a one-board pack.
        Solve("0,2,1,1,2 2,1,0,0,2 3,0,0,0,3 4,3,1,0,2", 5);
        Solve("0,2,1,1,2 2,2,0,0,2 2,1,1,0,2", 2);
    }

    void Solve(string blocks, int fewestSteps) {
        PuzzlesLoader.boardsData = new[] { new PuzzlesLoader.Puzzle { board = blocks } };
        // The board object is activated before populating, because Win and the exit drag leave it
        // inactive in normal play.
        scene.board.gameObject.SetActive(true);
        scene.board.PopulateBoard(0);
        foreach (Algorithm algorithm in new[] { Algorithm.BFS, Algorithm.DFS }) {
            var solver = new Solver(new SolverBoard(scene.board));
            solver.Solve(algorithm);
            // Steps run from a solved board back to the start position.
            Assert.True(solver.steps.First().isCompleted());
            Assert.Equal(scene.board.getHash(), solver.steps.Last().getHash());
            for (int i = 1; i < solver.steps.Count; i++) {
                // Between two neighbouring steps, exactly one block moves, and it moves exactly
                // one cell.
                Assert.Equal(new[] { 1 }, solver.steps[i].blocks.Zip(solver.steps[i - 1].blocks, (a, b) => Math.Abs(a.row - b.row) + Math.Abs(a.column - b.column)).Where(cells => cells > 0));
            }
            if (algorithm == Algorithm.BFS) {
                // The count of boards includes both the start and the solved one. Only BFS is held
                // to the shortest path, while DFS may take longer.
                Assert.Equal(fewestSteps, solver.steps.Count);
            }
        }
    }
}

public class IntegrationTests {
    [Fact]
    public void EachIntegrationNamesItsIOSLibraryThenItsAndroidJar() {
        var integrations = Integrations.All().ToList();
        // There are four integrations, each with its own name.
        Assert.Equal(4, integrations.Select(integration => integration.GetIntegrationName()).Distinct().Count());
        Assert.All(integrations.Select(integration => integration.GetDependencies()), dependencies => {
            Assert.Equal(2, dependencies.Length);
            // The iOS static library comes first and the Android jar second.
            Assert.Matches("^Plugins/iOS/.*\\.a$", dependencies[0]);
            Assert.Matches("^Plugins/Android/.*\\.jar$", dependencies[1]);
        });
    }
}
