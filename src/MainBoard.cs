/*
 * Runs the offline board. Start swaps in the board music, requests an interstitial ad and shows
 * the name-entry panel unless this is a replay, keeping the static paused flag set until names are
 * confirmed. Update then drives play through flags in a fixed order: it prepares the name panel,
 * binds the four dice to PlayersHolder.playerList once unpaused, hands out turns when checkForTurn
 * is raised and ends the board from totalWon. When the board ends it fills the results panel once,
 * ordered by wonPosition, and captures a screenshot that shareImage can send through an Android
 * share chooser.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using PlayerPropsNameSpace;

public class MainBoard : MonoBehaviour {


	public GameObject dice1;
	public GameObject dice2;
	public GameObject dice3;
	public GameObject dice4;

	/// <summary>
	/// Holds only the dice of seated players, in ascending position order after initScripts.
	/// currentPlayer indexes this list.
	/// </summary>
	List<Dice> diceScripts = new List<Dice>();

	public int currentPlayer;
	public int totalPlayers;
	/// <summary>
	/// Stays false until initScripts runs on the first unpaused frame. It gates turn handling and
	/// keeps the name-entry checks running until then.
	/// </summary>
	bool init = false;

	public bool testCurrentScene = false;
	public GameObject panel;
	public GameObject boardOverPanel;
	/// <summary>
	/// Static so other scripts can read it. It is true while the name panel or the pause panel is
	/// open.
	/// </summary>
	public static bool paused;
	public bool boardOver;
	public GameObject firstplaceImage;
	public GameObject secondplaceImage;
	public GameObject thirdplaceImage;
	public GameObject fourthPlaceImage;

	public Text greenText;
	public Text yellowText;
	public Text redText;
	public Text blueText;

	public Button backButton;
	public GameObject nameEnterPanel;
	public GameObject alphaBGPanel;

	InterstitialAd interstitialAd;
	string INTERSTITIAL_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

	/// <summary>
	/// Static so it survives the scene reload in replayGame. Start reads it and clears it to skip
	/// name entry.
	/// </summary>
	public static bool replay = false;
	public AudioClip boardMusic;
	MusicController musicController;
	public static bool start = false;
	/// <summary>
	/// Raised by nextPlayer and initScripts, and consumed once per raise in Update, which assigns
	/// the turn.
	/// </summary>
	bool checkForTurn = false;
	public int totalWon = 0;

	/// <summary>
	/// Placement latches used by getPosition, each set once.
	/// </summary>
	bool firstDecided;
	bool secondDecided;
	bool thirdDecided;
	string wonPlayername;
	public Button nameEnterGoButton;
	/// <summary>
	/// Guards the one-time setup of the name panel in Update.
	/// </summary>
	bool once;
	/// <summary>
	/// Ensures the results panel is filled only once.
	/// </summary>
	bool boardOverCalculated;



	void Awake(){
	}

	public void closeEnterNamePanel(){
		StartCoroutine (closeEditProfilePanel ());
	}

	/// <summary>
	/// Lets the close animation run for one second before hiding the panel. It then clears the
	/// close flag so the Animator starts from its normal state when the panel is shown again, and
	/// returns to player selection.
	/// </summary>
	IEnumerator closeEditProfilePanel(){
		nameEnterPanel.GetComponent<Animator> ().SetBool ("close", true);
		yield return new WaitForSeconds (1);
		nameEnterPanel.SetActive (false);
		nameEnterPanel.GetComponent<Animator> ().SetBool ("close", false);
		SceneManager.LoadScene("selectplayer");
		paused = false;
		boardOver = false;
	}

	// Use this for initialization
	void Start () {
		requestInterstitial ();
		musicController = FindObjectOfType<MusicController> ();
		if (musicController != null) {
			// The source is switched off and on again after the clip change. OnDestroy repeats
			// this with basicClip.
			musicController.source.clip = boardMusic;
			musicController.source.enabled = false;
			musicController.source.enabled = true;
		}
		Block.networkRun = false;
		// Remains paused until enterNameAndStartGame or a replay, so Update does not call
		// initScripts while names are being typed.
		paused = true;

		panel.SetActive (false);
		if (!replay) {
			nameEnterPanel.SetActive (true);
		} else {
			nameEnterPanel.SetActive (false);
			paused = false;
			replay = false;
		}
	}

	public void tooglePanel(){
		panel.SetActive (!panel.activeSelf);
		paused = panel.activeSelf;
	}

	void OnDestroy(){
		if (musicController != null) {
			musicController.source.clip = musicController.basicClip;
			musicController.source.enabled = false;
			musicController.source.enabled = true;
		}
	}

	/// <summary>
	/// Hands out finishing places in order: the first call returns 1, then 2, then 3, and every
	/// later call returns 4.
	/// </summary>
	public int getPosition(){
		if (!firstDecided) {
			firstDecided = true;
			return 1;
		} else if (!secondDecided) {
			secondDecided = true;
			return 2;
		} else if (!thirdDecided) {
			thirdDecided = true;
			return 3;
		} else {
			return 4;
		}
	}

	public void SetAlpha(Image img){
		Color headerColor = img.color;
		headerColor.a = 0.5f;
		img.color = headerColor;
	}

	public void TaskOnClick() {
		// Shows the ad only after HandleOnLoaded has set the flag. Otherwise the scene changes at
		// once.
		if (isInterstitialLoaded) {
			interstitialAd.Show ();
		}
		SceneManager.LoadScene ("selectplayer");
		paused = false;
		boardOver = false;
	}

	// Update is called once per frame
	void Update () {
		if (!paused) {
			if (init) {
				if (!boardOver) {
					// Escape opens the pause panel only during play, meaning not paused,
					// initialized and not over. It never closes the panel.
					if (Input.GetKeyDown (KeyCode.Escape)) {
						if (!panel.activeSelf) {
							tooglePanel ();
						}
					}
				}
			}
		}
		if (boardOver) {
			alphaBGPanel.SetActive (true);
		}
		if (paused || boardOver) {
			backButton.gameObject.SetActive (false);
		} else {
			backButton.gameObject.SetActive (true);
		}
		if (!init) {
			bool allNamesEntered = true;
			foreach (PlayerProps prop in PlayersHolder.playerList) {
				if (prop.isPlaying) {
					// Input fields are found by a path built from the color; for example, red
					// gives Canvas/EnterNamePanel/Image/redInputField. A field that is not found
					// is skipped and does not block the Go button.
					GameObject go = GameObject.Find ("Canvas/EnterNamePanel/Image/" + prop.color + "InputField");
					if (go != null) {
						if (go.GetComponent<InputField> ().text.Trim ().Length == 0) {
							allNamesEntered = false;
							break;
						}
					}
				}
			}

			nameEnterGoButton.interactable = allNamesEntered;
		}

		if (!once) {
			once = true;
			// Starts with all four colors and removes each seated one, leaving the unused colors
			// to be greyed out.
			List<string> colorsAll = new List<string> ();
			colorsAll.Add ("red");
			colorsAll.Add ("yellow");
			colorsAll.Add ("green");
			colorsAll.Add ("blue");

			int computerNumber = 0;
			foreach (PlayerProps props in PlayersHolder.playerList) {
				colorsAll.Remove (props.color);
				if (props.isComputer) {
					GameObject go = GameObject.Find ("Canvas/EnterNamePanel/Image/" + props.color + "InputField");
					// The pre-increment numbers computers from 1, so two computers get Computer 1
					// and Computer 2. Their fields are then locked.
					go.GetComponent<InputField> ().text = "Computer " + (++computerNumber);
					go.GetComponent<InputField> ().interactable = false;
				}
			}
			foreach (string unselectedColor in colorsAll) {
				GameObject go = GameObject.Find ("Canvas/EnterNamePanel/Image/" + unselectedColor);
				// Halves the opacity of an unused color's header image and fixes its field to
				// None.
				SetAlpha (go.GetComponent<Image> ());

				GameObject innerField = GameObject.Find ("Canvas/EnterNamePanel/Image/" + unselectedColor + "InputField");
				innerField.GetComponent<InputField> ().text = "None";
				innerField.GetComponent<InputField> ().interactable = false;
			}
		}

		if (init) {
			if (boardOver && !boardOverCalculated) {
				backButton.gameObject.SetActive (false);
				boardOverCalculated = true;
				// Ascending wonPosition puts any player still at 0 first, since initScripts resets
				// unfinished players to 0. Places 1, 2 and 3 follow.
				List<Dice> diceList = diceScripts.OrderBy (o => o.player.wonPosition).ToList (); // ascending sort
				boardOverPanel.SetActive (true);
				foreach (Dice dice in diceList) {
					GameObject chooseImage = null;
					string name = null;
					if (dice.player.reachedAll) {
						if (dice.player.wonPosition == 1) {
							wonPlayername = dice.player.playerName;
							chooseImage = firstplaceImage;
							name = "firstplace";
							GameObject.Find ("Canvas/BoardOverPanel/" + name + "-trophy").transform.FindChild ("Text").GetComponent<Text> ().text = "winner";
						} else if (dice.player.wonPosition == 2) {
							chooseImage = secondplaceImage;
							name = "secondplace";
						} else if (dice.player.wonPosition == 3) {
							chooseImage = thirdplaceImage;
							name = "thirdplace";
						}
						chooseImage.SetActive (true);
						chooseImage.GetComponent<Image> ().sprite = GameObject.Find (dice.color + "-won-circle").GetComponent<SpriteRenderer> ().sprite;
						GameObject.Find ("Canvas/BoardOverPanel/" + name + "-name").gameObject.SetActive (true);
						GameObject.Find ("Canvas/BoardOverPanel/" + name + "-name").GetComponent<Text> ().text = dice.player.playerName;

						chooseImage.SetActive (true);
					} else {
						// A player who did not finish takes the last slot for the table size:
						// second with two players, third with three, fourth with four.
						if (PlayersHolder.playerList.Count == 2) {
							chooseImage = secondplaceImage;
							name = "secondplace";
						} else if (PlayersHolder.playerList.Count == 3) {
							chooseImage = thirdplaceImage;
							name = "thirdplace";
						} else if (PlayersHolder.playerList.Count == 4) {
							chooseImage = fourthPlaceImage;
							name = "fourthplace";
						}
						chooseImage.SetActive (true);
						chooseImage.GetComponent<Image> ().sprite = GameObject.Find (dice.color + "-won-circle").GetComponent<SpriteRenderer> ().sprite;
						GameObject.Find ("Canvas/BoardOverPanel/" + name + "-trophy").transform.FindChild ("Text").GetComponent<Text> ().text = "looser";
						GameObject.Find ("Canvas/BoardOverPanel/" + name + "-name").gameObject.SetActive (true);
						GameObject.Find ("Canvas/BoardOverPanel/" + name + "-name").GetComponent<Text> ().text = dice.player.playerName;
					}
				}
				// The snapshot is taken after the panel is filled. The early return skips turn
				// handling for this frame.
				StartCoroutine (TakeSnapshot ());
				return;
			}
		}
		if (!init) {
			if (!paused) {
				// Reached only after the name panel unpauses the game. totalPlayers then counts
				// only the seated dice.
				initScripts ();
				totalPlayers = diceScripts.Count;
			}
		}
		if (init) {
			if (checkForTurn) {
				checkForTurn = false;
				// Wraps after nextPlayer runs past the end; for example, with three players index
				// 3 goes back to 0.
				if (currentPlayer >= diceScripts.Count) {
					currentPlayer = 0;
				}
				// A player who has finished is skipped by calling nextPlayer. That call raises
				// checkForTurn again, so the next frame repeats the check with the following
				// index.
				if (diceScripts [currentPlayer].player.reachedAll) {
					nextPlayer ();
				}

				for (int index = 0; index < diceScripts.Count; index++) {
					if (index == currentPlayer) {
						diceScripts [index].player.currentTurn = true;
					}
				}
			}
			// Ends the board when at most one player is left: with four players once totalWon
			// reaches 3, with two once it reaches 1.
			if (totalWon > totalPlayers - 2) {
				boardOver = true;
			}
		}
	}

	public void nextPlayer(){
		currentPlayer++;
		checkForTurn = true;
	}

	/// <summary>
	/// Copies the typed names into playerList. initScripts reads them into the dice on the next
	/// unpaused Update.
	/// </summary>
	public void enterNameAndStartGame(){
		paused = false;
		foreach (PlayerProps props in PlayersHolder.playerList) {
			if (props.isPlaying) {
				GameObject go = GameObject.Find ("Canvas/EnterNamePanel/Image/" + props.color + "InputField");
				props.playerName = go.GetComponent<InputField> ().text;
			}
		}
		nameEnterPanel.SetActive (false);
	}

	/// <summary>
	/// Matches each of the four dice to playerList by color, copying the computer flag and name and
	/// resetting progress. Dice with no match are marked not playing and dropped, and the rest are
	/// sorted by position to fix the turn order.
	/// </summary>
	void initScripts(){
		if (!init) {
			init = true;
			diceScripts.Clear ();
			diceScripts.Add (dice1.GetComponent<Dice> ());
			diceScripts.Add (dice2.GetComponent<Dice> ());
			diceScripts.Add (dice3.GetComponent<Dice> ());
			diceScripts.Add (dice4.GetComponent<Dice> ());
			foreach (Dice dice in diceScripts) {
				bool found = false;
				foreach (PlayerProps props in PlayersHolder.playerList) {
					if (props.color.Equals (dice.color)) {
						found = true;
						if (props.isComputer) {
							dice.player.isComputer = true;
						}
						dice.nameHolder.text = props.playerName;
						dice.player.playerName = props.playerName;
						dice.player.wonPosition = 0;
						dice.player.reachedAll = false;
						dice.player.reachedCount = 0;
					}
				}
				dice.player.isPlaying = found;
			}
			diceScripts.RemoveAll(p=>p.player.isPlaying == false);
			diceScripts.Sort(sortByPosition);
			checkForTurn = true;
		}
	}

	/// <summary>
	/// Orders dice by ascending position for the sort in initScripts.
	/// </summary>
	static int sortByPosition(Dice go1, Dice go2){
		return go1.position.CompareTo (go2.position);
	}

	/// <summary>
	/// Start sees the flag after the reload, skips the name panel and reuses the existing
	/// playerList.
	/// </summary>
	public void replayGame(){
		replay = true;
		SceneManager.LoadScene ("game-offline");
	}

	public void shareImage(){
		// Runs only on a device, because the coroutine uses Android Java classes.
		if (!Application.isEditor)
			StartCoroutine (shareImageRoutine ());
	}

	/// <summary>
	/// Waits for the end of the frame so the filled results panel is rendered. It then checks once
	/// per frame until winning.png exists under persistentDataPath.
	/// </summary>
	public IEnumerator TakeSnapshot()
	{
		yield return new WaitForEndOfFrame ();
		Application.CaptureScreenshot ("winning.png");
		string dest = Path.Combine(Application.persistentDataPath, "winning.png");
		FileInfo file = new FileInfo(dest);
		while (file == null || !file.Exists)
		{
			yield return null;
			file = new FileInfo(dest);
		}
	}

	/// <summary>
	/// Builds an Android ACTION_SEND intent that carries winning.png as a PNG stream, puts the
	/// winner's name in the subject and title, and opens a chooser from the current Unity activity.
	/// </summary>
	public IEnumerator shareImageRoutine(){
		yield return new WaitForEndOfFrame ();

		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

		AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
		AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", Path.Combine(Application.persistentDataPath, "winning.png"));
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);

		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "image/png");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), wonPlayername + " Won!");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), wonPlayername + " Won!");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "\nDownload Ludo Lite now, https://play.google.com/store/apps/details?id=com.caldero.ludolite&hl=en");

		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", intentObject, "Share Via");
		currentActivity.Call ("startActivity", jChooser);
	}

	bool isInterstitialLoaded;
	/// <summary>
	/// Creates the interstitial and subscribes HandleOnLoaded only once, but loads a new request on
	/// every call.
	/// </summary>
	void requestInterstitial()
	{
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Initialize an InterstitialAd.
		if (interstitialAd == null) {
			interstitialAd = new InterstitialAd (INTERSTITIAL_ID);
			interstitialAd.OnAdLoaded += HandleOnLoaded;
		}
		// Load the interstitial with the request.
		interstitialAd.LoadAd (request);
	}

	/// <summary>
	/// Sets the flag that TaskOnClick checks before showing the ad.
	/// </summary>
	public void HandleOnLoaded(object sender, EventArgs args)
	{
		isInterstitialLoaded = true;
	}
}
