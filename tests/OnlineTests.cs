// The online jobs (J20-J28) and the rules they rest on, through the scripts as the example joins
// them, with remote players played by the example's `remote` commands. Ann is this device. Places
// near home are set on the gotis' fields; Ann's rolls come from seeds whose first roll is known.
using System;
using System.IO;
using System.Threading;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test rebuilds the game through Run and reads global state such as PhotonNetwork,
/// Engine.sceneName, PlayerPrefs and static settings, so tests must not overlap; Run.cs turns off
/// xUnit's parallel runs for the assembly. xUnit makes a new instance of this class for each fact,
/// so the constructor and Dispose bracket every test.
/// </summary>
public class OnlineTests : IDisposable
{
    /// <summary>
    /// Runs before each fact. Replacing PlayGamesPlatform.Instance drops whatever platform object
    /// an earlier test left behind.
    /// </summary>
    public OnlineTests()
    {
        // The network on, nobody signed in, and a player without scores, whatever ran before.
        Application.networkOn = true;
        Social.Active = null;
        PlayGamesPlatform.Instance = new PlayGamesPlatform();
        // Format "N" gives the Guid's 32 hex digits with no hyphens, so each test gets a display
        // name that no earlier test used.
        PlayGamesLocalUser.displayName = "tester" + Guid.NewGuid().ToString("N");
    }

    /// <summary>
    /// xUnit calls this after each fact, also when the fact fails, so the next test does not
    /// inherit a network switched off by "network off" or a signed-in user; the display name
    /// returns to the fixed "LocalPlayer".
    /// </summary>
    public void Dispose()
    {
        Application.networkOn = true;
        Social.Active = null;
        PlayGamesPlatform.Instance = new PlayGamesPlatform();
        PlayGamesLocalUser.displayName = "LocalPlayer";
    }

    /// <summary>In the lobby as Ann.</summary>
    static Run lobby()
    {
        Run run = new Run();
        // The name is stored before openOnlineMode is tapped, so the lobby finds one; without it a
        // "playerNNNNN" profile is made, as profileIsMadeOnFirstRunAndEdited shows.
        PlayerPrefs.SetString(GooglePlayManager.PLAYER_NAME_KEY, "Ann");
        // With the network on, two seconds are enough for the lobby to come online, as J20 checks.
        return run.type("network on", "tap openOnlineMode", "wait 2");
    }

    /// <summary>Ann's room with the remote players ("NAME COLOUR POSITION") in it, started by Ann.</summary>
    static Run hosted(params string[] joins)
    {
        Run run = lobby().type("tap createRoomButton", "tap createRoom");
        // The position in each "remote join NAME COLOUR POSITION" decides turn order, not the join
        // order (see turnsGoBySeat).
        foreach (string j in joins) run.type("remote join " + j);
        // Starting needs at least two players, so hosted() with no joins leaves Ann in the waiting
        // room with no game started.
        return run.type("tap startGameButton", "wait 0.1");
    }

    /// <summary>Ann in Carol's room 123456, where Carol is yellow.</summary>
    static Run joined()
    {
        // Carol holds seat 0 in yellow, so Ann is seated red with position 2, as J22 checks;
        // nothing starts until a "remote start".
        return lobby().type("remote create 123456 Carol yellow 0", "tap joinRoomInputButton",
            "type joinRoomInputField 123456", "tap joinRoom");
    }

    /// <summary>Ann rolls n (a seed whose first roll is n), and the move, if any, ends.</summary>
    static Run roll(Run run, int n)
    {
        // Tries seeds 1, 2, 3 and so on until a System.Random built from the seed gives n as its
        // first Next(1, 7), which always lies in 1 to 6; only such n can end the search.
        int seed = 1;
        while (new System.Random(seed).Next(1, 7) != n) seed++;
        // Tapping Ann's object rolls her die; the three seconds let a move, or the passing of the
        // turn, finish before the caller checks.
        return run.type("seed " + seed, "tap Ann", "wait 3");
    }

    /// <summary>
    /// Looked up on every read, so it gives the NetworkManager of the scene now loaded;
    /// FindObjectOfType returns null when there is none, and reading a member then throws.
    /// </summary>
    static NetworkManager manager { get { return UnityEngine.Object.FindObjectOfType<NetworkManager>(); } }

    /// <summary>
    /// False when no object has that name; activeInHierarchy is false when the object or any parent
    /// is inactive, so a child of a hidden panel counts as not shown.
    /// </summary>
    static bool shown(Run run, string name)
    {
        GameObject go = run.find(name);
        return go != null && go.activeInHierarchy;
    }

