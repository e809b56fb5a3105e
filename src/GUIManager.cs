/*
 * Drives the game's menus as a state machine. Button handlers mostly set currentState, and some
 * also change Time.timeScale or the player's movement controller. Each frame, Update reads
 * currentState and, on the first frame after a change, shows that state's panel, hides the others
 * and triggers an ad. Update also refreshes the score text from ScoreManager.Instance and fires
 * the gun once for each shoot flag raised by OnShoot. Other scripts reach this object through the
 * static Instance, which Awake fills.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is null before then, and the most recent Awake to run wins.
    /// </summary>
    private static GUIManager instance;
    public enum MainStates
    {
        Main, Settings, Instructions, HighScores, Game, Level, Pause, Sounds, Quit, Restart, GameOver, LevelSelection
    }

    public static GUIManager Instance
    {
        get
        {
            return instance;
        }
    }

    public AdMobBanner banner;
    public Gun Gunzooming;
    public CountDownTiimer timer;
    public GunHanddle gunhandle;
    public GameObject Player;
    public Text GameOverScore;

    /// <summary>
    /// Raised by OnShoot and cleared in Update right after firing, so several taps in one frame
    /// give one shot.
    /// </summary>
    private bool shoot;
    public GameObject buttonSpeed;
    public GameObject SpeedUp;
    public int click;

    /// <summary>
    /// Only Update acts on this value; handlers change it and the panels follow on the next frame.
    /// </summary>
    public MainStates currentState;
    public GameObject MainScreen;
    public GameObject SettingsScreen;
    public GameObject LevelSelection;


    public GameObject InstructionsScreen;

    public GameObject ModelSelectionScreen;


    public GameObject GameScreen;
    public GameObject PauseScreen;
    public GameObject QuitScreen;
    public GameObject GameOverScreen;


    //Score
    public Text Score;
    // Desert
    public GameObject DesertLvl;
    // Village
    public GameObject VillageLvl;
    // NatureLevel
    public GameObject NatureLvl;


    public Text HighScore;


    public GameObject FirstPageOfInstructions;
    public GameObject SecondPageOfInstructions;

    public GameObject soundOnButton;
    public GameObject soundOffButton;

    public string moreAppURL;
    public string shareURL;

    void Awake()
    {
        instance = this;

        // A nonzero "restart" pref makes the scene open straight into Game. It is reset to 0 here
        // so the next load returns to Main.
        if (PlayerPrefs.GetInt("restart", 0) == 0)
            currentState = MainStates.Main;
        else
        {
            currentState = MainStates.Game;
            PlayerPrefs.SetInt("restart", 0);
            Time.timeScale = 1f;
        }
        // Frame rate is capped at 60, and the screen is kept from dimming during play.
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void Start()
    {
        // OnApplicationQuit writes 0 back to this key, so after a normal quit this branch runs
        // again on the next launch.
        if (PlayerPrefs.GetInt("FirstTime", 0) == 0)
        {
            PlayerPrefs.SetInt("FirstTime", 1);
            PlayerPrefs.Save();
        }
        // Called on every Start, so each session begins with music on and the on-button shown,
        // whatever was chosen before.
        OnSoundsOn();

        
        // Found by tag here, while the level and pause handlers look the player up by the object
        // name "Player".
        Player = GameObject.FindGameObjectWithTag("Player");

    }

    void Update()
    {

        // GetKey is true on every frame the key is held, so the state is set to Quit again each of
        // those frames.
        if (Input.GetKey(KeyCode.Escape))
            OnQuitClicked();
    

        // A tap sets the flag, and the gun fires here once for it.
        if (shoot)
        {
            gunhandle.Shoot();
            shoot = false;
        }
        // Needs ScoreManager.Instance, which ScoreManager sets in its own Awake.
        Score.text = "Score " + ScoreManager.Instance.score.ToString();
        // The activeSelf check makes each case's setup run once per entry. For example,
        // OnPauseClick sets Pause; on the next frame PauseScreen is inactive, so it is shown, the
        // other panels are hidden and an ad is shown. On later frames the check fails and nothing
        // is redone.
        switch (currentState)
        {
            case (MainStates.Main):
                if (!MainScreen.activeSelf)
                {
                    // Main, GameOver and LevelSelection call StartInterstitialAd, while Quit and
                    // Pause call ShowInterstitialAd.
                    GoogleMobileAd.StartInterstitialAd();
                    MainScreen.SetActive(true);
                    LevelSelection.SetActive(false);
                    SettingsScreen.SetActive(false);
                    GameScreen.SetActive(false);
                    PauseScreen.SetActive(false);
                    QuitScreen.SetActive(false);
                    GameOverScreen.SetActive(false); 
                }
                break;
            case (MainStates.GameOver):
                if (!GameOverScreen.activeSelf)
                {
                    GoogleMobileAd.StartInterstitialAd();
                    MainScreen.SetActive(false);
                    LevelSelection.SetActive(false);
                    SettingsScreen.SetActive(false);
                    GameScreen.SetActive(false);
                    PauseScreen.SetActive(false);
                    QuitScreen.SetActive(false);
                    GameOverScreen.SetActive(true); 
                }
                break;
            case (MainStates.LevelSelection):
                if (!LevelSelection.activeSelf)
                {
                    GoogleMobileAd.StartInterstitialAd();
                    MainScreen.SetActive(false);
                    LevelSelection.SetActive(true);
                    SettingsScreen.SetActive(false);
                    GameScreen.SetActive(false);
                    PauseScreen.SetActive(false);
                    QuitScreen.SetActive(false);
                    GameOverScreen.SetActive(false); 
                }
                break;
            #region QUIT
            case (MainStates.Quit):
                if (!QuitScreen.activeSelf)
                {
                    GoogleMobileAd.ShowInterstitialAd();
                    MainScreen.SetActive(false);
                    LevelSelection.SetActive(false);
                    SettingsScreen.SetActive(false);
                    GameScreen.SetActive(false);
                    PauseScreen.SetActive(false);
                    QuitScreen.SetActive(true);
                    GameOverScreen.SetActive(false); 
                }
                break;
            #endregion

            #region SETTINGS
            case (MainStates.Settings):
                if (!SettingsScreen.activeSelf)
                {
                    MainScreen.SetActive(false);
                    LevelSelection.SetActive(false);
                    SettingsScreen.SetActive(true);
                    GameScreen.SetActive(false);
                    PauseScreen.SetActive(false);
                    QuitScreen.SetActive(false);
                    GameOverScreen.SetActive(false);
                    if (Input.GetKeyUp(KeyCode.Escape))
                    {
                    }
                }
                break;
            #endregion

            #region GAME
            case (MainStates.Game):
                if (!GameScreen.activeSelf)
                {
                    // Entering Game restores normal time. This matters when coming from Pause,
                    // which sets the time scale to 0, and the banner is shown again on each entry.
                    banner.ShowBanner();
                    Time.timeScale = 1f;
                    MainScreen.SetActive(false);
                    SettingsScreen.SetActive(false);
                    LevelSelection.SetActive(false);
                    GameScreen.SetActive(true);
                    PauseScreen.SetActive(false);
                    QuitScreen.SetActive(false);
                    GameOverScreen.SetActive(false); 
                }

                if (Input.GetKeyUp(KeyCode.Escape))
                {
                }

                break;
            #endregion

            #region PAUSE
            case (MainStates.Pause):

                // Update keeps running while Time.timeScale is 0, so this panel still appears
                // after a pause.
                if (!PauseScreen.activeSelf)
                {
                    GoogleMobileAd.ShowInterstitialAd();
                    MainScreen.SetActive(false);
                    LevelSelection.SetActive(false);
                    SettingsScreen.SetActive(false);
                    GameScreen.SetActive(false);
                    PauseScreen.SetActive(true);
                    QuitScreen.SetActive(false);
                    GameOverScreen.SetActive(false); 
                }

                if (Input.GetKeyUp(KeyCode.Escape))
                {

                }
                   
                break;
            #endregion
        };
    }

    #region GameState
    public void GameStart()
    {
    }

    /// <summary>
    /// Each of the three level handlers activates only its own level root, re-enables the player's
    /// movement controller and switches to Game, which shows the game panel on the next frame.
    /// </summary>
    public void OnDesertlvl()
    {
        DesertLvl.SetActive(true);
        VillageLvl.SetActive(false);
        NatureLvl.SetActive(false);

        GameObject.Find("Player").GetComponent<FPSInputControllerMobile>().enabled = true;
        
        currentState = MainStates.Game;

    }

    //Village Selection
    public void OnVillagelvel()
    {
        DesertLvl.SetActive(false);
        VillageLvl.SetActive(true);
        NatureLvl.SetActive(false);

        GameObject.Find("Player").GetComponent<FPSInputControllerMobile>().enabled = true;
        
        currentState = MainStates.Game;

    }

    public void OnNaturelvl()
    {
        DesertLvl.SetActive(false);
        VillageLvl.SetActive(false);
        NatureLvl.SetActive(true);       
        GameObject.Find("Player").GetComponent<FPSInputControllerMobile>().enabled = true;

        currentState = MainStates.Game;
    }

    public void OnGameClicked()
    {
        currentState = MainStates.LevelSelection;
    }

    public void OnSettingsClicked()
    {
        currentState = MainStates.Settings;
        Time.timeScale = 1f;
        
    }

    public void OnHighScoresClicked()
    {
        currentState = MainStates.HighScores;
    }

    public void OnMainClicked()
    {
        currentState = MainStates.Main;
    }

    public void OnInstructionsClicked()
    {
        currentState = MainStates.Instructions;
    }

    public void OnCameraClicked()
    {
        gunhandle.Zoom();
    }

    /// <summary>
    /// Only raises the flag; Update calls gunhandle.Shoot on the next frame.
    /// </summary>
    public void OnShoot()
    {
        shoot = true;
    }

    /// <summary>
    /// Zoom is turned off and player movement disabled before time is frozen. OnResume undoes these
    /// steps.
    /// </summary>
    public void OnPauseClick()
    {
        #region PauseSettings

        Gunzooming.Zooming = false;
        GameObject.Find("Player").GetComponent<FPSInputControllerMobile>().enabled = false;
        currentState = MainStates.Pause;
        Time.timeScale = 0;
        #endregion

    }

    /// <summary>
    /// Keeps the larger of the current score and the stored "HighScore". Example: score 120 with
    /// 100 stored saves 120, and both texts show 120. Score 80 leaves 100, so HighScore shows 100
    /// and GameOverScore shows 80.
    /// </summary>
    public void OnGameOver()
    {
        Gunzooming.Zooming = false;
        currentState = MainStates.GameOver;
        if (ScoreManager.Instance.score > PlayerPrefs.GetInt("HighScore",0))
        {
            PlayerPrefs.SetInt("HighScore", ScoreManager.Instance.score);
            PlayerPrefs.Save();
        }
        HighScore.text = "" + PlayerPrefs.GetInt("HighScore", 0);
        GameOverScore.text = ScoreManager.Instance.score.ToString();

    }

    #endregion

    #region AUDIO
    public void AudioController()
    {
        // Always writes 0 to "AudioSlider", whatever the current audio setting.
        PlayerPrefs.SetInt("AudioSlider", 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The two sound handlers swap which toggle button is visible and forward the choice to
    /// SoundManager.Instance.
    /// </summary>
    public void OnSoundsOn()
    {
        soundOnButton.SetActive(true);
        soundOffButton.SetActive(false);
        SoundManager.Instance.OnMusic();
    }
    public void OnSoundsOff()
    {
        soundOnButton.SetActive(false);
        soundOffButton.SetActive(true);
        SoundManager.Instance.Offmusic();
    }
    #endregion

    public void OnSpeedUp()
    {

    }

    public void OnsSound()
    {
        // Switches to Instructions, the same state OnInstructionsClicked sets.
        currentState = MainStates.Instructions;
    }

    //OnApplicationQuit
    void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("FirstTime", 0);
        PlayerPrefs.Save();
    }

    //OnQuit created new.(Application.Quit)
    public void OnQuit()
    {
        Application.Quit();
    }
    public void OnMoreApps() // Developer Button uses!!
    {
        Application.OpenURL(moreAppURL);
    }

    public void OnShare() //Share Button uses...
    {
        Application.OpenURL(shareURL);
    }

    /// <summary>
    /// Reverses OnPauseClick: time runs again, the state returns to Game and movement is
    /// re-enabled.
    /// </summary>
    public void OnResume()
    {
        Time.timeScale = 1;
        currentState = MainStates.Game;

        GameObject.Find("Player").GetComponent<FPSInputControllerMobile>().enabled = true;
    }
    public void OnQuitClicked()
    {
        currentState = MainStates.Quit;
    }
    /// <summary>
    /// Leaves the quit dialog for the main menu.
    /// </summary>
    public void OnNoClicked()
    {
        currentState = MainStates.Main;
    }

    /// <summary>
    /// Resets the timer to 1 minute 30 seconds and the score to 0, then reloads the "Sample" scene.
    /// The lines after LoadLevel still run on this instance, and the reloaded scene's Awake chooses
    /// its own starting state from the "restart" pref.
    /// </summary>
    public void OnRestartClicked()
    {
        timer.Minutes = 1;
        timer.Seconds = 30;
        ScoreManager.Instance.score = 0;
        Application.LoadLevel("Sample");
        currentState = MainStates.Main;
        Time.timeScale = 1;
    }
}
