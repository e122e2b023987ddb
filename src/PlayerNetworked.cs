using UnityEngine;

/// <summary>
/// One online player: its four gotis, home cube and roll state. Made by DiceNetworked.Start; whose
/// turn it is lives in NetworkManager.currentPlayer.
/// </summary>
public class PlayerNetworked
{
    public GotiNetworked[] scripts = new GotiNetworked[4];
    public GameObject homeCube;
    public bool canOpen;
    public int dicevalue;
    public bool isPlaying = true;
    public bool reachedAll;
    public int reachedCount;

    // Set by a roll, cleared when the move ends or the turn passes.
    private bool canRun;

    public PlayerNetworked(GameObject goti1, GameObject goti2, GameObject goti3, GameObject goti4, GameObject homeCube)
    {
        scripts [0] = goti1.GetComponent<GotiNetworked>();
        scripts [1] = goti2.GetComponent<GotiNetworked>();
        scripts [2] = goti3.GetComponent<GotiNetworked>();
        scripts [3] = goti4.GetComponent<GotiNetworked>();
        for (int i = 0; i < 4; i++) {
            scripts [i].player = this;
        }
        this.homeCube = homeCube;
    }

    public bool isCanRun()
    {
        return canRun;
    }

    public void enableCanRun()
    {
        canRun = true;
    }

    public void resetCanRun()
    {
        canRun = false;
    }
}