    /// <summary>
    /// Throws if the object is missing or has no Text component.
    /// </summary>
    static string text(Run run, string name) { return run.get<Text>(name).text; }

    /// <summary>
    /// GameObject.Find sees only active objects, so the goti must be active.
    /// </summary>
    static GotiNetworked goti(string name) { return GameObject.Find(name).GetComponent<GotiNetworked>(); }

    /// <summary>Puts a goti `moves` steps from its start square, as walking there would.</summary>
    static void place(string name, int moves)
    {
        GotiNetworked g = goti(name);
        // The colour's index in Board.colours picks its start square from Board.starts.
        int start = Board.starts[Array.IndexOf(Board.colours, g.color)];
        g.isOpen = true;
        g.totalMoves = moves;
        // reached is true only at exactly 56 moves; place() changes no player counters.
        g.reached = moves == 56;
        // Counts on from the start square round a ring kept in 1 to 52: with a start of 14 and 40
        // moves, (13 + 40) % 52 + 1 = 2.
        g.currentCubeNumber = (start - 1 + moves) % 52 + 1;
        // Exactly 56 picks "<colour>-final"; 51 to 55 pick a colour-named square, such as "red5"
        // for a red goti on currentCubeNumber 5; up to 50 it is the plain number. The object must
        // exist, or the next line throws.
        g.GO = GameObject.Find(moves == 56 ? g.color + "-final" : moves > 50 ? g.color + g.currentCubeNumber : "" + g.currentCubeNumber);
        g.transform.position = g.GO.transform.position;
    }

    /// <summary>Three of a colour's gotis home, the fourth `left` steps from it.</summary>
    static void nearHome(string colour, int left)
    {
        for (int k = 1; k <= 3; k++) place(colour + "_" + k, 56);
        place(colour + "_4", 56 - left);
        // Because place() records no arrivals, the count of three is set here through the first
        // goti's player; rolling exactly `left` then brings the fourth goti home, as J26 does with
        // 3.
        goti(colour + "_1").player.reachedCount = 3;
    }

    [Fact]
    public void connectingFailsOfflineRetriesAndGivesUpAfterTenSeconds() // J20
    {
        // A bare Run with the network off, so connecting has failed by the end of the two seconds.
        Run run = new Run().type("network off", "tap openOnlineMode", "wait 2");
        Assert.Equal("Failed to connect", text(run, "statusText"));
        Assert.Equal("offline", run.get<Image>("statusImage").sprite.name);
        Assert.True(shown(run, "retryButton"));
        Assert.False(shown(run, "createRoomButton"));

        // The retry shows "Connecting..." at once, before the wait lets it succeed.
        run.type("network on", "tap retryButton");
        Assert.Equal("Connecting...", text(run, "statusText"));
        run.type("wait 2");
        Assert.Equal("online", run.get<Image>("statusImage").sprite.name);
        Assert.False(shown(run, "statusText"));
        Assert.True(shown(run, "createRoomButton") && shown(run, "joinRoomInputButton") && shown(run, "editProfileButton"));
        // Leaving for the select screen also disconnects from Photon.
        run.type("tap gotoSelectScreen");
        Assert.Equal("selectmode", Engine.sceneName);
        Assert.False(PhotonNetwork.connected);

        // Unreachable for 10 s: in the lobby the connection is retried, in a game the player goes home.
        run = lobby().type("network off", "wait 9.5");
        // At 9.5 s offline the lobby still shows no status; by 10.1 s the retry has begun, and a
        // second later it has failed.
        Assert.False(shown(run, "statusText"));
        run.type("wait 0.6");
        Assert.Equal("Connecting...", text(run, "statusText"));
        run.type("wait 1");
        Assert.Equal("Failed to connect", text(run, "statusText"));
        // 10.1 s is just past the limit, so the game is over by the check.
        hosted("Bob red 2").type("network off", "wait 10.1");
        Assert.Equal("selectmode", Engine.sceneName);
        Assert.False(PhotonNetwork.inRoom);
    }

