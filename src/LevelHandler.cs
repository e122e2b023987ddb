/*
 * Drives the player-selection screen. Each frame it scans every SelectPlayerBlock and enables the
 * start button only when more than one block is playing and at least one is a person. On click it
 * rebuilds the shared PlayersHolder.playerList from the playing blocks, stores each color's choice
 * in PlayerPrefs and loads the offline game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PlayerPropsNameSpace;

public class LevelHandler : MonoBehaviour {

	public Button button;
	/// <summary>
	/// Set by TaskOnClick so that Update stops rescanning the blocks once the scene load has begun.
	/// </summary>
	bool started = false;
	public Text errorText;

	// Use this for initialization
	void Start () {
		button.onClick.AddListener(TaskOnClick);
		button.interactable = true;
	}

	public void rateus(){
		Application.OpenURL("market://details?id=com.caldero.ludolite");
	}

	public void emailUs(){
		string email = "mailto:feedback@mail.example?subject=Ludo%20Lite%20Suggestion";
		Application.OpenURL(email);
	}

	// Update is called once per frame
	void Update () {
		bool anyHuman = false;
		if (started) {
			return;
		}
		int playingCount = 0;
		SelectPlayerBlock[] blocks = (SelectPlayerBlock[]) FindObjectsOfType (typeof(SelectPlayerBlock));
		foreach (SelectPlayerBlock block in blocks) {
			if (block.isPlaying) {
				playingCount++;
			}
			if (block.isPerson) {
				anyHuman = true;
			}
		}
		if (button != null) {
			if (playingCount > 1 && anyHuman) {
				button.interactable = true;
			} else {
				errorText.gameObject.SetActive (false);
				button.interactable = false;
			}
		}
	}

	/// <summary>
	/// Encodes a block's choice for PlayerPrefs: 2 when not playing, 1 for a computer, and 0 for
	/// any other playing block.
	/// </summary>
	int getPref(SelectPlayerBlock block){
		if (!block.isPlaying) {
			return 2;
		} else {
			if (block.isComputer) {
				return 1;
			} else {
				return 0;
			}
		}
	}

	public void TaskOnClick() {
		PlayersHolder.playerList.Clear ();
		SelectPlayerBlock[] blocks = (SelectPlayerBlock[]) FindObjectsOfType (typeof(SelectPlayerBlock));
		foreach (SelectPlayerBlock block in blocks) {
			if (block.isPlaying) {
				PlayerProps props = new PlayerProps ();
				props.color = block.playerColor;
				props.isPlaying = true;
				// Stored under the color name. For example, a playing computer block writes 1, and
				// the else branch writes 2 for blocks that sit out.
				PlayerPrefs.SetInt (block.playerColor, getPref (block));
				PlayerPrefs.Save ();
				if (block.isComputer) {
					props.isComputer = true;
					props.playerName = "Computer";
				}
				if (block.isPerson) {
					props.isHuman = true;
					// A person's name is taken from the block's input box text. A block with
					// neither flag set gets no name here.
					props.playerName = block.childInputBox.textComponent.text; 
				}
				PlayersHolder.playerList.Add (props);
			} else {
				PlayerPrefs.SetInt (block.playerColor, 2);
				PlayerPrefs.Save ();
			}
		}
		started = true;
		SceneManager.LoadScene ("game-offline");
	}
}
