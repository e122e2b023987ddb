/*
 * Drives the game's popup panels: profile editing, joining a game, exiting and the player-left
 * notice, plus an interstitial ad shown when leaving. Profile name and picture live in PlayerPrefs
 * under GooglePlayManager's keys; saving them sets that manager's resetPanelUI so its display
 * refreshes. Each close method runs a coroutine that sets the panel Animator's close flag, waits
 * for the animation, deactivates the panel and clears the flag so the next open starts fresh.
 * Quitting leaves the Photon room, disconnects and loads the selectmode scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;

public class PanelManager : MonoBehaviour {

    public GameObject editProfilePanel;
    public GameObject topProfilePanel;
    public GameObject joinGamePanel;

    public InputField joinGameInput;

    public Text erroJoinText;

    public GameObject exitGamePanel;

    /// <summary>
    /// Replaced in Start by the first NetworkManager found in the scene.
    /// </summary>
    public NetworkManager netowrkManager;

    public  GameObject joinGameLoading;

    public GameObject sendMessagePanel;

    public GameObject playerLeftPanel;

    public InterstitialAd interstitialAd;

    public InputField nameInputField;

    public RawImage profileImage;

    string INTERSTITIAL_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    /// <summary>
    /// Set by HandleOnLoaded; closeAndQuitGame shows the ad only once this is true.
    /// </summary>
    bool isInterstitialLoaded = false;

	// Use this for initialization
	void Start () {
        requestInterstitial();
        nameInputField.textComponent.text = PlayerPrefs.GetString(GooglePlayManager.PLAYER_NAME_KEY, string.Empty);
        setImage();
        netowrkManager= FindObjectOfType<NetworkManager>();
    }

    // Update is called once per frame
    void Update () {
        // Escape opens the exit prompt only while a game is running.
        if (Input.GetKeyDown(KeyCode.Escape) && netowrkManager.gameStarted)
        {
            openExitGamePanel();
        }

    }

    public void closeEditProfilePopup()
    {
        StartCoroutine(closeEditProfilePanel());
    }

    public void openEditProfilePanel()
    {
        string imageData = PlayerPrefs.GetString(GooglePlayManager.IMAGE_DATA, null);
        Texture2D newTexture = new Texture2D(1, 1);
        // Assumes a picture is stored; setImage in Start writes one when none exists.
        newTexture.LoadImage(System.Convert.FromBase64String(imageData));
        profileImage.texture = newTexture;
        nameInputField.text = PlayerPrefs.GetString(GooglePlayManager.PLAYER_NAME_KEY, string.Empty);
        editProfilePanel.SetActive(true);
    }

    IEnumerator closeEditProfilePanel()
    {
        editProfilePanel.GetComponent<Animator>().SetBool("close", true);
        yield return new WaitForSeconds(1f);
        editProfilePanel.SetActive(false);
        editProfilePanel.GetComponent<Animator>().SetBool("close", false);
    }

    private void setImage()
    {
        string imageData = PlayerPrefs.GetString(GooglePlayManager.IMAGE_DATA, null);
        if (string.IsNullOrEmpty(imageData))
        {
            // Picks randomprofile1 to randomprofile9, a wider range than GooglePlayManager's 1 to
            // 4.
            string randomProfile = "randomprofile" + UnityEngine.Random.Range(1, 10);
            Texture2D newTexture = Resources.Load(randomProfile) as Texture2D;
            imageData = System.Convert.ToBase64String(newTexture.EncodeToPNG());
            PlayerPrefs.SetString(GooglePlayManager.IMAGE_DATA, imageData);
            PlayerPrefs.Save();
        }
        Texture2D destTex = new Texture2D(1, 1);
        destTex.LoadImage(System.Convert.FromBase64String(imageData));
        profileImage.texture = destTex;
    }


    public void saveAndClose()
    {
        // A blank or whitespace-only name keeps the popup open and saves nothing.
        if (nameInputField.text.Trim().Length == 0)
        {
            return;
        }
        topProfilePanel.SetActive(false);
        // Stores whatever picture is shown, including one chosen by nextImage, as Base64 PNG.
        string savedImage = System.Convert.ToBase64String((profileImage.texture as Texture2D).EncodeToPNG());
        PlayerPrefs.SetString(GooglePlayManager.PLAYER_NAME_KEY, nameInputField.text.Trim());
        PlayerPrefs.SetString(GooglePlayManager.IMAGE_DATA, savedImage);
        PlayerPrefs.Save();
        // The flag makes GooglePlayManager reload name and picture on its next Update.
        FindObjectOfType<GooglePlayManager>().resetPanelUI = true;
        topProfilePanel.SetActive(true);
        closeEditProfilePopup();
    }

    public void nextImage()
    {
        // Only previews a random picture; nothing is stored until saveAndClose.
        string randomProfile = "randomprofile" + UnityEngine.Random.Range(1, 10);
        Texture2D newTexture = Resources.Load(randomProfile) as Texture2D;
        profileImage.texture = newTexture;
    }

    public void closeJoinGamePanel()
    {
        // Resets the input, error and loading state so the panel reopens clean.
        joinGameInput.text = string.Empty;
        erroJoinText.gameObject.SetActive(false);
        joinGameLoading.SetActive(false);
        StartCoroutine(closeJoinGame());
    }


    IEnumerator closeJoinGame()
    {
        joinGamePanel.GetComponent<Animator>().SetBool("close", true);
        yield return new WaitForSeconds(1f);
        joinGamePanel.SetActive(false);
        joinGamePanel.GetComponent<Animator>().SetBool("close", false);
    }

    public void openJoinGameInputPanel()
    {
        joinGamePanel.SetActive(true);
    }
    public void closeExitGamePanel()
    {
        StartCoroutine(closeExitPopup());
    }

    IEnumerator closeExitPopup(){
        exitGamePanel.GetComponent<Animator>().SetBool("close", true);
        yield return new WaitForSeconds(1f);
        exitGamePanel.SetActive(false);
        exitGamePanel.GetComponent<Animator>().SetBool("close", false);
    }

    public void closePlayerLeftPanel()
    {
        StartCoroutine(closePlayerLeftPanelAndQuitRoom());
    }
    IEnumerator closePlayerLeftPanelAndQuitRoom()
    {
        playerLeftPanel.GetComponent<Animator>().SetBool("close", true);
        // Waits 0.8 seconds rather than 1 before hiding, then quits the match.
        yield return new WaitForSeconds(0.8f);
        playerLeftPanel.SetActive(false);
        playerLeftPanel.GetComponent<Animator>().SetBool("close", false);
        closeAndQuitGame();
    }

    public void closeAndQuitGame()
    {
        // The ad is shown only if loaded; leaving continues either way.
        if (isInterstitialLoaded)
        {
            interstitialAd.Show();
        }
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.Disconnect();
        SceneManager.LoadScene("selectmode");
    }

    public void openExitGamePanel()
    {
        exitGamePanel.SetActive(true);
    }


    private void requestInterstitial()
    {
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // The ad object and its loaded handler are created once; later calls only request a new
        // ad.
        if (interstitialAd == null)
        {
            // Create an interstitial.
            interstitialAd = new InterstitialAd(INTERSTITIAL_ID);

            // Register for ad events.
            interstitialAd.OnAdLoaded += HandleOnLoaded;
        }
        interstitialAd.LoadAd(request);
    }

    public void HandleOnLoaded(object sender, System.EventArgs args)
    {
        isInterstitialLoaded = true;
    }
}
