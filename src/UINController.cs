/*
 * Runs the in-level HUD and its result panels. Update checks the static GamePlayValues flags in
 * the order paused, completed, failed (pause is raised by OnPauseClick). On the first raised flag
 * it freezes time, shows that panel with the stored "GameScore" and sets isMessageShown, so the
 * panel is set up once. Button handlers then clear the flags, restore the time scale and hide the
 * panels before resuming, reloading, loading the next level or returning to the menu. The flags
 * are static, so clearing them before a load keeps the new scene from opening on a result panel.
 * Other handlers switch control mode, cycle camera presets, and toggle sound, siren and water
 * spray.
 */
using UnityEngine;
using UnityEngine.UI;


public class UINController : MonoBehaviour {

    bool isSiren;
    public GameObject Siren;

    public ParticleSystem water;

    public GameObject Accel;
    public GameObject Brake;
    public GameObject Steering;
    public GameObject RightTurn, LeftTurn;

    public GameObject timeController;

    public GameObject soundImg;

    public VehicleCamera vc;

    public Sprite[] musicImages;


    public GameObject gamePaused;
    public GameObject levelCompleted;
    public GameObject levelFailed;
    public GameObject gamePlay;


    public Text scoreText;
    public Text pausedScoreText;
    public Text failedScoreText;
    public Text completedScoreText;

    int scoreValue;
    int unLockedLevels;
    int levelNo;

    /// <summary>
    /// Which of the four camera presets OnCameraClick applies next, cycling 1 to 4 and back to 1.
    /// </summary>
    int timesClick = 1;

    public GameObject StatementPanel;

    /// <summary>
    /// Latch that keeps Update from reapplying a panel every frame; each handler that leaves a
    /// panel clears it.
    /// </summary>
    bool isMessageShown;

    void Start()
    {
        // The object named "Siren1" is looked up here, replacing whatever was assigned to this
        // field in the Inspector.
        Siren = GameObject.Find("Siren1");

        Parking.isRotate = false;

        unLockedLevels = PlayerPrefs.GetInt("unlockedLevels");
        levelNo = PlayerPrefs.GetInt("levelNumber");

        scoreValue = PlayerPrefs.GetInt("GameScore");
        scoreText.text = scoreValue.ToString();

        Time.timeScale = 1;

        // One interstitial is loaded for the result panels, the one the level-selection screen
        // preloaded is shown, and that same kind is requested again for OnPauseClick.
        AdsManager.loadChartboostIntrestitial();

        AdsManager.showAdmobIntrestitial();

        AdsManager.loadAdmobIntrestitial();

    }

    void Update()
    {

        // Reapplied every frame so the icon follows the "MusicValue" setting however it changed; 1
        // hides the icon and 0 shows it.
        if (PlayerPrefs.GetInt("MusicValue") == 1)
        {
            soundImg.gameObject.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("MusicValue") == 0)
        {
            soundImg.gameObject.SetActive(true);
        }

        if (GamePlayValues.isGamePaused && !isMessageShown)
        {
            isMessageShown = true;
            Time.timeScale = 0;
            scoreValue = PlayerPrefs.GetInt("GameScore");
            pausedScoreText.text = scoreValue.ToString();
            gamePlay.SetActive(false);
            gamePaused.SetActive(true);

            GameObject.Find("Buttons").GetComponent<Button>().interactable = !GamePlayValues.isButtonsConrtol;
            GameObject.Find("Steering").GetComponent<Button>().interactable = !GamePlayValues.isSteeringConrtol;

        }
        else if (GamePlayValues.islevelCompleted && !isMessageShown)
        {
            AdsManager.showChartboostIntrestitial();
            isMessageShown = true;
            Time.timeScale = 0;
            scoreValue = PlayerPrefs.GetInt("GameScore");

            // Completion advances the stored level and only ever raises the unlock count:
            // finishing level 2 with 2 unlocked stores levelNumber 3 and unlockedLevels 3, while
            // with 5 unlocked the count stays 5.
            PlayerPrefs.SetInt("levelNumber", levelNo + 1);
            if ((levelNo + 1) > unLockedLevels)
            {
                PlayerPrefs.SetInt("unlockedLevels", (levelNo + 1));
            }
            completedScoreText.text = scoreValue.ToString();
		    levelCompleted.SetActive(true);
        }
        else if (GamePlayValues.isLevelFailed && !isMessageShown)
        {
            AdsManager.showChartboostIntrestitial();
            isMessageShown = true;
            Time.timeScale = 0;

            scoreValue = PlayerPrefs.GetInt("GameScore");
            failedScoreText.text = scoreValue.ToString();
            levelFailed.SetActive(true);
        }
    }

