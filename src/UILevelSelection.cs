/*
 * Drives the level-selection screen. On start it makes sure at least one level is unlocked, hides
 * the lock icon on each unlocked level button, and preloads the interstitial that
 * UINController.Start later shows. OnLevelClick moves a single highlight between level buttons
 * and, for an unlocked level only, stores its number under "levelNumber" and sets isLevelClicked.
 * OnNextClick needs that flag; it clears the shared GamePlayValues flags and loads the stored
 * level's scene, while other handlers load other scenes or open store pages.
 */
using UnityEngine;

public class UILevelSelection : MonoBehaviour {

    public GameObject levelsSelection;
    public int totalLevels;
    public bool isLevelClicked;

    public GameObject loadingScreen;

    int unLockedLevels;
    /// <summary>
    /// Number of the highlighted level, or -1 before any click; levels count from 1 while child
    /// indexes count from 0.
    /// </summary>
    int oldLevel = -1;
    int levelNo;
    int i;

    // Use this for initialization
    void Start()
    {

        // The time scale persists across scene loads, and the HUD sets it to 0 when a level pauses
        // or ends, so it is restored here.
        Time.timeScale = 1;

        StartCoroutine(AdNetwork_Unity.ShowUnityVideo());

        unLockedLevels = PlayerPrefs.GetInt("unlockedLevels");

        // A missing key reads as 0, so a first run starts with level 1 unlocked.
        if (unLockedLevels == 0)
        {
            PlayerPrefs.SetInt("unlockedLevels", 1);
        }

        unLockedLevels = PlayerPrefs.GetInt("unlockedLevels");

        // Child i is level i+1 and child 0 is never touched, so with 3 unlocked levels, children 1
        // and 2 (levels 2 and 3) lose their lock.
        for (int i = 1; i < unLockedLevels; i++)
        {
            levelsSelection.transform.GetChild(i).FindChild("Lock").gameObject.SetActive(false);
        }

        if (!AdsManager.isAdmobInterstitialLoaded())
        {
            AdsManager.loadAdmobIntrestitial();
        }
        
    }	

    void Update ()
    {
    }

    public void OnLevelClick(int levelNo)
    {
        levelsSelection.transform.GetChild(levelNo - 1).FindChild("Selected").gameObject.SetActive(true);
        if (oldLevel == -1 || oldLevel != levelNo)
        {
            if (oldLevel > -1)
            {
                levelsSelection.transform.GetChild(oldLevel - 1).FindChild("Selected").gameObject.SetActive(false);
            }
            oldLevel = levelNo;
        }

        // A locked level still gets the highlight but leaves the stored level and isLevelClicked
        // unchanged.
        if (levelNo <= unLockedLevels)
        {
            isLevelClicked = true;
            PlayerPrefs.SetInt("levelNumber", levelNo);
        }
    }

    public void OnNextClick()
    {

        if (isLevelClicked)
        {
            GamePlayValues.isGamePaused = false;
            GamePlayValues.islevelCompleted = false;
            GamePlayValues.isLevelFailed = false;
            isLevelClicked = false;
            loadingScreen.SetActive(true);
            levelNo = PlayerPrefs.GetInt("levelNumber");
            if (levelNo >= 5)
            {
               Application.LoadLevel("Level3");
            }
            Application.LoadLevel("Level" + levelNo);
            Debug.Log("levelNo = "+levelNo);
        }
    }

    public void OnBackClick()
    {
        Application.LoadLevel("UIMainMenu");
    }

    public void OnCareerClick()
    {
        Application.LoadLevel("UILevelSelection");
    }

    public void OnFreeModeClick()
    {
        Application.LoadLevel("FreeMode");
    }

    public void OnImageClicked(int iconNo)
    {
        if (iconNo == 1)
        {
            Application.OpenURL("market://details?id=com.example.city.horse.carriage.transport.Driver.sim");
        }
        else if (iconNo == 2)
        {
            Application.OpenURL("market://details?id=com.example.city.police.horse.vs.bank.robbers");
        }
        else if (iconNo == 3)
        {
            Application.OpenURL("market://details?id=com.example.angry.bull.city.attack.simulator3d");
        }
        else if (iconNo == 4)
        {
            Application.OpenURL("market://details?id=com.example.city.helicopter.ambulance.sim3d");
        }
        else if (iconNo == 5)
        {
            Application.OpenURL("market://details?id=com.example.virtual.horse.racing.champion");
        }
    }
}
