/*
 * Drives the menu and in-game UI: it shows the menu canvas on launch, slides the start, difficulty
 * and level screens horizontally by one panel width, and builds the difficulty and level buttons.
 * It listens to the GameController singleton's StartGame and StopGame events to switch canvases.
 * Most canvas switches happen behind a full-screen fade image: FadeIn darkens it and runs a
 * callback, which usually ends with FadeOut. It also activates the Facebook SDK and shows Appodeal
 * ads through AdController.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Facebook.Unity;
using AppodealAds.Unity.Api;

public class UIController : Singleton<UIController> {

    [Header("Menu Elements")]
    [SerializeField] GameObject menuCanvas;
    [SerializeField] GameObject logo;
    [SerializeField] RectTransform fadeImage;
    
    [Header("Menu Screens")]
    [SerializeField] GameObject startScreen;
    [SerializeField] GameObject difficultScreen;
    [SerializeField] GameObject levelsScreen;
    
    [Header("Menu Prefabs")]
    [SerializeField] GameObject difficultButton;
    [SerializeField] GameObject levelButton;
    
    [Header("Menu Lists")]
    [SerializeField] GameObject difficultList;
    [SerializeField] GameObject levelsList;
    
    [Header("Levels Colors")]
    [SerializeField] Color easyColor;
    [SerializeField] Color normalColor;
    [SerializeField] Color hardColor;
    [SerializeField] Color superColor;
    [SerializeField] Color specialColor;
    [SerializeField] Color godColor;
    
    [Header("Game Elements")]
    [SerializeField] Text levelText;
    public Button hintButton;
    public GameObject hintPanel;
    
    [SerializeField] GameObject gameCanvas;
    [SerializeField] GameObject endGameCanvas;

    [SerializeField] GameObject removeAdPanel;

    float screenMoveTime = 0.4f;
    float panelWidth;
    List<GameObject> levelButtonsList;

    /// <summary>
    /// OnDestroy removes these same handlers so the GameController singleton holds no references to
    /// a destroyed controller. When the SDK is not yet initialised, FB.ActivateApp runs in the
    /// FB.Init callback instead.
    /// </summary>
    void Awake() {
        Application.targetFrameRate = 60;
        
        Singleton<GameController>.instance.StartGame += OnStartGame;
        Singleton<GameController>.instance.StopGame += OnStopGame;
        
        if (FB.IsInitialized) {
          FB.ActivateApp();
        } else {
          //Handle FB.Init
          FB.Init( () => {
            FB.ActivateApp();
          });
        }
    }

    void OnDestroy() {
        Singleton<GameController>.instance.StartGame -= OnStartGame;
        Singleton<GameController>.instance.StopGame -= OnStopGame;
    }

    /// <summary>
    /// The width read here is the slide distance used by every screen transition; the difficulty
    /// and level screens are parked one width to the right, off screen.
    /// </summary>
    public void OnCanvasEnable(string name) {
        if (name == "MenuCanvas") {
            panelWidth = difficultScreen.GetComponent<RectTransform>().rect.width;
            startScreen.GetComponent<RectTransform>().localPosition = Vector3.zero;
            difficultScreen.GetComponent<RectTransform>().localPosition = new Vector3(panelWidth, 0, 0);
            levelsScreen.GetComponent<RectTransform>().localPosition = new Vector3(panelWidth, 0, 0);
        }
    }

    void Start() {
        Debug.Log("Launch game");
        
        gameCanvas.SetActive(false);
        menuCanvas.SetActive(true);
        
        // scale effect
        LeanTween.scale(logo.GetComponent<RectTransform>(), Vector3.one, 1.5f).setEase(LeanTweenType.easeOutBounce).setLoopPingPong();

        OnCanvasEnable("MenuCanvas");
        FillDifficultList();
    }

    /// <summary>
    /// Replaces any existing buttons with one per Difficult value, each showing that difficulty's
    /// progress. Each lambda captures its own loop variable diff, so each button opens its own
    /// difficulty.
    /// </summary>
    void FillDifficultList() {
        var diffList = difficultList.GetComponentsInChildren<DifficultButton>();
        foreach(var diff in diffList) {
           Destroy(diff.gameObject);
        }

        foreach(Difficult diff in Enum.GetValues(typeof(Difficult))) {
            DifficultButton diffButton = Instantiate(difficultButton, difficultList.transform).GetComponent<DifficultButton>();
            diffButton.Initialize(diff.ToString(), Singleton<GameController>.instance.GetProgress(diff), diff);
            diffButton.gameObject.GetComponent<Button>().onClick.AddListener(() => {
                Singleton<MusicController>.instance.ClickPlay();
                ChooseDifficult(diff);
            });
        }
    }

    /// <summary>
    /// Creates 100 buttons, levels startLevel to startLevel + 99, after destroying those from a
    /// previous call. With startLevel 1 and unlockLevels 5, the second flag passed to Initialize is
    /// true for levels 1 to 6 and the third for levels 1 to 5.
    /// </summary>
    void FillLevelsList(int startLevel, int unlockLevels, Color color, Difficult diff) {
        if (levelButtonsList != null){
            levelButtonsList.ForEach((levelButton) => {
                Destroy(levelButton);
            });
        }

        levelButtonsList = new List<GameObject>();
        // fill list
        for(int i = startLevel; i <= startLevel + 99; i++) {
            GameObject lb = Instantiate(levelButton, levelsList.transform);
            lb.GetComponent<LevelButtonScript>().Initialize(i, i <= unlockLevels + 1, i < unlockLevels + 1, color, diff);
            levelButtonsList.Add(lb);
        }
    }

    void OnStartGame(int level) {
        Debug.Log("OnStartGame");
        
        gameCanvas.SetActive(true);
        menuCanvas.SetActive(false);
        hintPanel.SetActive(false);

        // Zero-pads to three digits: 7 becomes "007", 42 becomes "042"; longer numbers are left
        // unchanged.
        string levelStr = level.ToString();
        switch (levelStr.Length) {
            case 2:
                levelStr = "0"+levelStr;
                break;
            case 1:
                levelStr = "00"+levelStr;
                break;
        }
        levelText.text = levelStr;

        FadeOut();
    }

    /// <summary>
    /// The canvas swap and the interstitial happen once the fade is fully dark; FadeOut is passed
    /// to AdController as the ad's callback, and the remove-ads panel appears only when removead is
    /// false.
    /// </summary>
    void OnStopGame() {
        FadeIn(()=>{
            gameCanvas.SetActive(false);
            hintPanel.SetActive(false);
            endGameCanvas.SetActive(true);

            AdController.show(Appodeal.INTERSTITIAL, FadeOut);            
            if (!AdController.removead) {
                removeAdPanel.SetActive(true);
            }
        });
    }

    /// <summary>
    /// Activates the fade image and raises its alpha to 1 over screenMoveTime, then runs action,
    /// which may be null.
    /// </summary>
    public void FadeIn(Action action) {
        fadeImage.gameObject.SetActive(true);
        LeanTween.alpha(fadeImage, 1, screenMoveTime).setEase(LeanTweenType.linear).setOnComplete(()=>{
            if (action != null)
                action();
        });
    }

    /// <summary>
    /// Lowers alpha to 0 over one second, then deactivates the image until the next FadeIn.
    /// </summary>
    public void FadeOut() {
        LeanTween.alpha(fadeImage, 0, 1).setEase(LeanTweenType.linear).setOnComplete(()=>{
            fadeImage.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// The start screen slides one panel width left while the difficulty screen slides in to the
    /// origin; the back buttons reverse this.
    /// </summary>
    public void StartButtonClick() {
        LeanTween.move(startScreen.GetComponent<RectTransform>(),  new Vector3(-panelWidth, 0, 0), screenMoveTime).setEase(LeanTweenType.linear);
        LeanTween.move(difficultScreen.GetComponent<RectTransform>(), Vector3.zero, screenMoveTime).setEase(LeanTweenType.linear);
    }

    public void DifficultBackButtonClick() {
        LeanTween.move(difficultScreen.GetComponent<RectTransform>(),  new Vector3(panelWidth, 0, 0), screenMoveTime).setEase(LeanTweenType.linear);
        LeanTween.move(startScreen.GetComponent<RectTransform>(), Vector3.zero, screenMoveTime).setEase(LeanTweenType.linear);
    }

    public void LevelBackButtonClick() {
        LeanTween.move(levelsScreen.GetComponent<RectTransform>(),  new Vector3(panelWidth, 0, 0), screenMoveTime).setEase(LeanTweenType.linear);
        LeanTween.move(difficultScreen.GetComponent<RectTransform>(), Vector3.zero, screenMoveTime).setEase(LeanTweenType.linear);
    }

    /// <summary>
    /// Each difficulty owns a block of 100 level numbers, so Hard lists 201 to 300; Easy, and any
    /// value not listed, keeps the defaults of level 1 and easyColor.
    /// </summary>
    public void ChooseDifficult(Difficult difficult) {
        int startLevel = 1;
        Color clr = easyColor;
        switch (difficult) {
            case Difficult.Normal:
                startLevel = 101;
                clr = normalColor;
                break;
            case Difficult.Hard:
                startLevel = 201;
                clr = hardColor;
                break;
            case Difficult.Super:
                startLevel = 301;
                clr = superColor;
                break;
            case Difficult.Special:
                startLevel = 401;
                clr = specialColor;
                break;
            case Difficult.God:
                startLevel = 501;
                clr = godColor;
                break;
        }

        FillLevelsList(startLevel, Singleton<GameController>.instance.GetProgress(difficult), clr, difficult);

        LeanTween.move(difficultScreen.GetComponent<RectTransform>(),  new Vector3(-panelWidth, 0, 0), screenMoveTime).setEase(LeanTweenType.linear);
        LeanTween.move(levelsScreen.GetComponent<RectTransform>(), Vector3.zero, screenMoveTime).setEase(LeanTweenType.linear);
    }


    /// <summary>
    /// The difficulty list is rebuilt before the fade so its progress figures are current when the
    /// menu returns; the board and canvases are swapped only once the screen is dark.
    /// </summary>
    public void BackHome() {
        Debug.Log("BackHome");
        FillDifficultList();
        
        FadeIn(()=>{
            Singleton<GameController>.instance.board.gameObject.SetActive(false);
            Singleton<MusicController>.instance.BackHome();
            
            gameCanvas.SetActive(false);
            endGameCanvas.SetActive(false);
            menuCanvas.SetActive(true);

            FadeOut();
        });
    }

    /// <summary>
    /// GameController.NextLevel runs while the screen is dark, then the end-game canvas gives way
    /// to the game canvas and the fade clears.
    /// </summary>
    public void NextLevel() {
        Debug.Log("NextLevel");
        FadeIn(()=>{
            Singleton<GameController>.instance.NextLevel();
            
            endGameCanvas.SetActive(false);
            gameCanvas.SetActive(true);

            FadeOut();
        }); 
    }
    
    public void HintButtonClick() {
        Debug.Log("HintButtonClick");
        FadeIn(()=>{ 
			// SolveBoard runs only from the rewarded video's callback, and only if one is loaded
			// when the fade completes; with none loaded the fade clears again.
			if (Appodeal.isLoaded (Appodeal.REWARDED_VIDEO)) {
				AdController.show(Appodeal.REWARDED_VIDEO, () => {
					Singleton<GameController>.instance.SolveBoard();
				});			
			} else {
				FadeOut();
			}
		});
    }
}
