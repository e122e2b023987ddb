/*
 * Runs the online lobby and match flow for a four-seat board game over Photon: connecting,
 * creating or joining a room by a six-digit name, seating each joiner in a colour, starting play,
 * rotating turns and ranking players at the end. Create and join taps made while offline are
 * stored in createRequest or joinRequest and carried out by OnJoinedLobby. Photon player
 * properties hold each player's colour, turn position, name and roomleft flag, and room properties
 * map colours to names. Update polls every frame to switch music, watch reachability, detect board
 * end and drive the start button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using System.IO;
using GoogleMobileAds.Api;

public class NetworkManager : Photon.MonoBehaviour
{

	/// <summary>
	/// Passed to ConnectUsingSettings; Photon keeps clients with different version strings apart.
	/// </summary>
	public const string VERSION = "1.0";
	public const string CHANNEL_NAME = "LUDOLITE";

	/// <summary>
	/// Turn position 0 to 3 whose move it is; seats use yellow 0, green 1, red 2, blue 3, so turns
	/// cycle in that order.
	/// </summary>
	public int currentPlayer;
	/// <summary>
	/// Lobby rows filled in playerList order by setGotiImages, each with goti and Text children.
	/// </summary>
	public Transform[] playerMenus;
	public int gotiIndex;
	public GameObject firstSpawnPosition;
	public GameObject secondSpawnPosition;
	public GameObject thirdSpawnPosition;
	public GameObject fourthSpawnPosition;
	public GameObject waitingPlayerPanel;
	public Vector3 spawnPosition = Vector3.one;

	public Button startGameButton;
	public Text statusText;
	public Text roomNumberText;
	int playersCount;
	public Sprite[] gotiSprites;
	public GameObject[] trophyObjects;

	public Sprite noGoti;
	public GameObject gotiSelectionPanel;
	public GameObject loadingPanel;
	public GameObject googleProfilePanel;
	public Button editProfileButton;
	public Button createRoomButton;
	public Button joinRoomInputButton;

	public GameObject boardOverPanel;
	public bool gameStarted;
	public DiceNetworked dice;
	/// <summary>
	/// Colour strings of players in the room, rebuilt by populateMyList and setGotiImages;
	/// getNumber reads it to find a free seat.
	/// </summary>
	public ArrayList colors = new ArrayList();
	/// <summary>
	/// Turn positions (ints) of players still taking turns; changeCurrentCount only lands on values
	/// held here.
	/// </summary>
	public ArrayList playing = new ArrayList();
	/// <summary>
	/// Colour strings in finishing order; the ranking reads the first entry as first place.
	/// </summary>
	public ArrayList wonPostions = new ArrayList();
	private RoomOptions options;

	public GameObject redArrow;
	public GameObject greenArrow;
	public GameObject yellowArrow;
	public GameObject blueArrow;

	public InputField createRoomInputField;
	public InputField joinRoomInputField;
	public GameObject createGamePanel;
	public Text errorText;
	public bool boardOver;

	public GameObject firstplaceImage;
	public GameObject secondplaceImage;
	public GameObject thirdplaceImage;
	public GameObject fourthPlaceImage;
	public Image chakraImage;
	public Image statusImage;
	public Text roomNameHolder;
	public InputField joinRoomIdInput;
	public GameObject joinRoomPanel;

	/// <summary>
	/// Player property set true when a player backs out of the lobby or this object is destroyed,
	/// and false on joining; resetTurnList skips players flagged true.
	/// </summary>
	static  public string ROOM_LEFT_KEY = "roomleft";
	public Button retryButton;
	public GameObject createRoomLoading;
	public GameObject joinRoomLoading;
	public MusicController musicController;
	public AudioClip boardMusic;

	public InputField messageInputField;

	#region admob_variables
	private InterstitialAd interstitialAd;

	private string BANNER_ID = "YOUR_BANNER_AD_UNIT_ID";
	private string INTERSTITIAL_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	#endregion


	private BannerView bottomBannerView;
	/// <summary>
	/// Set by HandleOnLoaded; gotoHome shows the interstitial only once this is true.
	/// </summary>
	private bool isInterstitialLoaded;
	public const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	private bool listUpdatedOnce;
	private bool boardOverCalculated;
	private bool soundChanged;
	public GameObject playerLeftPanel;
	public GameObject playerLeftNotif;
	public Text playerLeftName;
	public bool isLoading;
	public bool createRequest, joinRequest;
	public GameObject loadingImage;
	/// <summary>
	/// Keeps Update from starting a new reachability wait on every offline frame; the coroutine
	/// sets it back after its check.
	/// </summary>
	private bool checkForConnectionAvailability = true;
    
	private string wonPlayername;

	// Use this for initialization
	void Start ()
	{
		musicController = FindObjectOfType<MusicController>();
		Block.networkRun = true;
        
		// Dropping any connection and resetting the UI first gives the connect that follows a
		// known starting state.
		showConnectingScreen();
		StartCoroutine(connectToPhoton());
		requestBottomBanner();
		requestInterstitial();
      
      

	}

	private void requestInterstitial ()
	{
		// Create an interstitial.

		AdRequest request = new AdRequest.Builder().Build();
		// The ad object and its loaded handler are created once, so later calls reload without
		// adding a second subscription.
		if (interstitialAd == null) {
            
			interstitialAd = new InterstitialAd(INTERSTITIAL_ID);
			// Called when an ad request has successfully loaded.
			interstitialAd.OnAdLoaded += HandleOnLoaded;
            
		}
		interstitialAd.LoadAd(request);
      
	}

	private void requestBottomBanner ()
	{
            
		AdRequest request = new AdRequest.Builder().Build();
		// create a standard banner at the bottom of the screen.
		if (bottomBannerView == null) {
			bottomBannerView = new BannerView(BANNER_ID, AdSize.Banner, AdPosition.Bottom);
                
		}
		// Load a banner ad.
		bottomBannerView.LoadAd(request);
	}

	private void showConnectingScreen ()
	{
		PhotonNetwork.Disconnect();
		googleProfilePanel.SetActive(false);
		loadingPanel.SetActive(true);
		chakraImage.gameObject.SetActive(true);
		gotiSelectionPanel.SetActive(false);
		boardOverPanel.SetActive(false);
		chakraImage.GetComponent<Animator>().enabled = true;
		createRoomButton.gameObject.SetActive(false);
		joinRoomInputButton.gameObject.SetActive(false);
		createGamePanel.SetActive(false);
		joinRoomPanel.SetActive(false);
		waitingPlayerPanel.SetActive(false);
		retryButton.gameObject.SetActive(false);
		statusText.gameObject.SetActive(true);
		statusText.text = "Connecting...";
		statusImage.gameObject.SetActive(false);
		editProfileButton.gameObject.SetActive(false);
	}


	IEnumerator connectToPhoton ()
	{
		yield return new WaitForSeconds(1.0f);
		// Success arrives in OnJoinedLobby and failure in OnFailedToConnectToPhoton.
		PhotonNetwork.ConnectUsingSettings(VERSION);
	}

	void OnFailedToConnectToPhoton ()
	{
		// Pending create or join taps are cleared so a later successful connection does not act on
		// them.
		createRequest = false;
		joinRequest = false;
		hideLoadingImage();
        
		Debug.Log("muy god asd ");
		chakraImage.gameObject.SetActive(false);
		statusText.text = "Failed to connect";
		// The offline icon is taken from a scene object named offline.
		statusImage.GetComponent<Image>().sprite = GameObject.Find("offline").GetComponent<SpriteRenderer>().sprite;
		statusImage.gameObject.SetActive(true);
		retryButton.gameObject.SetActive(true);
		createGamePanel.SetActive(false);
		joinRoomPanel.SetActive(false);
		waitingPlayerPanel.SetActive(false);
		gotiSelectionPanel.SetActive(false);
		boardOverPanel.SetActive(false);
	}

	public void retryConnectionToPhoton ()
	{
		showConnectingScreen();
		StartCoroutine(connectToPhoton());
	}

	public void showLeaderBoard ()
	{
		GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(LEADERBOARD_ID);
	}

	void OnPhotonJoinRoomFailed (object[] codeAndMsg)
	{
		hideLoadingImage();
		// codeAndMsg holds the error code at index 0 and the server message at index 1.
		Debug.Log("join room failed " + codeAndMsg[0] + " >> " + codeAndMsg[1]);
		errorText.gameObject.SetActive(true);
		errorText.text = "No Such Room OR Game started";
	}

	void OnPhotonCreateRoomFailed (object[] codeAndMsg)
	{
		hideLoadingImage();
		Debug.Log("join room failed " + codeAndMsg[0] + " >> " + codeAndMsg[1]);
	}


	/// <summary>
	/// Gives the network ten seconds to return; if it is still unreachable, a running game is left
	/// through gotoHome and the lobby restarts its connect screen. The flag is re-armed first so
	/// Update can start another wait.
	/// </summary>
	IEnumerator waitBeforeNotReachable ()
	{
		yield return new WaitForSeconds(10f);
		checkForConnectionAvailability = true;
		if (Application.internetReachability == NetworkReachability.NotReachable) {

			if (gameStarted) {
				gotoHome();
			} else {
				retryConnectionToPhoton();
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{

		// Swaps to the board clip once when the game starts; turning the source off and on
		// restarts it with the new clip.
		if (gameStarted && !soundChanged) {
			soundChanged = true;
			if (musicController != null) {
				musicController.source.clip = boardMusic;
				musicController.source.enabled = false;
				musicController.source.enabled = true;
			}
		}

		if (Application.internetReachability == NetworkReachability.NotReachable && checkForConnectionAvailability) {
			checkForConnectionAvailability = false;
			StartCoroutine(waitBeforeNotReachable());
		}

		// Count > players - 2 means all but one player have finished: with 4 players the board
		// ends at 3 finishers, with 2 at 1. The Count != 0 test stops a lone player (Length 1,
		// threshold -1) from ending a board nobody finished.
		if (gameStarted && PhotonNetwork.playerList.Length > 0 && wonPostions.Count != 0 && wonPostions.Count > (PhotonNetwork.playerList.Length - 2)) {
			boardOver = true;
		}

		// boardOverCalculated makes the ranking below run only once, even though boardOver stays
		// true on every later frame.
		if (boardOver && !boardOverCalculated) {

			// The capture waits for the end of this frame, so it includes the results panel
			// activated below.
			StartCoroutine(TakeSnapshot());



			// Every colour starts here; each finisher is removed, leaving the unfinished colours
			// for the lower places.
			ArrayList notPlaying = new ArrayList() {
				"red",
				"yellow",
				"blue",
				"green"
			};
			boardOverCalculated = true;


			// Place counter: finishers take places in wonPostions order, then the rest continue
			// from the next number. Example: three players, red then green finished, yellow still
			// playing; red is first, green second, yellow third with the looser caption.
			int count = 1;
			boardOverPanel.SetActive(true);

			foreach (string color in wonPostions) {

				GameObject img = null;
				notPlaying.Remove(color);
				string path = null;
				if (count == 1) {
					img = firstplaceImage;
					path = "firstplace";
					// Trophy captions and name texts are found by hierarchy path built from the
					// place prefix.
					GameObject.Find("Canvas/BoardOverPanel/" + path + "-trophy").transform.FindChild("Text").GetComponent<Text>().text = "winner";
					// The share says "NAME Won!".
					wonPlayername = "" + PhotonNetwork.room.CustomProperties[color];


                    
					// Only the first place reports a score, from the winner's own client when the
					// user is signed in. Each win adds a score of 1.
					if (color.Equals(PhotonNetwork.player.CustomProperties["color"]) && Social.localUser.authenticated) {
						Social.ReportScore(1, LEADERBOARD_ID, (bool success) => {
							Debug.Log("scrore updated");
						});
					}


				} else if (count == 2) {
					img = secondplaceImage;
					path = "secondplace";
				} else if (count == 3) {
					img = thirdplaceImage;
					path = "thirdplace";
				}
				img.SetActive(true);
				// Each place shows the colour's circle sprite, taken from a scene object named
				// after the colour plus -won-circle.
				img.GetComponent<Image>().sprite = GameObject.Find(color + "-won-circle").GetComponent<SpriteRenderer>().sprite;
    
				GameObject.Find("Canvas/BoardOverPanel/" + path + "-name").gameObject.SetActive(true);
				// Names come from the room property mapping colour to player name, written once by
				// each client after its game starts.
				GameObject.Find("Canvas/BoardOverPanel/" + path + "-name").GetComponent<Text>().text = "" + PhotonNetwork.room.CustomProperties[color];
				img.SetActive(true);
				count++;
			}

			foreach (string color in notPlaying) {
				GameObject img = null;
				string path = null;

				// Colours that no player ever wrote into the room properties get no row and take no
				// place.
				if (PhotonNetwork.room.CustomProperties.ContainsKey(color)) {
					// Any count past 3 falls to fourth place.
					if (count == 2) {
						img = secondplaceImage;
						path = "secondplace";
					} else if (count == 3) {
						img = thirdplaceImage;
						path = "thirdplace";
					} else {
						img = fourthPlaceImage;
						path = "fourthplace";
					}


					img.SetActive(true);
					img.GetComponent<Image>().sprite = GameObject.Find(color + "-won-circle").GetComponent<SpriteRenderer>().sprite;
					GameObject.Find("Canvas/BoardOverPanel/" + path + "-trophy").transform.FindChild("Text").GetComponent<Text>().text = "looser";
					GameObject.Find("Canvas/BoardOverPanel/" + path + "-name").gameObject.SetActive(true);
					GameObject.Find("Canvas/BoardOverPanel/" + path + "-name").GetComponent<Text>().text = "" + PhotonNetwork.room.CustomProperties[color];
					count++;
				}
			}

		}

		// Before the start only the master client sees the start button, usable once two or more
		// players are in; the Text and disabledText children swap to match.
		if (!gameStarted && !boardOver) {
			if (PhotonNetwork.player.IsMasterClient) {
				startGameButton.gameObject.SetActive(true);
				startGameButton.interactable = true;
				if (PhotonNetwork.playerList.Length >= 2) {
					startGameButton.interactable = true;
					startGameButton.transform.FindChild("Text").gameObject.SetActive(true);
					startGameButton.transform.FindChild("disabledText").gameObject.SetActive(false);
				} else {
					startGameButton.interactable = false;
					startGameButton.transform.FindChild("Text").gameObject.SetActive(false);
					startGameButton.transform.FindChild("disabledText").gameObject.SetActive(true);
                    
				}
			} else {
				startGameButton.gameObject.SetActive(false);
			}
		}

		if (gameStarted && !boardOver) {
			if (dice != null) {
				loadingPanel.SetActive(false);
				gotiSelectionPanel.SetActive(false);

				// Runs once after the start, when the local dice exists: publishes this player's
				// colour-to-name pair to the room, labels each colour's name holder and builds the
				// turn list.
				if (!listUpdatedOnce) {
					setRoomCustomProperties(PhotonNetwork.player.CustomProperties["color"], PhotonNetwork.player.NickName);
					foreach (PhotonPlayer player in PhotonNetwork.playerList) {

						GameObject.Find("Canvas/" + player.CustomProperties["color"] + "-name-holder").GetComponent<Text>().text = player.NickName;
					}
					resetTurnList();
					listUpdatedOnce = true;
				}
			}
			// Losing the dice or its player mid-game sends this client back to the mode selection
			// scene.
			if (dice == null || dice.player == null) {
				SceneManager.LoadScene("selectmode");
			}
		}
	}

	public void gotoHome ()
	{
		// A running game shows the interstitial if ready, leaves, disconnects and reloads the mode
		// scene. In the lobby, roomleft is set before leaving so turn lists skip this player, then
		// the create and join menu returns.
		if (gameStarted) {
			if (isInterstitialLoaded) {
				this.interstitialAd.Show();
			}
			PhotonNetwork.LeaveRoom();
			PhotonNetwork.Disconnect();
			SceneManager.LoadScene("selectmode");
		} else {
			setCustomProperties(PhotonNetwork.player, ROOM_LEFT_KEY, true);
			PhotonNetwork.LeaveRoom();
			loadingPanel.SetActive(true);
			googleProfilePanel.SetActive(true);
			waitingPlayerPanel.SetActive(false);
			createGamePanel.SetActive(false);
			joinRoomPanel.SetActive(false);
			createRoomButton.gameObject.SetActive(true);
			joinRoomInputButton.gameObject.SetActive(true);
		}
	}

	public void gotoSelectScreen ()
	{
		PhotonNetwork.LeaveRoom();
		PhotonNetwork.Disconnect();
		SceneManager.LoadScene("selectmode");
	}

	void OnPhotonPlayerDisconnected (PhotonPlayer otherPlayer)
	{
		resetTurnList();
		colors.Remove(otherPlayer.CustomProperties["color"]);
		if (gameStarted) {
			// The turn list was already rebuilt without the leaver, so if the leaver held the turn
			// it moves to the next remaining position.
			if ((int)otherPlayer.CustomProperties["position"] == currentPlayer) {
				changeCurrentCount();
			}

			// A single remaining player gets the player-left panel; otherwise a timed notice names
			// the leaver.
			if (PhotonNetwork.playerList.Length < 2 && !boardOver) {
				playerLeftPanel.SetActive(true);
			} else if (!boardOver) {
				playerLeftName.text = otherPlayer.CustomProperties["name"] + " has left!";
				playerLeftNotif.SetActive(true);
				StartCoroutine(closeplayerleftNotification());
			}
		} else {
			// Before the start, the lobby rows are redrawn without the leaver.
			setGotiImages();
           

		}
	}

	private IEnumerator closeplayerleftNotification ()
	{
		// The notice stays four seconds, plays its close animation for five, then hides; clearing
		// the bool lets the next notice open normally.
		yield return new WaitForSeconds(4f);
		playerLeftNotif.GetComponent<Animator>().SetBool("close", true);
		yield return new WaitForSeconds(5f);
		playerLeftNotif.SetActive(false);
		playerLeftNotif.GetComponent<Animator>().SetBool("close", false);
	}

	void OnLeftRoom ()
	{

	}

	void OnMasterClientSwitched ()
	{
		Debug.Log("master client swithced");
	}

	/// <summary>
	/// Starts play locally: closes the room to joiners, builds and sorts the turn positions and
	/// gives the first turn to the lowest. Example: yellow (0) and red (2) give playing [0, 2] and
	/// currentPlayer 0. It reads playing[0], so at least one player must still be playing.
	/// </summary>
	public void hideGotiSelectionPanel ()
	{
		gotiSelectionPanel.SetActive(false);
		gameStarted = true;
		PhotonNetwork.room.IsOpen = false;
		resetTurnList();
		playing.Sort();
		currentPlayer = (int)playing[0];
	}
    
	/// <summary>
	/// Rebuilds the turn positions from the room's players and leaves out anyone whose roomleft
	/// flag is true or whose colour has finished (a leaver's rebuild must not give it turns again).
	/// </summary>
	void resetTurnList ()
	{
		playing.Clear();
		foreach (PhotonPlayer player in PhotonNetwork.playerList) {
			if (player.CustomProperties.ContainsKey(ROOM_LEFT_KEY) && ((bool)player.CustomProperties[ROOM_LEFT_KEY]) || wonPostions.Contains(player.CustomProperties["color"])) {
				continue;
			}
			playing.Add((int)player.CustomProperties["position"]);
		}
	}

	private void OnPhotonPlayerPropertiesChanged (object[] playerProperties)
	{

	}


	/// <summary>
	/// With addCurrent false the local player is left out, so the list holds only colours taken by
	/// others; players with no colour yet are skipped.
	/// </summary>
	private void populateMyList (bool addCurrent)
	{
		colors.Clear();
		foreach (PhotonPlayer player in PhotonNetwork.playerList) {
			if (!addCurrent)
				if (player == PhotonNetwork.player) {
					continue;
				}
			if (player.CustomProperties.ContainsKey("color")) {
				colors.Add(player.CustomProperties["color"]);
			}
		}

	}

	void OnJoinedLobby ()
	{
		// A create or join tapped while offline is carried out here, once the lobby is reached.
		if (createRequest) {
            
			createRequest = false;
			isLoading = true;
			createRoomLoading.SetActive(true);
			// The room is listed, so ifRoomExist sees its name, and holds up to four players. It
			// is reached only by its six-digit name.
			options = new RoomOptions() { IsVisible = true, MaxPlayers = 4, IsOpen = true };
    
			PhotonNetwork.CreateRoom(roomNameHolder.text, options, TypedLobby.Default);
		} else if (joinRequest) {
            
			joinRequest = false;
			isLoading = true;
			string roomName = joinRoomInputField.text.Trim();
			joinRoomLoading.SetActive(true);
			PhotonNetwork.JoinRoom(roomName);
		}
		statusImage.GetComponent<Image>().sprite = GameObject.Find("online").GetComponent<SpriteRenderer>().sprite;
		statusText.gameObject.SetActive(false);
		createRoomButton.gameObject.SetActive(true);
		joinRoomInputButton.gameObject.SetActive(true);
		chakraImage.GetComponent<Animator>().enabled = false;
		chakraImage.gameObject.SetActive(false);
		statusImage.gameObject.SetActive(true);
		googleProfilePanel.SetActive(true);
		editProfileButton.gameObject.SetActive(true);
	}


	public void createRoom ()
	{
		// Offline, the request is stored and a connect starts, and OnJoinedLobby creates the room
		// later. Online, isLoading blocks repeat taps until hideLoadingImage clears it.
		if (!PhotonNetwork.connected) {
			createRequest = true;
			PhotonNetwork.ConnectUsingSettings(VERSION);
		} else if (!isLoading) {
			createRoomLoading.SetActive(true);
			isLoading = true;
			options = new RoomOptions() { IsVisible = true, MaxPlayers = 4, IsOpen = true };
    
			PhotonNetwork.CreateRoom(roomNameHolder.text, options, TypedLobby.Default);
		}
	}

	/// <summary>
	/// Clearing isLoading lets create and join taps work again; called on room join, join or create
	/// failure, and connect failure.
	/// </summary>
	public void hideLoadingImage ()
	{
		isLoading = false;
		createRoomLoading.SetActive(false);
		joinRoomLoading.SetActive(false);
	}

	public void joinRoom ()
	{

		if (!PhotonNetwork.connected) {
			errorText.text = string.Empty;
			joinRequest = true;
			PhotonNetwork.ConnectUsingSettings(VERSION);
		} else if (!isLoading) {
			errorText.text = string.Empty;
			isLoading = true;
			// Empty input is rejected and isLoading is cleared again so the user can retry.
			if (joinRoomInputField.text.Trim().Length == 0) {
				errorText.gameObject.SetActive(true);
				errorText.text = "Please input room id";
				isLoading = false;
				return;
			}
			string roomName = joinRoomInputField.text.Trim();
			joinRoomLoading.SetActive(true);
			PhotonNetwork.JoinRoom(roomName);
		}

	}

	/// <summary>
	/// Returns the seat for the first colour not held by others, checked as yellow, red, green,
	/// with blue as the fallback. Joiners into an empty room get 1 (yellow), 2 (red), 3 (green), 4
	/// (blue); if the yellow player leaves, the next joiner gets yellow.
	/// </summary>
	private int getNumber ()
	{
		int num = 0;
		if (PhotonNetwork.playerList.Length >= 1 && !colors.Contains("yellow")) {
			num = 1;
		} else if (PhotonNetwork.playerList.Length >= 2 && !colors.Contains("red")) {
			num = 2;
		} else if (PhotonNetwork.playerList.Length >= 3 && !colors.Contains("green")) {
			num = 3;
		} else {
			num = 4;
		}
		return num;
	}

	void OnJoinedRoom ()
	{
		// Clears any roomleft flag from an earlier stay so resetTurnList counts this player.
		setCustomProperties(PhotonNetwork.player, ROOM_LEFT_KEY, false);
		hideLoadingImage();
		roomNumberText.text = PhotonNetwork.room.Name;
		loadingPanel.SetActive(false);
		waitingPlayerPanel.SetActive(true);
		// Must run before getNumber, which reads colors to find a free seat.
		populateMyList(false);
		loadingPanel.SetActive(false);
		gotiSelectionPanel.SetActive(true);
		PhotonNetwork.player.NickName = PlayerPrefs.GetString(GooglePlayManager.PLAYER_NAME_KEY);
		ExitGames.Client.Photon.Chat.AuthenticationValues auth = new ExitGames.Client.Photon.Chat.AuthenticationValues();

		auth.UserId = PhotonNetwork.player.NickName;
		auth.AuthType = ExitGames.Client.Photon.Chat.CustomAuthenticationType.None;



		GameObject diceInstance = null;
		// Each seat instantiates the networked dice at its spawn point with position and colour as
		// instantiation data, then stores position, colour and name as player properties. Red is
		// position 2 and green 1, so turn order differs from join order.
		switch (getNumber()) {
			case 1:
				diceInstance = PhotonNetwork.Instantiate("dice", firstSpawnPosition.transform.position, firstSpawnPosition.transform.rotation, 0, new string[] { "0", "yellow" });
				diceInstance.name = PhotonNetwork.player.NickName;
				diceInstance.GetComponent<DiceNetworked>().trophyObject = trophyObjects[0];
				setCustomProperties(PhotonNetwork.player, "position", 0);
				setCustomProperties(PhotonNetwork.player, "color", "yellow");
				setCustomProperties(PhotonNetwork.player, "name", PhotonNetwork.player.NickName);
				break;
			case 2:
				diceInstance = PhotonNetwork.Instantiate("dice", secondSpawnPosition.transform.position, secondSpawnPosition.transform.rotation, 0, new string[] { "2", "red" });
				diceInstance.name = PhotonNetwork.player.NickName;
				diceInstance.GetComponent<DiceNetworked>().trophyObject = trophyObjects[1];
				setCustomProperties(PhotonNetwork.player, "position", 2);
				setCustomProperties(PhotonNetwork.player, "color", "red");
				setCustomProperties(PhotonNetwork.player, "name", PhotonNetwork.player.NickName);
				break;
			case 3:
				diceInstance = PhotonNetwork.Instantiate("dice", thirdSpawnPosition.transform.position, thirdSpawnPosition.transform.rotation, 0, new string[] { "1", "green" });
				diceInstance.name = PhotonNetwork.player.NickName;
				diceInstance.GetComponent<DiceNetworked>().trophyObject = trophyObjects[2];
				setCustomProperties(PhotonNetwork.player, "position", 1);
				setCustomProperties(PhotonNetwork.player, "color", "green");
				setCustomProperties(PhotonNetwork.player, "name", PhotonNetwork.player.NickName);
				break;
			case 4:
				diceInstance = PhotonNetwork.Instantiate("dice", fourthSpawnPosition.transform.position, fourthSpawnPosition.transform.rotation, 0, new string[] { "3", "blue" });
				diceInstance.name = PhotonNetwork.player.NickName;
				diceInstance.GetComponent<DiceNetworked>().trophyObject = trophyObjects[3];
				setCustomProperties(PhotonNetwork.player, "position", 3);
				setCustomProperties(PhotonNetwork.player, "color", "blue");
				setCustomProperties(PhotonNetwork.player, "name", PhotonNetwork.player.NickName);
				break;


		}
		// Every client redraws its lobby rows, now including this player.
		photonView.RPC("setGotiImages", PhotonTargets.All);
		if (diceInstance != null) {
			this.dice = diceInstance.GetComponent<DiceNetworked>();
		}
	}



	void clearGui ()
	{
		colors.Clear();
		foreach (Transform tr in playerMenus) {
			tr.FindChild("goti").GetComponent<Image>().sprite = noGoti;
			tr.FindChild("Text").GetComponent<Text>().text = "WAiting...";
		}
	}

	/// <summary>
	/// Rows follow playerList order, so playerMenus needs an entry per player; each row takes the
	/// gotiSprites entry whose name equals the player's colour, or noGoti when none matches.
	/// </summary>
	[PunRPC]
	public void setGotiImages ()
	{
		clearGui();
		int n = 0;
		foreach (PhotonPlayer p in PhotonNetwork.playerList) {
			Transform tr = playerMenus[n++];
			Sprite sp = noGoti;
			foreach (Sprite sp1 in gotiSprites) {
				if (sp1.name.Equals(p.CustomProperties["color"])) {
					sp = sp1;
					break;
				}
			}
			tr.FindChild("goti").GetComponent<Image>().sprite = sp;
			tr.FindChild("Text").GetComponent<Text>().text = (string)p.CustomProperties["name"];
			colors.Add(p.CustomProperties["color"]);
		}
	}

	public void shareRoom ()
	{
		StartCoroutine(Controller.shareImageRoutine("Enter room id " + roomNameHolder.text + " to play ludo with me", string.Empty));
	}

	/// <summary>
	/// Steps currentPlayer up, wrapping 3 to 0, until it reaches a position in playing. Example:
	/// playing [0, 2], currentPlayer 2 goes to 3 (not playing) and then 0. playing needs at least
	/// one entry for the loop to end.
	/// </summary>
	public void changeCurrentCount ()
	{
		do {
			currentPlayer++;
			if (currentPlayer > 3) {
				currentPlayer = 0;
			}
		} while (!playing.Contains(currentPlayer));
	}

	/// <summary>
	/// Wraps one key and value in a Photon Hashtable; SetCustomProperties merges it into the
	/// player's properties and shares it with the room.
	/// </summary>
	void setCustomProperties (PhotonPlayer player, object key, object value)
	{
		var hashtable = new ExitGames.Client.Photon.Hashtable();
		hashtable.Add(key, value);
		player.SetCustomProperties(hashtable);
	}

	/// <summary>
	/// The writing side sends gameStarted and readers overwrite theirs, so a start on the writing
	/// side reaches the other clients.
	/// </summary>
	void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting) {
			stream.SendNext(gameStarted);
		} else {
			gameStarted = (bool)stream.ReceiveNext();
		}
	}

	/// <summary>
	/// Marks this player as gone in its properties, removes the banner and puts the menu music
	/// back.
	/// </summary>
	void OnDestroy ()
	{
		Application.runInBackground = false;

		if (bottomBannerView != null) {
			bottomBannerView.Destroy();
		}

		setCustomProperties(PhotonNetwork.player, ROOM_LEFT_KEY, true);
		if (musicController != null) {
			musicController.source.clip = musicController.basicClip;
			musicController.source.enabled = false;
			musicController.source.enabled = true;
		}

	}

	/// <summary>
	/// Does nothing when not in a room.
	/// </summary>
	public void setRoomCustomProperties (object key, object value)
	{
		if (PhotonNetwork.room != null) {
			var hashtable = new ExitGames.Client.Photon.Hashtable();
			hashtable.Add(key, value);
			PhotonNetwork.room.SetCustomProperties(hashtable);
		}
	}

	/// <summary>
	/// Draws a number from 111111 to 999998 (the int upper bound is exclusive) and draws again
	/// while a room in the current room list has that name.
	/// </summary>
	public void openCreateGamePanel ()
	{
		createRoomLoading.SetActive(false);
		long num = 0;
		do {
			num = Random.Range(111111, 999999);

		} while (ifRoomExist(num));
		roomNameHolder.text = "" + num;
		createGamePanel.SetActive(true);
	}

	public bool ifRoomExist (long number)
	{
		RoomInfo[] rooms = PhotonNetwork.GetRoomList();
		for (int i = 0; i < rooms.Length; i++) {
			if (rooms[i].Name.Equals("" + number)) {
				return true;
			}
		}
		return false;
	}

	public void closeCreateGamePopup ()
	{
		createRoomLoading.SetActive(false);
		StartCoroutine(closeCreateGamePanel());
	}

	/// <summary>
	/// The close animation gets one second before the panel hides; resetting the bool lets the
	/// panel open normally next time.
	/// </summary>
	private IEnumerator closeCreateGamePanel ()
	{
		createGamePanel.GetComponent<Animator>().SetBool("close", true);
		yield return new WaitForSeconds(1f);
		createGamePanel.SetActive(false);
		createGamePanel.GetComponent<Animator>().SetBool("close", false);
	}

	public void closeWaitingPanel ()
	{
		StartCoroutine(closeWaiting());
	}

	/// <summary>
	/// After the close animation, gotoHome leaves the room and restores the menu.
	/// </summary>
	private IEnumerator closeWaiting ()
	{
		waitingPlayerPanel.GetComponent<Animator>().SetBool("close", true);
		yield return new WaitForSeconds(1f);
		waitingPlayerPanel.GetComponent<Animator>().SetBool("close", false);
		gotoHome();
	}


	/// <summary>
	/// Android intents exist only on a device, so sharing is skipped in the editor.
	/// </summary>
	public void shareImage ()
	{
		if (!Application.isEditor) {
			StartCoroutine(shareImageRoutine());
		}
	}

	public void HandleOnLoaded (object sender, System.EventArgs args)
	{
		isInterstitialLoaded = true;
	}

	/// <summary>
	/// Waits for rendering to finish so the capture holds the whole frame, then polls each frame
	/// until winning.png exists under persistentDataPath, where shareImageRoutine reads it.
	/// </summary>
	public IEnumerator TakeSnapshot ()
	{
		yield return new WaitForEndOfFrame();
		Application.CaptureScreenshot("winning.png");
		string dest = System.IO.Path.Combine(Application.persistentDataPath, "winning.png");
		System.IO.FileInfo file = new System.IO.FileInfo(dest);

		while (!(file != null && file.Exists)) {
			yield return null;
			file = new System.IO.FileInfo(dest);
		}

	}


	/// <summary>
	/// Builds an Android ACTION_SEND intent with the saved screenshot as a PNG stream, the winner's
	/// name in subject and title and a download message as text, then opens the system chooser.
	/// </summary>
	public IEnumerator shareImageRoutine ()
	{
		yield return new WaitForEndOfFrame();
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", System.IO.Path.Combine(Application.persistentDataPath, "winning.png"));
    
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);
    
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "image/png");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), wonPlayername + " Won!");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), wonPlayername + " Won!");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "\nDownload Ludo Lite now, https://play.google.com/store/apps/details?id=com.example.ludolite&hl=en");
    
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
    
		AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
    
		currentActivity.Call("startActivity", jChooser);
	}
}
