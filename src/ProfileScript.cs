/*
 * Shows the signed-in player's leaderboard score, or a connect button when nobody is signed in.
 * Awake hides both, Start picks one, and connectToGoogle signs in and then loads the score.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class ProfileScript : MonoBehaviour
{
    public GameObject connectButton;
    public Text scoreHeaderText;
    public Text scroreText;

    void Awake()
    {
        connectButton.SetActive(false);
        scoreHeaderText.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {

        if (Social.localUser.authenticated)
        {

            loadScore();
        }
        else
        {
            connectButton.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void loadScore()
    {
        ILeaderboard leaderBoard = PlayGamesPlatform.Instance.CreateLeaderboard();
        leaderBoard.id = NetworkManager.LEADERBOARD_ID;
        // Filtering to the local user's id leaves only that player's entry.
        leaderBoard.SetUserFilter(new string[] { Social.localUser.id });
        leaderBoard.LoadScores((ok) =>
        {
            if (ok)
            {

                if (leaderBoard.scores.Length > 0)
                {

                    // If several scores come back, the last one's text is what stays shown.
                    foreach (IScore i in leaderBoard.scores)
                    {
                        scroreText.text = i.formattedValue;
                    }
                }
                else
                {
                    // A player with no entry yet is shown as zero.
                    scroreText.text = "0";
                }
                // The header appears only after a successful load, so a failed load leaves it
                // hidden.
                scoreHeaderText.gameObject.SetActive(true);
            }

        });

    }

    public void connectToGoogle()
    {

        // Makes Play Games the Social platform before authenticating through it.
        PlayGamesPlatform.Activate();

        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {

                    connectButton.SetActive(false);
                    loadScore();
                }
                else
                {
                    // The button stays visible so the player can retry.
                    connectButton.SetActive(true);
                    Debug.Log("Login failed");
                }
            });
        }
        else
        {
            loadScore();
        }



    }
}
