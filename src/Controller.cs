/*
 * Drives the main menu screen: it keeps the sound and music toggles and their button sprites in
 * step with values stored in PlayerPrefs, opens and closes popup panels, and starts the local or
 * online game scenes. Start runs once per menu load: it drops any leftover Photon connection and
 * shows the host-left notice when a game scene has set its flag. Each close method runs a
 * coroutine that plays the panel's "close" animation for one second before hiding the panel. It
 * also shows the Play Games leaderboard and opens an Android share sheet.
 */
using System.Collections;
using System.Collections.Generic;

using GooglePlayGames;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Controller : MonoBehaviour
{
    public GameObject settingPanel;
    public GameObject howToPlayPanel;
    public GameObject aboutPanel;
    public GameObject hostLeftPanel;
    public Sprite disabledMusicSprite;
    public Sprite enabledMusicSprite;
    public Sprite disabledSoundSprite;
    public Sprite enabledSoundSprite;
    public static string HOSTLEFT_KEY = "masterleft";
    public Button soundButton;
    public Button musicButton;
    int isSoundEnabled;
    int isMusicEnabled;
    public static string SOUND_ENABLED = "soundenabled";
    public static string MUSIC_ENABLED = "musicenabled";

    private MusicController musicController;

    public GameObject quitGameConfirmPanel;
    private void Awake()
    {
        // Keeps the screen from dimming or locking while the menu is open.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Input.multiTouchEnabled = false;
    }
    // Use this for initialization
    void Start()
    {
        musicController = FindObjectOfType<MusicController>();

        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }
        // The flag is cleared and saved right away, so the host-left notice appears once for each
        // time the flag was set, not on every later visit to the menu.
        if(PlayerPrefs.GetInt(HOSTLEFT_KEY,0) == 1)
        {
            PlayerPrefs.SetInt(HOSTLEFT_KEY, 0);
            PlayerPrefs.Save();
            hostLeftPanel.SetActive(true);
        }
        // A missing key defaults to 1, so a first launch starts with sound and music enabled.
        isSoundEnabled = PlayerPrefs.GetInt(SOUND_ENABLED,1);
        isMusicEnabled = PlayerPrefs.GetInt(MUSIC_ENABLED,1);
        changeSprite();
    }
    void changeSprite()
    {
        // Raises checkSound on the MusicController each time the toggles are redrawn, which
        // includes the first call from Start.
        musicController.checkSound = true;

        // Only 1 counts as enabled; any other stored value shows the disabled sprite.
        if(isSoundEnabled == 1)
        {
            soundButton.image.overrideSprite = enabledSoundSprite;
        }
        else
        {
            soundButton.image.overrideSprite = disabledSoundSprite;
        }
        if(isMusicEnabled == 1)
        {
            musicButton.image.overrideSprite = enabledMusicSprite;
        }
        else
        {
            musicButton.image.overrideSprite = disabledMusicSprite;
        }
    }

    public void toogleSound()
    {
        // Any value other than 0 flips to 0, so even an unexpected stored value such as 2 becomes
        // disabled after one tap.
        isSoundEnabled = (isSoundEnabled == 0) ? 1 : 0;
        changeSprite();
        // The new value is written and saved at once, so the choice survives a restart.
        PlayerPrefs.SetInt(SOUND_ENABLED, isSoundEnabled);
        PlayerPrefs.Save();
    }
    public void toogleMusic()
    {
        isMusicEnabled = (isMusicEnabled == 0) ? 1 : 0;
        changeSprite();
        PlayerPrefs.SetInt(MUSIC_ENABLED, isMusicEnabled);
        PlayerPrefs.Save();
    }
    public void closeHostLeftPopup()
    {
        StartCoroutine(closeHostLeftPanel());
    }
    IEnumerator closeHostLeftPanel()
    {
        // All the close coroutines follow the same order: start the close animation, wait one
        // second for it to play, hide the panel, then reset the "close" bool. The reset stops the
        // panel from playing its close animation straight away the next time it is shown.
        hostLeftPanel.GetComponent<Animator>().SetBool("close", true);
        yield return new WaitForSeconds(1f);
        hostLeftPanel.SetActive(false);
        hostLeftPanel.GetComponent<Animator>().SetBool("close", false);
    }
    public void rateus()
    {
        Application.OpenURL("market://details?id=com.caldero.ludolite");
    }
    public void moreFromUs()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example%20Studio");
    }

    public void openSettingPopUp()
    {
        settingPanel.SetActive(true);
    }

    public void closeSettingPopup()
    {
        StartCoroutine(closePanel());
    }

    public void closeHowToPlayPanel()
    {
        StartCoroutine(closeHowToPlay());
    }
    IEnumerator closeHowToPlay()
    {
        howToPlayPanel.GetComponent<Animator>().SetBool("close", true);
        yield return new WaitForSeconds(1f);
        howToPlayPanel.SetActive(false);
        howToPlayPanel.GetComponent<Animator>().SetBool("close", false);

    }

    public void closeAboutPanel()
    {
        StartCoroutine(closeAbout());
    }
    IEnumerator closeAbout()
    {
        aboutPanel.GetComponent<Animator>().SetBool("close", true);
        yield return new WaitForSeconds(1f);
        aboutPanel.SetActive(false);
        aboutPanel.GetComponent<Animator>().SetBool("close", false);
    }

    IEnumerator closePanel()
    {
        settingPanel.GetComponent<Animator>().SetBool("close", true);
        yield return new WaitForSeconds(1f);
        settingPanel.SetActive(false);
        settingPanel.GetComponent<Animator>().SetBool("close", false);
    }
    // Update is called once per frame
    void Update()
    {
        // On Android the back button arrives as Escape, so pressing back asks for confirmation
        // instead of leaving the app.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            openExitGamePanel();
        }
    }

    public void openExitGamePanel()
    {
        quitGameConfirmPanel.SetActive(true);
    }
    public void closeAndQuitExitGamePanel()
    {
        StartCoroutine(closeExitPopup(true));
    }
    public void closeAndDoNotQuitExitGamePanel()
    {
        StartCoroutine(closeExitPopup(false));
    }

    IEnumerator closeExitPopup(bool quit)
    {
        // The animator lives on the child named "Image", not on the panel itself.
        quitGameConfirmPanel.transform.FindChild("Image").GetComponent<Animator>().SetBool("close", true);
        yield return new WaitForSeconds(1f);
        quitGameConfirmPanel.SetActive(false);
        quitGameConfirmPanel.transform.FindChild("Image").GetComponent<Animator>().SetBool("close", false);

        // Quitting waits until the popup has finished closing, so the close animation plays before
        // the app exits.
        if (quit)
        {
            QuitApplication();

        }

    }
    public void QuitApplication()
    {
        Application.Quit();
    }
    void testCor()
    {
        print(Time.time);
    }

    public void openLocalMode()
    {
        SceneManager.LoadScene("selectplayer");
    }
    public void openOnlineMode()
    {
        SceneManager.LoadScene("game-online-new");
    }
    public void showLeaderBoard()
    {
        // Play Games is activated with debug logging on each time the leaderboard is requested.
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        GooglePlayGames.PlayGamesPlatform.Activate();
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(NetworkManager.LEADERBOARD_ID);
        }
        else
        {
            // Sign-in finishes later, so the leaderboard opens from the callback only if it
            // succeeds. A failed sign-in is only logged and the user sees nothing.
            Social.localUser.Authenticate((bool success) =>
            {

                if (success)
                {
                    PlayGamesPlatform.Instance.ShowLeaderboardUI(NetworkManager.LEADERBOARD_ID);
                }
                else
                {
                    Debug.Log("Login failed");
                }
            });

        }

    }
    public void shareImage()
    {
        StartCoroutine(shareImageRoutine("Let's Play. ", "LUDO LITE"));
    }
    public static IEnumerator shareImageRoutine(string subject,string title)
    {
        // Waits for the end of the current frame before building the share intent.
        yield return new WaitForEndOfFrame();

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        // The intent's type is text/plain, so only the subject, title and text extras are shared.
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), title);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), subject + "\n" + "   Download Ludo Lite now, " + "https://play.google.com/store/apps/details?id=com.caldero.ludolite&hl=en");
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        // Wrapping the intent in a chooser makes Android list every app that can handle it, and
        // the chooser is started from Unity's current activity.
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
        currentActivity.Call("startActivity", jChooser);
    }
}