    [Fact]
    public void createOpensTheWaitingRoomWithTheCodeAndTheOwnSeat() // J21
    {
        Run run = lobby().type("tap createRoomButton");
        string code = text(run, "roomNameHolder");
        // Six digits with no leading zero, so codes run from 100000 to 999999.
        Assert.Matches("^[1-9][0-9]{5}$", code);
        run.type("tap createRoom", "tap shareRoom", "wait 0.1");
        Assert.Equal(code, PhotonNetwork.room.Name);
        Assert.Equal(code, text(run, "roomNumberText"));
        Assert.True(shown(run, "waitingPlayerPanel"));
        // The creator takes the first menu slot, in yellow; the second reads "WAiting...", spelled
        // so, until someone joins.
        Assert.Equal("yellow", run.get<Image>("playerMenu1/goti").sprite.name);
        Assert.Equal("Ann", text(run, "playerMenu1/Text"));
        Assert.Equal("WAiting...", text(run, "playerMenu2/Text"));
        Assert.Equal(OnlineScene.spawn("yellow"), run.find("Ann").transform.position);
        Assert.True(run.printed("Enter room id " + code + " to play ludo with me"));
    }

    [Fact]
    public void joiningSeatsOnTheFirstFreeColour() // J22
    {
        Run run = joined();
        Assert.Equal("123456", text(run, "roomNumberText"));
        Assert.Equal("Carol", text(run, "playerMenu1/Text"));
        Assert.Equal("red", run.get<Image>("playerMenu2/goti").sprite.name);
        Assert.Equal("Ann", text(run, "playerMenu2/Text"));
        // Ann's position is kept as a Photon custom property of her player.
        Assert.Equal(2, PhotonNetwork.player.CustomProperties["position"]);
        Assert.True(shown(run, "Carol") && shown(run, "Ann"));
        // Only the room's creator gets a start button.
        Assert.False(shown(run, "startGameButton"));
    }

    [Fact]
    public void waitingRoomStartsWithTwoAndFreesALeaversSeat() // J23
    {
        Run run = lobby().type("tap createRoomButton", "tap createRoom");
        // With one player the button is present but not interactable and shows its disabled text.
        Assert.False(run.get<Button>("startGameButton").interactable);
        Assert.True(shown(run, "startGameButton/disabledText"));
        run.type("remote join Bob red 2");
        Assert.True(run.get<Button>("startGameButton").interactable);
        Assert.True(shown(run, "startGameButton/Text"));
        Assert.False(shown(run, "startGameButton/disabledText"));
        Assert.Equal("Bob", text(run, "playerMenu2/Text"));

        // Bob leaving frees seat 2 and disables the start again.
        run.type("remote leave Bob");
        Assert.Equal("WAiting...", text(run, "playerMenu2/Text"));
        Assert.False(run.get<Button>("startGameButton").interactable);

        // The 1.1 s wait covers leaving the room before the checks; leaving also sets
        // ROOM_LEFT_KEY true on Ann's properties.
        run.type("tap closeWaitingPanel", "wait 1.1");
        Assert.False(PhotonNetwork.inRoom);
        Assert.Equal(true, PhotonNetwork.player.CustomProperties[NetworkManager.ROOM_LEFT_KEY]);
        Assert.False(shown(run, "waitingPlayerPanel"));
        Assert.True(shown(run, "createRoomButton"));
    }

    [Fact]
    public void playRollsMovesCapturesAndPausesByTheRules() // J24
    {
        // Carol, the creator, starts; yellow on seat 0 moves first, and only the local player's
        // object shows a chat box.
        Run run = joined().type("remote start", "wait 0.1");
        Assert.True(manager.gameStarted);
        Assert.True(shown(run, "yellowArrow"));
        Assert.True(shown(run, "Carol/turntimer"));
        Assert.True(shown(run, "Ann/chatBox"));
        Assert.False(shown(run, "Carol/chatBox"));
        Assert.Equal("Carol", text(run, "Canvas/yellow-name-holder"));
        Assert.Equal("Ann", text(run, "Canvas/red-name-holder"));

        // A six opens Carol's goti and rolls again; a 3 lands on Ann's goti at square 4.
        place("red_1", 29);
        run.type("remote roll Carol 6", "wait 0.4", "remote move Carol yellow_1", "wait 1");
        Assert.Equal(Board.square(1), run.find("yellow_1").transform.position);
        // After a six the turn stays with yellow.
        Assert.True(shown(run, "yellowArrow"));
        run.type("remote roll Carol 3", "wait 1.5");
        Assert.Equal("3_3", run.get<SpriteRenderer>("Carol").sprite.name);
        // killed is already set when the hit lands; the three seconds after let red_1 walk back to
        // its home cube, closed again.
        Assert.True(goti("red_1").killed);
        run.type("wait 3");
        Assert.Equal(goti("red_1").homeCube.transform.position, run.find("red_1").transform.position);
        Assert.False(goti("red_1").isOpen);
        // After the capture the turn is still yellow's; the following 2 passes it to Ann's red.
        Assert.True(shown(run, "yellowArrow"));

        // Ann's turn: her timer holds while the app is paused.
        run.type("remote roll Carol 2", "wait 1.5");
        Assert.True(shown(run, "redArrow"));
        run.type("pause on", "wait 2.5");
        // After 2.5 s paused the first dot is grey; 0.1 s after resuming it is green again.
        Assert.Equal("grey-dot", run.get<SpriteRenderer>("Ann/turntimer/dot1").sprite.name);
        run.type("pause off", "wait 0.1");
        Assert.Equal("green-dot", run.get<SpriteRenderer>("Ann/turntimer/dot1").sprite.name);
    }

