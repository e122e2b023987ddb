using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One colour on the player-selection screen. A tap cycles person, computer, not playing; the name
/// box shows only for a person.
/// </summary>
public class SelectPlayerBlock : MonoBehaviour {

	public string playerColor;
	public bool isPlaying = true;
	public bool isPerson = true;
	public bool isComputer = false;
	public InputField childInputBox;

	// Use this for initialization
	void Start () {
		// LevelHandler stores 0 person, 1 computer, 2 not playing under the colour.
		setState (PlayerPrefs.GetInt (playerColor, 0));
	}

	/// <summary>
	/// Called by the block's Button.
	/// </summary>
	public void changeState () {
		if (isPerson) {
			setState (1);
		} else if (isComputer) {
			setState (2);
		} else {
			setState (0);
		}
	}

	void setState (int state) {
		isPlaying = state != 2;
		isComputer = state == 1;
		// Any other stored value counts as a person.
		isPerson = isPlaying && !isComputer;
		if (childInputBox != null) {
			childInputBox.gameObject.SetActive (isPerson);
		}
	}
}