    public void OnMenuClick()
    {
        AdsManager.loadHeyzapIntrestitial();
        // The menu scene's Start resets the time scale, so it is not reset here.
        isMessageShown = false;
        GamePlayValues.isGamePaused = false;
        GamePlayValues.islevelCompleted = false;
        GamePlayValues.isLevelFailed = false;
        
        gamePaused.SetActive(false);
        levelFailed.SetActive(false);
        levelCompleted.SetActive(false);

        Application.LoadLevel("UIMainMenu");
    }

    public void OnRestartClick()
    {
        isMessageShown = false;
        Time.timeScale = 1;
        gamePaused.SetActive(false);
        levelFailed.SetActive(false);
        levelCompleted.SetActive(false);
        gamePlay.SetActive(true);

        GamePlayValues.isLevelFailed = false;
        GamePlayValues.islevelCompleted = false;
        GamePlayValues.isGamePaused = false;

        // Reloading the current scene restarts the level; the panels and flags are reset first
        // because static flags and the time scale survive the load.
        Application.LoadLevel(Application.loadedLevel);
    }

    public void OnResumeClick()
    {
        isMessageShown = false;
        Time.timeScale = 1;
        GamePlayValues.isGamePaused = false;
        gamePaused.SetActive(false);
        gamePlay.SetActive(true);

    }

    public void OnButtonControlClick()
    {
        // Exactly one of the three control flags is set, and the button for the chosen mode is
        // made non-interactable so it reads as selected, the same state Update restores when the
        // pause panel opens.
        GamePlayValues.isButtonsConrtol = true;
        GamePlayValues.isSteeringConrtol = false;
        GamePlayValues.isAccelerometerConrtol = false;

        RightTurn.gameObject.SetActive(true);
        LeftTurn.gameObject.SetActive(true);
        Steering.gameObject.SetActive(false);
        GameObject.Find("Buttons").GetComponent<Button>().interactable = false;
        GameObject.Find("Steering").GetComponent<Button>().interactable = true;

    }

    public void OnSteeringControlClick()
    {
        GamePlayValues.isButtonsConrtol = false;
        GamePlayValues.isSteeringConrtol = true;
        GamePlayValues.isAccelerometerConrtol = false;

        RightTurn.gameObject.SetActive(false);
        LeftTurn.gameObject.SetActive(false);
        Steering.gameObject.SetActive(true);
        GameObject.Find("Buttons").GetComponent<Button>().interactable = true;
        GameObject.Find("Steering").GetComponent<Button>().interactable = false;
    }

    public void OnAccelerometerControlClick()
    {
        GamePlayValues.isButtonsConrtol = false;
        GamePlayValues.isSteeringConrtol = false;
        GamePlayValues.isAccelerometerConrtol = true;

        RightTurn.gameObject.SetActive(false);
        LeftTurn.gameObject.SetActive(false);
        Steering.gameObject.SetActive(false);
        GameObject.Find("Buttons").GetComponent<Button>().interactable = true;
        GameObject.Find("Steering").GetComponent<Button>().interactable = true;
    }

    public void OnMusicOnClick()
    {

    }

    public void OnMoreGamesClick()
    {
        Application.OpenURL("market://search?q=pub:Example Studio");
    }

    public void OnNextClick()
    {
        isMessageShown = false;
        GamePlayValues.isGamePaused = false;
        GamePlayValues.islevelCompleted = false;
        GamePlayValues.isLevelFailed = false;
        Time.timeScale = 1;

        Debug.Log("next = timescale 1");

        gamePaused.SetActive(false);
        levelFailed.SetActive(false);
        levelCompleted.SetActive(false);
        gamePlay.SetActive(true);
        // levelNumber was already advanced when the level completed, so this loads the following
        // level; a stored 6, reached by finishing level 5, is rewritten to 3 and Level3 loads.
        levelNo = PlayerPrefs.GetInt("levelNumber");
        Debug.Log(levelNo + " ===== ");
        if (levelNo == 6)
        {
            PlayerPrefs.SetInt("levelNumber", 3);
            levelNo = PlayerPrefs.GetInt("levelNumber");
        }
        Application.LoadLevel("Level" + levelNo);
    }

