// The offline game (game-offline): the shared board, MainBoard on `holder` with its panels, the
// name entry and results paths that it finds, and one Dice a colour.
using UnityEngine;
using UnityEngine.UI;

public static class OfflineScene
{
    public static void build()
    {
        Board.build(false);

        GameObject canvas = Build.obj("Canvas");
        MainBoard board = Build.obj("holder").AddComponent<MainBoard>();
        board.boardMusic = Build.clip("board");
        board.greenText = Build.text("greenText", canvas);
        board.yellowText = Build.text("yellowText", canvas);
        board.redText = Build.text("redText", canvas);
        board.blueText = Build.text("blueText", canvas);
        foreach (string colour in Board.colours) Build.text(colour + "-name-holder", canvas);

        // Hidden by Update while paused or over; opens the pause panel.
        board.backButton = Build.button("backButton", canvas, board.tooglePanel);
        board.alphaBGPanel = Build.inactive(Build.obj("alphaBGPanel", canvas));

        board.panel = Build.inactive(Build.obj("panel", canvas));
        Build.button("toggleSound", board.panel, () => MusicController.toggleSound());
        // As the menu's toggle does, the kept MusicController reloads its flags, so the music mutes at once.
        Build.button("toggleMusic", board.panel, () => { MusicController.toggleMusic(); MusicController.instance.checkSound = true; });
        Build.button("tooglePanel", board.panel, board.tooglePanel);

        // MainBoard.Start shows it unless replaying; the fields are found by path while it shows.
        board.nameEnterPanel = Build.panel("EnterNamePanel", canvas);
        GameObject names = Build.obj("Image", board.nameEnterPanel);
        foreach (string colour in Board.colours)
        {
            Build.obj(colour, names).AddComponent<Image>();
            Build.input(colour + "InputField", names);
        }
        board.nameEnterGoButton = Build.button("nameEnterGoButton", board.nameEnterPanel, board.enterNameAndStartGame);
        Build.button("closeEnterNamePanel", board.nameEnterPanel, board.closeEnterNamePanel);

        GameObject[] images = Build.resultsPanel(canvas);
        board.boardOverPanel = images[0].transform.parent.gameObject;
        board.firstplaceImage = images[0];
        board.secondplaceImage = images[1];
        board.thirdplaceImage = images[2];
        board.fourthPlaceImage = images[3];
        Build.button("replayGame", board.boardOverPanel, board.replayGame);
        Build.button("TaskOnClick", board.boardOverPanel, board.TaskOnClick);
        Build.button("shareImage", board.boardOverPanel, board.shareImage);

        GameObject[] dice = new GameObject[4];
        for (int c = 0; c < 4; c++) dice[c] = makeDice(c);
        board.dice1 = dice[0];
        board.dice2 = dice[1];
        board.dice3 = dice[2];
        board.dice4 = dice[3];
    }

    /// <summary>One colour's dice, off the track, with its arrow, its hidden trophy and its gotis.</summary>
    static GameObject makeDice(int c)
    {
        string colour = Board.colours[c];
        Vector3 p = Board.dicePlace(c);
        GameObject go = Build.obj(colour + "-dice", null, p.x, p.y);
        go.AddComponent<SpriteRenderer>().sprite = Build.sprite("1_1");
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Animator>();
        Dice dice = go.AddComponent<Dice>();
        dice.dicename = go.name;
        dice.color = colour;
        dice.goti1 = GameObject.Find(colour + "_1");
        dice.goti2 = GameObject.Find(colour + "_2");
        dice.goti3 = GameObject.Find(colour + "_3");
        dice.goti4 = GameObject.Find(colour + "_4");
        dice.playerHomeCube = GameObject.Find("" + Board.starts[c]);
        dice.diceArrow = Build.obj("diceArrow", go, p.x, p.y + 1);
        dice.diceArrow.AddComponent<Animator>();
        dice.trophyObject = Build.inactive(Build.obj("trophyObject", go, p.x + 1, p.y));
        dice.trophyObject.AddComponent<SpriteRenderer>();
        dice.rollClip = Build.clip("roll");
        return go;
    }
}
