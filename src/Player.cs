using UnityEngine;

/// <summary>
/// One offline player: its four gotis, home cube and turn state. Made by Dice.Start.
/// </summary>
public class Player
{
    public Goti[] scripts = new Goti[4];
    public GameObject homeCube;
    public bool canOpen;
    public int dicevalue;
    public bool currentTurn;
    // True until MainBoard.initScripts marks a colour nobody plays; Goti and Dice destroy themselves
    // once it is false.
    public bool isPlaying = true;
    public bool reachedAll;
    public int reachedCount;
    public int wonPosition;
    public bool isComputer;
    // True so a computer can pick its first goti; cleared while its chosen goti moves.
    public bool hasComputerRun = true;
    public string playerName;

    // Set by a roll, cleared when the move ends or the turn passes.
    private bool canRun;

    public Player(GameObject goti1, GameObject goti2, GameObject goti3, GameObject goti4, GameObject homeCube)
    {
        scripts [0] = goti1.GetComponent<Goti>();
        scripts [1] = goti2.GetComponent<Goti>();
        scripts [2] = goti3.GetComponent<Goti>();
        scripts [3] = goti4.GetComponent<Goti>();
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