    [Fact]
    public void leaversAreNoticedAndTheLastOneEndsTheGame() // J25
    {
        // With three players, one leaving keeps the game going and shows a note, which is gone by
        // 9.1 s.
        Run run = hosted("Bob red 2", "Carol green 1").type("remote leave Carol");
        Assert.Equal("Carol has left!", text(run, "playerLeftName"));
        run.type("wait 9.1");
        Assert.False(shown(run, "playerLeftNotif"));
        run.type("remote leave Bob");
        // With Bob gone Ann is alone, so the left panel opens in place of a note.
        Assert.True(shown(run, "playerLeftPanel"));
        run.type("tap closePlayerLeftPanel", "wait 1");
        Assert.Equal("selectmode", Engine.sceneName);
        Assert.False(PhotonNetwork.inRoom);

        run = lobby().type("back");
        Assert.False(shown(run, "exitGamePanel"));
        // In the lobby "back" opens no exit dialog; in a game it does, and quitting from it shows
        // an interstitial ad and leaves the room.
        run = hosted("Bob red 2").type("back");
        Assert.True(shown(run, "exitGamePanel"));
        run.type("tap closeAndQuitGame", "wait 0.1");
        Assert.True(run.printed("ad interstitial shown"));
        Assert.Equal("selectmode", Engine.sceneName);
        Assert.False(PhotonNetwork.inRoom);
    }

    [Fact]
    public void twoPlayerRankingScoresSharesAndGoesHome() // J26
    {
        // connectButton signs in first so the end of the game can report a score.
        Run run = lobby().type("tap connectButton", "tap createRoomButton", "tap createRoom", "remote join Bob red 2",
            "tap startGameButton", "wait 0.1");
        // Ann, on seat 0, rolls first; a 3 with no goti open passes the turn to Bob.
        roll(run, 3);
        nearHome("red", 3);
        // Red's last goti is three steps from home, so Bob's 3 finishes red; with two players that
        // ends the game and Ann is placed second.
        run.type("remote roll Bob 3", "wait 3");
        Assert.True(shown(run, "BoardOverPanel"));
        Assert.Equal("Bob", text(run, "BoardOverPanel/firstplace-name"));
        Assert.Equal("winner", text(run, "BoardOverPanel/firstplace-trophy/Text"));
        Assert.Equal("red-won-circle", run.get<Image>("firstplaceImage").sprite.name);
        Assert.Equal("Ann", text(run, "BoardOverPanel/secondplace-name"));
        Assert.Equal("looser", text(run, "BoardOverPanel/secondplace-trophy/Text"));
        Assert.False(shown(run, "thirdplaceImage"));
        Assert.Equal("trophy1", run.get<SpriteRenderer>("Bob/trophyObject").sprite.name);
        // The result picture is saved into the run's data folder as winning.png.
        Assert.True(File.Exists(Path.Combine(run.data, "winning.png")));

        run.type("tap shareImage", "wait 0.1");
        Assert.True(run.printed("SUBJECT=[Bob Won!]"));
        run.type("tap gotoHome");
        Assert.Equal("selectmode", Engine.sceneName);
        run.type("tap openOnlineMode", "wait 2");
        // Bob won, so Ann's device, the master's, reports no score.
        Assert.Equal("0", text(run, "scroreText"));
    }