    public void OnPauseClick()
    {
        AdsManager.showAdmobIntrestitial();
        GamePlayValues.isGamePaused = true;
    }

    public void OnCameraClick()
    {
        // Presets 1 and 2 share distance, height and angle and differ only in yRotation (90 and
        // -90); preset 3 is set farther and higher at 180, and preset 4 uses 0 before the counter
        // wraps back to 1.
        if (timesClick == 1)
        {
            vc.distance = 7.73f;
            vc.height = 0.5f;
            vc.Angle = 22.9f;
            vc.yRotation = 90;
            timesClick++;
        }
            
        else if (timesClick == 2)
        {
            vc.distance = 7.73f;
            vc.height = 0.5f;
            vc.Angle = 22.9f;
            vc.yRotation = -90;
            timesClick++;
        }
            
        else if (timesClick == 3)
        {
            vc.distance = 11.19f;
            vc.height = 2.3f;
            vc.Angle = 10.3f;
            vc.yRotation = 180;
            timesClick++;
        }
        else if (timesClick == 4)
        {
            vc.distance = 9.4f;
            vc.height = 0.5f;
            vc.Angle = 22.9f;
            vc.yRotation = 0;
            timesClick = 1;
        }
            
    }

    /// <summary>
    /// Same reset and scene reload as OnRestartClick.
    /// </summary>
    public void OnRespawnClick()
    {
        isMessageShown = false;
        Time.timeScale = 1;
        gamePaused.SetActive(false);
        levelFailed.SetActive(false);
        levelCompleted.SetActive(false);
        gamePlay.SetActive(true);
        GamePlayValues.isLevelFailed = false;
        GamePlayValues.islevelCompleted = false;
        GamePlayValues.isGamePaused = false;
        Application.LoadLevel(Application.loadedLevel);

    }

    public void OnPanelCrossDown()
    {
        // Closing the statement panel reveals the timer and the driving controls.
        StatementPanel.gameObject.SetActive(false);
        timeController.gameObject.SetActive(true);

        Accel.gameObject.SetActive(true);
        LeftTurn.gameObject.SetActive(true);
        RightTurn.gameObject.SetActive(true);
        Brake.gameObject.SetActive(true);


    }

    public void OnSoundClick()
    {
        Debug.Log("Sound btn dwn");
        // Values other than 0 or 1 match neither branch, so nothing changes.
        if (PlayerPrefs.GetInt("MusicValue") == 1)
        {

            Debug.Log("ON");

			soundImg.gameObject.SetActive(false);
            PlayerPrefs.SetInt("MusicValue", 0);

        }
        else if (PlayerPrefs.GetInt("MusicValue") == 0)
        {
            Debug.Log("OFF");

			soundImg.gameObject.SetActive(true);
            Debug.Log("Music value == 0, then 1");
            PlayerPrefs.SetInt("MusicValue", 1);
        }
    }

    /// <summary>
    /// Static so other code can read whether the spray button is held; it is true from press to
    /// release, while water emission is on.
    /// </summary>
    public static bool pressed = false;
    public void OnFireClickDown()
    {
        pressed = true;
        water.enableEmission = true;
    }

    public void OnFireClickUp()
    {
        pressed = false;
        water.enableEmission = false;
    }

    public void OnSirenClick()
    {
        // Toggles by enabling or disabling the siren's AudioSource component rather than starting
        // or stopping the clip.
        if (isSiren)
        {
            Debug.Log("OFF");
            Siren.GetComponent<AudioSource>().enabled = false;
            isSiren = false;
        }
            
        else if (!isSiren)
        {
            isSiren = true;
            Debug.Log("ON");
            Siren.GetComponent<AudioSource>().enabled = true;
        }
            
    }

   

}
