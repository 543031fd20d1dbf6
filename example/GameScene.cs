/*
 * Sets up the whole game scene in the constructor while the engine is not yet running, so no
 * Awake, OnEnable or Start fires until Start calls Engine.StartScene. Fill writes the controllers'
 * serialized fields by reflection, and Make parents each object, so the engine's own searches see
 * the intended hierarchy and active states. After that every interaction goes through the engine
 * clock: Command parses one input line into Click, Drag, a wait or Show, and follows each known
 * command with settle seconds of frames. Click and Drag act as a player would, and Show reads the
 * state back from the objects kept in the fields.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

// Builds in code what the game's scene holds, with blank sprites and silent clips, fills the serialized
// fields and wires the buttons as the scene's click lists would; then feeds it clicks, drags and waits.
public class GameScene {
    /// <summary>
    /// step is the distance between neighbouring cell centres in world units, used by Touch and by
    /// the exit's placement. settle is the wait after a command: Engine.Run(1.5) plays 90 frames at
    /// 60 a second.
    /// </summary>
    public const float step = 0.83f, settle = 1.5f;
    public GameController game;
    public UIController ui;
    public MusicController music;
    public Board board;
    public GameObject logo, menuCanvas, startScreen, difficultScreen, levelsScreen, gameCanvas, endGameCanvas, removeAdPanel;
    public RectTransform fade;
    public Text levelText;
    public AudioSource source, clickSource, carSource;
    public IAPButton store;
    Camera camera;

    public GameScene() {
        var controllers = new GameObject("Controllers", typeof(InstanceController));
        game = Make("GameController", controllers, typeof(GameController)).GetComponent<GameController>();
        ui = Make("UIController", controllers, typeof(UIController)).GetComponent<UIController>();
        GameObject musicObject = Make("MusicController", controllers, typeof(MusicController), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource));
        music = musicObject.GetComponent<MusicController>();
        // Tree lists an object's own components in the order they were added, so the three sources
        // come back as added and map, in that order, to source, clickSource and carSource.
        AudioSource[] sources = musicObject.GetComponentsInChildren<AudioSource>();
        (source, clickSource, carSource) = (sources[0], sources[1], sources[2]);
        AdController ad = Make("AdController", controllers, typeof(AdController)).GetComponent<AdController>();
        Make("TouchController", controllers, typeof(TouchController));
        Make("PuzzlesLoader", controllers, typeof(PuzzlesLoader));
        InAppListener inApp = Make("InAppListener", controllers, typeof(InAppListener)).GetComponent<InAppListener>();

        var prefabs = new GameObject("Prefabs");
        // An inactive root is left out of Engine.Components, so these templates get no Start or
        // Update and are not found by FindObjectsOfType or raycasts; they reach play only as
        // clones, and CloneTree copies each object's own active flag, so the clones start active.
        prefabs.SetActive(false);
        board = new GameObject("Board", typeof(Board)).GetComponent<Board>();
        Fill(board, ("block2", BlockPrefab(prefabs, 2)), ("block3", BlockPrefab(prefabs, 3)), ("verticalView", Blank<Sprite>("vertical")),
            ("horizontalView", Blank<Sprite>("horizontal")), ("bigVerticalView", Blank<Sprite>("bigVertical")), ("bigHorizontalView", Blank<Sprite>("bigHorizontal")));
        GameObject exit = Make("Exit", board.gameObject, typeof(BoxCollider2D), typeof(WinTrigger));
        // For a six-cell row centred on the origin the right edge lies at 3 × 0.83 = 2.49; the
        // exit sits 0.1 inside it, at x 2.39, and at y 0.415, the centre of row 2 as Touch counts
        // rows.
        exit.transform.localPosition = new Vector3(3 * step - 0.1f, step / 2, 0);
        BoxCollider2D exitBox = exit.GetComponent<BoxCollider2D>();
        (exitBox.size, exitBox.isTrigger) = (new Vector2(0.1f, 0.4f), true);
        // While inactive the board gets no Awake or Update; a later SetActive(true) wakes it.
        board.gameObject.SetActive(false);

        menuCanvas = new GameObject("MenuCanvas", typeof(CanvasOnEnabled));
        logo = Make("Logo", menuCanvas, typeof(RectTransform));
        logo.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        // Screen parents to menuCanvas, so that field must be set first.
        startScreen = Screen("StartScreen");
        AddButton(startScreen, "Start", ui.StartButtonClick);
        Image soundImage = AddButton(startScreen, "Sound", music.ChangeMusicLevel).GetComponent<Image>();
        difficultScreen = Screen("DifficultScreen");
        AddButton(difficultScreen, "Back", ui.DifficultBackButtonClick);
        levelsScreen = Screen("LevelsScreen");
        AddButton(levelsScreen, "Back", ui.LevelBackButtonClick);

        gameCanvas = new GameObject("GameCanvas");
        levelText = Make("LevelText", gameCanvas, typeof(Text)).GetComponent<Text>();
        AddButton(gameCanvas, "Restart", game.Refresh);
        AddButton(gameCanvas, "Home", ui.BackHome);
        GameObject hintPanel = Make("HintPanel", gameCanvas);
        Button hint = AddButton(hintPanel, "Hint", ui.HintButtonClick);
        hint.interactable = false;
        hintPanel.SetActive(false);

        endGameCanvas = new GameObject("EndGameCanvas");
        AddButton(endGameCanvas, "Next", ui.NextLevel);
        AddButton(endGameCanvas, "Home", ui.BackHome);
        removeAdPanel = Make("RemoveAdPanel", endGameCanvas);
        // The lambda reads the store field at click time. store is only assigned on the next line,
        // so passing store.PurchaseProduct directly here would read a null field.
        Button buy = AddButton(removeAdPanel, "Buy", () => store.PurchaseProduct());
        store = buy.gameObject.AddComponent<IAPButton>();
        store.productId = "removead";
        // Both listeners run only when CompletePurchase is called; PurchaseProduct in this build
        // never calls them.
        store.onPurchaseComplete += ad.PurchaseComplete;
        store.onPurchaseComplete += inApp.OnPurchaseComplete;
        removeAdPanel.SetActive(false);
        endGameCanvas.SetActive(false);

        fade = (RectTransform)new GameObject("Fade", typeof(RectTransform), typeof(Image)).transform;
        // Transparent and inactive, so FadeCovers starts false and clicks go through.
        fade.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        fade.gameObject.SetActive(false);
        camera = new GameObject("Camera", typeof(Camera)).GetComponent<Camera>();
        // At z −10 the camera maps world z 0 to screen depth 10 and the world origin to the screen
        // centre, pixel (540, 960).
        camera.transform.localPosition = new Vector3(0, 0, -10);

        GameObject difficultButton = Make("DifficultButton", prefabs, typeof(Button), typeof(DifficultButton));
        Fill(difficultButton.GetComponent<DifficultButton>(), ("name", Make("Name", difficultButton, typeof(Text)).GetComponent<Text>()),
            ("progress", Make("Progress", difficultButton, typeof(Text)).GetComponent<Text>()));
        GameObject levelButton = Make("LevelButton", prefabs, typeof(Button), typeof(LevelButtonScript));
        Fill(levelButton.GetComponent<LevelButtonScript>(), ("button", levelButton.GetComponent<Button>()), ("stageText", Make("Stage", levelButton, typeof(Text)).GetComponent<Text>()),
            ("stageNumber", Make("Number", levelButton, typeof(Text)).GetComponent<Text>()), ("clearImage", Hidden(levelButton, "Clear")),
            ("fillStarsImage", Hidden(levelButton, "FillStars")), ("emptyStarsImage", Make("EmptyStars", levelButton, typeof(Image))), ("lockImage", Hidden(levelButton, "Lock")));

        Fill(ui, ("menuCanvas", menuCanvas), ("logo", logo), ("fadeImage", fade), ("startScreen", startScreen), ("difficultScreen", difficultScreen),
            ("levelsScreen", levelsScreen), ("difficultButton", difficultButton), ("levelButton", levelButton),
            ("difficultList", Make("DifficultList", difficultScreen)), ("levelsList", Make("LevelsList", levelsScreen)),
            ("easyColor", new Color(0.3f, 0.8f, 0.3f)), ("normalColor", new Color(0.3f, 0.6f, 0.9f)), ("hardColor", new Color(0.9f, 0.7f, 0.2f)),
            ("superColor", new Color(0.9f, 0.4f, 0.2f)), ("specialColor", new Color(0.7f, 0.3f, 0.8f)), ("godColor", new Color(0.8f, 0.1f, 0.1f)),
            ("levelText", levelText), ("hintButton", hint), ("hintPanel", hintPanel), ("gameCanvas", gameCanvas), ("endGameCanvas", endGameCanvas),
            ("removeAdPanel", removeAdPanel));
        Fill(music, ("source", source), ("clickSource", clickSource), ("carSource", carSource), ("music", new[] { Blank<AudioClip>("menu"), Blank<AudioClip>("win") }),
            ("soundLevelSprites", new[] { Blank<Sprite>("soundOn"), Blank<Sprite>("soundOff") }), ("soundButtonImage", soundImage));
        Fill(game, ("board", board));
    }

    static GameObject Make(string name, GameObject parent, params Type[] components) {
        var gameObject = new GameObject(name, components);
        gameObject.transform.parent = parent.transform;
        return gameObject;
    }

    static GameObject Hidden(GameObject parent, string name) {
        GameObject gameObject = Make(name, parent, typeof(Image));
        gameObject.SetActive(false);
        return gameObject;
    }

    GameObject Screen(string name) {
        GameObject screen = Make(name, menuCanvas, typeof(RectTransform));
        ((RectTransform)screen.transform).rect.width = 1080;
        return screen;
    }

    static Button AddButton(GameObject parent, string name, Action onClick) {
        Button button = Make(name, parent, typeof(Button), typeof(Image)).GetComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    // Blocks lie vertically, on layer 8; the player's block keeps this sprite.
    static GameObject BlockPrefab(GameObject prefabs, int length) {
        GameObject block = Make("Block" + length, prefabs, typeof(SpriteRenderer), typeof(BoxCollider2D));
        block.layer = 8;
        block.GetComponent<SpriteRenderer>().sprite = Blank<Sprite>("player");
        // For length 2 the box is 0.80 by 1.63, 0.03 short of the cells each way, so the boxes of
        // blocks in neighbouring cells do not overlap.
        block.GetComponent<BoxCollider2D>().size = new Vector2(step - 0.03f, length * step - 0.03f);
        return block;
    }

    static T Blank<T>(string name) where T : UnityEngine.Object, new() {
        return new T { name = name };
    }

    static void Fill(object target, params (string field, object value)[] fields) {
        foreach (var (field, value) in fields) {
            // GetField with these flags finds public fields and private ones declared on the
            // target's own class, but not private fields of a base class. An unknown name gives
            // null and a NullReferenceException, and a value of the wrong type makes SetValue
            // throw.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }

    public void Start() {
        // StartScene runs Awake and OnEnable on the active roots; Start and the first Updates come
        // in the frames that Run then plays.
        Engine.StartScene();
        Engine.Run(settle);
    }

    // Each command is followed by frames enough for fades and slides to end.
    public void Command(string line) {
        // A blank line leaves no words, so FirstOrDefault gives null and the usage text is
        // printed.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault()) {
            case "click":
                // The rest is joined back so that labels with spaces still match.
                Console.WriteLine(Click(string.Join(" ", words.Skip(1))));
                break;
            case "drag":
                // A non-number makes int.Parse throw, and fewer than four numbers give an index
                // error; Program's loop catches and prints either.
                int[] cells = words.Skip(1).Select(int.Parse).ToArray();
                Drag(cells[0], cells[1], cells[2], cells[3]);
                break;
            case "wait":
                // InvariantCulture keeps the decimal point a dot, whatever the machine's locale.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("commands: click LABEL, drag C1 R1 C2 R2, wait S, show");
                // Returning skips the settle frames, so an unknown command does not advance the
                // game.
                return;
        }
        Engine.Run(settle);
    }

    public bool FadeCovers {
        get { return fade.gameObject.activeSelf && fade.GetComponent<Image>().color.a > 0; }
    }

    // The button on screen (menu screens parked to the side are not) under the finger; the fade image takes the click while it covers the screen.
    public string Click(string label) {
        // The first match in scene order wins. A menu screen slid aside has a world x of 540 or
        // more, half the 1080 screen width, so its buttons are skipped, as are non-interactable
        // ones.
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(candidate => candidate.interactable && Math.Abs(candidate.transform.position.x) < 540
            && (candidate.name == label || candidate.GetComponentsInChildren<Text>().Any(text => text.text == label)));
        if (button == null || FadeCovers) {
            return "no button " + label + " to click";
        }
        button.onClick.Invoke();
        return "clicked " + label;
    }

    // Touches cell (column1, row1), drags over ten frames to (column2, row2) and lets go.
    public void Drag(int column1, int row1, int column2, int row2) {
        Touch(column1, row1, true);
        for (int i = 1; i <= 10; i++) {
            // Example: drag 0 2 3 2 presses at column 0, moves through 0.3, 0.6 … 3.0 and releases
            // at 3, twelve frames in all. The first frame gives GetMouseButtonDown and the last
            // GetMouseButtonUp.
            Touch(column1 + (column2 - column1) * i / 10f, row1 + (row2 - row1) * i / 10f, true);
        }
        Touch(column2, row2, false);
    }

    void Touch(float column, float row, bool held) {
        // Cell centres: column 0 gives x = (0 − 2.5) × 0.83 = −2.075, and rows grow downward. With
        // the camera's 192 pixels per unit that is pixel x 540 − 398.4 = 141.6, which
        // TouchController turns back into the same world point.
        Input.mousePosition = camera.WorldToScreenPoint(new Vector3((column - 2.5f) * step, (2.5f - row) * step, 0));
        Input.mouseButtonHeld = held;
        Engine.Frame();
    }

    public static string Label(Button button) {
        // Only texts in active children count, and empty ones are dropped before joining.
        string label = string.Join(" ", button.GetComponentsInChildren<Text>().Select(text => text.text).Where(text => text != string.Empty));
        if (label == string.Empty) {
            return button.interactable ? button.name : "locked";
        }
        // The Clear image starts hidden, and GetComponentsInChildren skips inactive children, so
        // the star appears only once Clear is activated. For example, texts "Stage" and "3" with
        // Clear shown give "Stage 3*".
        return label + (button.GetComponentsInChildren<Image>().Any(image => image.name == "Clear") ? "*" : "");
    }

    public void Show() {
        if (menuCanvas.activeSelf) {
            // The screen in front is the one whose local x is within 1 of 0; the others are parked
            // to the side.
            GameObject front = new[] { startScreen, difficultScreen, levelsScreen }.First(screen => Math.Abs(screen.transform.localPosition.x) < 1);
            Console.WriteLine("menu, {0}: {1}", front.name, string.Join(" | ", front.GetComponentsInChildren<Button>().Select(Label)));
        }
        if (gameCanvas.activeSelf) {
            Console.WriteLine("game, level {0}; hint panel {1}, Hint {2}", levelText.text, ui.hintPanel.activeSelf ? "shown" : "hidden", ui.hintButton.interactable ? "enabled" : "disabled");
        }
        if (endGameCanvas.activeSelf) {
            Console.WriteLine("end screen; remove-ads offer {0}", removeAdPanel.activeSelf ? "shown" : "hidden");
        }
        Console.WriteLine("fade {0}; banner {1}; music {2}, volume {3}", FadeCovers ? "covers the screen" : "clear", Appodeal.bannerShown ? "shown" : "hidden", source.clip.name, source.volume);
        if (board.gameObject.activeSelf) {
            board.PrintBoard();
        }
    }
}