    [Fact]
    public void profileIsMadeOnFirstRunAndEdited() // J27
    {
        // A Run without lobby() stores no name, so the first visit makes a profile.
        Run run = new Run().type("tap openOnlineMode", "wait 2");
        string name = PlayerPrefs.GetString(GooglePlayManager.PLAYER_NAME_KEY);
        Assert.Matches("^player[0-9]{5}$", name);
        // "player" plus five digits is 11 characters; the label shows the first 8 and "..", so
        // "player12345" becomes "player12..".
        Assert.Equal(name.Substring(0, 8) + "..", text(run, "playNameText"));
        Assert.NotEmpty(PlayerPrefs.GetString(GooglePlayManager.IMAGE_DATA));

        run.type("tap editProfileButton");
        Assert.Equal(name, run.get<InputField>("nameInputField").text);
        run.type("tap nextImage");
        Assert.StartsWith("randomprofile", run.get<RawImage>("profileImage").texture.name);
        // A blank name is refused: the panel stays open and the stored name is unchanged.
        run.type("type nameInputField  ", "tap saveAndClose", "wait 1.1");
        Assert.True(shown(run, "editProfilePanel"));
        Assert.Equal(name, PlayerPrefs.GetString(GooglePlayManager.PLAYER_NAME_KEY));

        run.type("type nameInputField Annabel", "tap saveAndClose", "wait 1.1");
        Assert.False(shown(run, "editProfilePanel"));
        Assert.Equal("Annabel", text(run, "playNameText"));
        // A new Run on the same data folder shows the saved name, so the edit survives a restart.
        Assert.Equal("Annabel", new Run(run.data).type("tap openOnlineMode", "wait 2").get<Text>("playNameText").text);
    }

    [Fact]
    public void connectSignsInAndShowsTheScore() // J28
    {
        Run run = lobby();
        Assert.True(shown(run, "connectButton"));
        Assert.False(shown(run, "scoreHeaderText"));
        // Offline, sign-in prints "Login failed" and leaves the button in place.
        run.type("network off", "tap connectButton");
        Assert.True(run.printed("Login failed"));
        Assert.True(shown(run, "connectButton"));
        run.type("network on", "tap connectButton");
        // Signed in, the button gives way to the score header, and a new player's score is 0.
        Assert.False(shown(run, "connectButton"));
        Assert.True(shown(run, "scoreHeaderText"));
        Assert.Equal("0", text(run, "scroreText"));
    }

    [Fact]
    public void turnsGoBySeat()
    {
        // Bob (red) joined before Carol (green), yet green's seat 1 comes before red's 2.
        Run run = hosted("Bob red 2", "Carol green 1");
        // currentPlayer holds the seat whose turn it is; Ann's yellow is seat 0.
        Assert.Equal(0, manager.currentPlayer);
        // Ann's 3 opens no goti, so the turn goes on to seat 1, then 2, then back to 0.
        roll(run, 3);
        Assert.True(shown(run, "greenArrow"));
        run.type("remote roll Carol 3", "wait 1");
        Assert.True(shown(run, "redArrow"));
        run.type("remote roll Bob 3", "wait 1");
        Assert.True(shown(run, "yellowArrow"));
    }

    [Fact]
    public void startNeedsTwoPlayersAndClosesTheRoom()
    {
        Run run = lobby().type("tap createRoomButton", "tap createRoom", "tap startGameButton");
        // Alone, the tap starts nothing.
        Assert.False(manager.gameStarted);
        run.type("remote join Carol green 1", "tap startGameButton");
        Assert.True(manager.gameStarted);
        // Starting closes the room: a later join is refused with "Game closed" and the list stays
        // at two.
        Assert.False(PhotonNetwork.room.IsOpen);
        run.type("remote join Dave blue 3");
        Assert.True(run.printed("Game closed"));
        Assert.Equal(2, PhotonNetwork.playerList.Length);
    }

    [Fact]
    public void aLeaversTurnPassesOn()
    {
        Run run = hosted("Bob red 2", "Carol green 1");
        roll(run, 3);
        Assert.Equal(1, manager.currentPlayer);
        run.type("remote leave Carol");
        // Carol leaves on her own turn at seat 1, so the turn moves to seat 2, Bob's red.
        Assert.Equal(2, manager.currentPlayer);
        Assert.True(shown(run, "redArrow"));
    }

    [Fact]
    public void theTimerPassesTheTurnAfterTwentySeconds()
    {
        Run run = hosted("Bob red 2");
        // Two pauses of 1.5 s in the turn: both are added to its 20 s.
        run.type("pause on");
        Thread.Sleep(1500);
        run.type("pause off", "pause on");
        Thread.Sleep(1500);
        run.type("pause off");
        // 1.5 + 1.5 + 19 = 22 s since the turn began; with 3 s of pauses the turn lasts 23 s, so
        // at about 22.1 s it is still yellow's and 1.5 s later red's, seat 2.
        Thread.Sleep(19000);
        run.type("wait 0.1");
        Assert.True(shown(run, "yellowArrow"));
        Thread.Sleep(1500);
        run.type("wait 0.1");
        Assert.True(shown(run, "redArrow"));
        Assert.Equal(2, manager.currentPlayer);
    }

