/*
 * Runs the main menu: it restores the time scale, applies the stored sound setting, and swaps
 * between the game panel and an exit-confirmation panel, where Yes quits the app and No returns.
 * The "MusicValue" preference holds 1 for sound off and 0 for sound on, and Update keeps the sound
 * icon in step with it every frame.
 */
using UnityEngine;

public class UIMainMenu : MonoBehaviour {

    public GameObject exitPanel;
    public GameObject gamePanel;

    public GameObject soundImg;

    // Use this for initialization
    void Start()
    {

        Time.timeScale = 1;

        AdsManager.showHeyzapIntrestitial();


        // With sound off, the global listener is paused unless this object's own AudioSource is
        // already playing; an absent key reads as 0, so sound starts on.
        if (PlayerPrefs.GetInt("MusicValue") == 1)
        {
            if (!audio.isPlaying)
            {
                AudioListener.pause = true;
            }
        }
        else
        {
            AudioListener.pause = false;
        }
    }

    void Update()
    {
        // GetKey is true on every frame the key is held, so the ad call and panel swap repeat
        // until release.
        if (Input.GetKey(KeyCode.Escape))
        {
            AdsManager.showHeyzapIntrestitial();

            gamePanel.SetActive(false);
            exitPanel.SetActive(true);
        }

        if (PlayerPrefs.GetInt("MusicValue") == 1)
        {
            soundImg.gameObject.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("MusicValue") == 0)
        {
            soundImg.gameObject.SetActive(true);
        }
    }

    public void OnPlayClick()
    {
        Application.LoadLevel("UILevelSelection");
    }

    public void OnMoreGamesClick()
    {
        Application.OpenURL("market://search?q=pub:Example Studio");
    }

    public void OnRemoveAdsClick()
    {
        Application.LoadLevel("UIMainMenu");
    }

    public void OnSoundClick()
    {
        if (PlayerPrefs.GetInt("MusicValue") == 1)
        {
            PlayerPrefs.SetInt("MusicValue", 0);
            soundImg.gameObject.SetActive(true);

        }
        else if (PlayerPrefs.GetInt("MusicValue") == 0)
        {
            PlayerPrefs.SetInt("MusicValue", 1);
            soundImg.gameObject.SetActive(false);

        }
    }

    public void OnExitClick()
    {
        AdsManager.showHeyzapIntrestitial();
        gamePanel.SetActive(false);
        exitPanel.SetActive(true);
    }

    public void OnNoClick()
    {
        exitPanel.SetActive(false);
        gamePanel.SetActive(true);
    }

    public void OnYesClick()
    {
        Application.Quit();
    }
}