    [Fact]
    public void aFinishedSeatGetsNoMoreTurnsEvenAfterALeaver()
    {
        Run run = hosted("Bob red 2", "Carol green 1", "Dave blue 3");
        roll(run, 3);
        run.type("remote roll Carol 3", "wait 1");
        nearHome("red", 2);
        run.type("remote roll Bob 2", "wait 3");
        // Bob's 2 brings red's last goti home, so seat 2 drops out of the turn list, which moves
        // on to blue.
        Assert.Equal(new object[] { 0, 1, 3 }, manager.playing.ToArray());
        Assert.True(shown(run, "blueArrow"));
        // Dave leaves on his turn; rebuilding the turn list must leave Bob out.
        run.type("remote leave Dave");
        Assert.Equal(new object[] { 0, 1 }, manager.playing.ToArray());
        roll(run, 3);
        run.type("remote roll Carol 3", "wait 1");
        // A round later the turn is back with yellow, having skipped red.
        Assert.True(shown(run, "yellowArrow"));
        Assert.False(shown(run, "redArrow"));
    }

    [Fact]
    public void threePlayerRankingKeepsTheFirstFinisherOnTheBoard() // and J28's reported score
    {
        Run run = lobby().type("tap connectButton", "tap createRoomButton", "tap createRoom", "remote join Bob red 2",
            "remote join Carol green 1", "tap startGameButton", "wait 0.1");
        // Yellow needs exactly 4 and Ann's seeded roll is 4, so Ann finishes first.
        nearHome("yellow", 4);
        roll(run, 4);
        // With three players one finisher does not end the game: the scene stays, Ann gets
        // trophy1, and green plays on.
        Assert.Equal("game-online-new", Engine.sceneName);
        Assert.False(shown(run, "BoardOverPanel"));
        Assert.Equal("trophy1", run.get<SpriteRenderer>("yellow-trophy").sprite.name);
        Assert.True(shown(run, "greenArrow"));

        run.type("remote roll Carol 3", "wait 1");
        nearHome("red", 5);
        // Bob's 5 finishes red, which ends the game with Ann first, Bob second and Carol last.
        run.type("remote roll Bob 5", "wait 3");
        Assert.True(shown(run, "BoardOverPanel"));
        Assert.Equal("Ann", text(run, "BoardOverPanel/firstplace-name"));
        Assert.Equal("Bob", text(run, "BoardOverPanel/secondplace-name"));
        Assert.Equal("Carol", text(run, "BoardOverPanel/thirdplace-name"));
        Assert.Equal("looser", text(run, "BoardOverPanel/thirdplace-trophy/Text"));
        Assert.Equal("green-won-circle", run.get<Image>("thirdplaceImage").sprite.name);
        Assert.False(shown(run, "fourthPlaceImage"));
        run.type("tap gotoHome", "tap openOnlineMode", "wait 2");
        // Ann finished first while signed in, so her score reads 1, against 0 after the loss in
        // J26.
        Assert.Equal("1", text(run, "scroreText"));
    }

    [Fact]
    public void joinErrors()
    {
        Run run = lobby().type("tap joinRoomInputButton", "tap joinRoom");
        // Joining with an empty id and with an unknown id each show an error; closing the panel
        // takes the 1.1 s wait.
        Assert.Equal("Please input room id", text(run, "errorText"));
        run.type("type joinRoomInputField 999999", "tap joinRoom");
        Assert.Equal("No Such Room OR Game started", text(run, "errorText"));
        run.type("tap closeJoinGamePanel", "wait 1.1");
        Assert.False(shown(run, "joinRoomPanel"));

        // A room whose game has started is closed.
        run = joined().type("remote start", "wait 0.1", "back", "tap closeAndQuitGame", "tap openOnlineMode", "wait 2",
            "tap joinRoomInputButton", "type joinRoomInputField 123456", "tap joinRoom");
        // After quitting her started game in Carol's room, Ann's rejoin to 123456 gets the
        // unknown-room error and prints "Game closed".
        Assert.Equal("No Such Room OR Game started", text(run, "errorText"));
        Assert.True(run.printed("Game closed"));
    }
}
