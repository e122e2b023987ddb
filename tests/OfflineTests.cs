// The offline game's jobs (J10-J19) and the rules they rest on, through the scripts as the example
// joins them. Positions are set on the gotis' fields; rolls come from seeds whose first roll is known.
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OfflineTests
{
    /// <summary>
    /// Path prefix for the name panel's children; each input field under it is the colour plus
    /// InputField.
    /// </summary>
    const string names = "Canvas/EnterNamePanel/Image/";
    /// <summary>
    /// Names typed for persons, by colour index, so Alice is yellow and Dan is blue.
    /// </summary>
    static readonly string[] people = { "Alice", "Bob", "Carol", "Dan" };
    /// <summary>
    /// Result rows on BoardOverPanel are these words plus place-name, so index 0 is the winner's
    /// row.
    /// </summary>
    static readonly string[] places = { "first", "second", "third", "fourth" };
    // seedFor[n]: a seed whose first roll is n.
    static readonly int[] seedFor = { 0, 14, 1, 5, 13, 0, 6 };

    /// <summary>From the menu to a started game; kinds a colour (yellow, green, red, blue): 'p' person, 'c' computer, else not playing.</summary>
    static Run game(string kinds)
    {
        Run run = new Run().type("tap openLocalMode");
        for (int c = 0; c < 4; c++)
        {
            // Colours past the end of kinds are treated as not playing.
            char k = c < kinds.Length ? kinds[c] : '-';
            // Blocks start as persons and each tap moves one along: one tap makes a computer, two
            // leave the colour out. For "cp", yellow gets one tap, green none, and red and blue
            // two each.
            for (int i = k == 'p' ? 0 : k == 'c' ? 1 : 2; i > 0; i--) run.type("tap " + Board.colours[c]);
        }
        run.type("tap button");
        // Names are typed only for persons; computers get theirs from the game, as j11 shows.
        for (int c = 0; c < kinds.Length; c++)
            if (kinds[c] == 'p') run.type("type " + names + Board.colours[c] + "InputField " + people[c]);
        return run.type("tap nameEnterGoButton");
    }

    static Goti goti(Run run, string name) { return run.get<Goti>(name); }
    /// <summary>
    /// A colour's Player is reached through its dice object.
    /// </summary>
    static Player player(Run run, string colour) { return run.get<Dice>(colour + "-dice").player; }

    /// <summary>Taps the colour's dice with the roll fixed to n.</summary>
    static void roll(Run run, string colour, int n, float wait)
    {
        // The seed is set right before the tap so the dice's first draw is n; the wait lets the
        // roll and any automatic move finish.
        run.type("seed " + seedFor[n], "tap " + colour + "-dice", "wait " + wait);
    }

    /// <summary>Sets a goti as if it had walked that many steps from its start square.</summary>
    static Goti place(Run run, string name, int moves)
    {
        Goti g = goti(run, name);
        g.isOpen = true;
        g.totalMoves = moves;
        // The goti's square is counted on from its colour's start square around the 52-square
        // track. Yellow starts on square 1, so 51 moves give (0 + 51) % 52 + 1 = 52.
        g.currentCubeNumber = (int.Parse(g.player.homeCube.name) - 1 + moves) % 52 + 1;
        // Past 50 moves the goti is on its colour's home column, named colour plus square number,
        // such as yellow52. At 56 it is on colour-final.
        g.GO = run.find(moves == 56 ? g.color + "-final" : moves > 50 ? g.color + g.currentCubeNumber : "" + g.currentCubeNumber);
        g.transform.position = g.GO.transform.position;
        // Placing at 56 also marks the goti reached and adds one to its player's reachedCount.
        if (moves == 56) { g.reached = true; g.player.reachedCount++; }
        return g;
    }

    /// <summary>Three gotis home and the fourth one step short of it.</summary>
    static void nearlyDone(Run run, string colour)
    {
        for (int i = 1; i <= 3; i++) place(run, colour + "_" + i, 56);
        // A roll of 1 then finishes the player.
        place(run, colour + "_4", 55);
    }

    static void at(Run run, Goti g, string square)
    {
        // Only x and y are compared, to three decimals; z is ignored.
        Assert.Equal(run.find(square).transform.position.x, g.transform.position.x, 3);
        Assert.Equal(run.find(square).transform.position.y, g.transform.position.y, 3);
    }

    [Fact]
    public void j10_blocksCycleAndStartStoresTheChoice()
    {
        // One tap makes yellow a computer; two taps each leave red and blue out, and green stays a
        // person.
        Run run = new Run().type("tap openLocalMode", "tap yellow", "tap red", "tap red", "tap blue", "tap blue");
        Button start = run.get<Button>("button");
        Assert.True(run.get<SelectPlayerBlock>("yellow").isComputer);
        Assert.False(run.find("yellowInputField").activeSelf);
        Assert.True(start.interactable);
        // Green's taps cycle it to computer, then out, then back to person; start is disabled with
        // no person and with a single player.
        run.type("tap green");
        Assert.False(start.interactable);   // no person
        run.type("tap green");
        Assert.False(start.interactable);   // one playing
        run.type("tap green", "tap rateus", "tap emailUs", "tap button");
        Assert.True(run.printed("open market://details?id=com.caldero.ludolite") && run.printed("open mailto:"));
        Assert.Equal("game-offline", Engine.sceneName);
        Assert.Equal(2, PlayersHolder.playerList.Count);
        // A new run over the same data shows the saved choice again.
        Run again = new Run(run.data).type("tap openLocalMode");
        Assert.True(again.get<SelectPlayerBlock>("yellow").isComputer);
        Assert.False(again.get<SelectPlayerBlock>("red").isPlaying);
        Assert.True(again.get<SelectPlayerBlock>("green").isPerson);
    }

    [Fact]
    public void j11_namesAreEnteredOrGiven()
    {
        Run run = new Run().type("tap openLocalMode", "tap green", "tap red", "tap red", "tap blue", "tap blue", "tap button");
        // Green, tapped once, is a computer with a numbered name and a locked field. Red and blue
        // are out of play: they show None, are locked and are dimmed to half alpha.
        Assert.Equal("Computer 1", run.get<InputField>(names + "greenInputField").text);
        Assert.False(run.get<InputField>(names + "greenInputField").interactable);
        Assert.Equal("None", run.get<InputField>(names + "redInputField").text);
        Assert.False(run.get<InputField>(names + "blueInputField").interactable);
        Assert.Equal(0.5f, run.get<Image>(names + "blue").color.a);
        // A name of only spaces counts as empty: after a short wait the Go button is disabled.
        run.get<InputField>(names + "yellowInputField").text = "   ";
        run.type("wait 0.02");
        Assert.False(run.get<Button>("nameEnterGoButton").interactable);
        // Closing the panel stays on selectplayer, and tapping start opens it again.
        run.type("tap closeEnterNamePanel", "wait 1.1");
        Assert.Equal("selectplayer", Engine.sceneName);
        run.type("tap button", "type " + names + "yellowInputField Alice");
        Assert.True(run.get<Button>("nameEnterGoButton").interactable);
        run.type("tap nameEnterGoButton", "wait 0.1");
        Assert.Equal("Alice", run.get<Text>("yellow-name-holder").text);
        Assert.Equal("Computer 1", run.get<Text>("green-name-holder").text);
        // Only playing colours get a dice and gotis on the board.
        Assert.Null(run.find("red-dice"));
        Assert.Null(run.find("blue_1"));
    }

    [Fact]
    public void j12_theDiceRollsOnTheOwnTurnAndMovesOrPasses()
    {
        Run run = game("pp");
        Assert.True(run.find("yellow-dice/diceArrow").activeSelf);
        Assert.False(run.find("green-dice/diceArrow").activeSelf);
        // Green's dice is tapped out of turn, so no roll sound is printed.
        run.type("tap green-dice");
        Assert.False(run.printed("sound roll"));
        // A 2 with no open goti moves nothing and passes the turn to green.
        roll(run, "yellow", 2, 0.5f);
        Assert.Equal("2_2", run.get<SpriteRenderer>("yellow-dice").sprite.name);
        Assert.True(player(run, "green").currentTurn);
        Assert.True(run.find("green-dice/diceArrow").activeSelf);

        // The only goti that can run, tapped while the dice still rolls, moves once.
        place(run, "green_1", 1);
        // green_1, at 1 move, is the only open green goti: the 2 takes it to 3 moves just once,
        // even though it is also tapped while the dice rolls.
        run.type("seed " + seedFor[2], "tap green-dice", "tap green_1", "wait 1.5");
        Assert.Equal(3, goti(run, "green_1").totalMoves);
        Assert.True(player(run, "yellow").currentTurn);

        // With two open gotis and a 2, neither moves until one is tapped; the tap moves yellow_2
        // from 10 to 12 and the turn passes.
        place(run, "yellow_1", 0);
        place(run, "yellow_2", 10);
        roll(run, "yellow", 2, 1.5f);
        Assert.Equal(0, goti(run, "yellow_1").totalMoves);
        Assert.Equal(10, goti(run, "yellow_2").totalMoves);
        run.type("tap yellow_2", "wait 1.5");
        Assert.Equal(12, goti(run, "yellow_2").totalMoves);
        Assert.True(player(run, "green").currentTurn);
    }

    [Fact]
    public void j13_gotisOpenStepAndGoHome()
    {
        Run run = game("pp");
        Goti g = goti(run, "yellow_1");
        // A 6 opens yellow_1 onto square 1, at 0 moves, and keeps the turn.
        roll(run, "yellow", 6, 0.5f);
        run.type("tap yellow_1", "wait 1");
        Assert.True(g.isOpen);
        at(run, g, "1");
        Assert.True(player(run, "yellow").currentTurn);

        // The goti walks one square at a time: 0.4 seconds in, it has taken one of three steps,
        // and at the end it is on square 4 with the turn passed.
        roll(run, "yellow", 3, 0.4f);
        Assert.Equal(1, g.totalMoves);
        run.type("wait 1.5");
        Assert.Equal(3, g.totalMoves);
        at(run, g, "4");
        Assert.True(player(run, "green").currentTurn);

        roll(run, "green", 2, 0.5f);
        // 48 moves plus a 3 is 51, the first square of yellow's home column; 5 more make 56, home,
        // which keeps the turn.
        place(run, "yellow_1", 48);
        roll(run, "yellow", 3, 1.8f);
        at(run, g, "yellow52");
        roll(run, "green", 2, 0.5f);
        roll(run, "yellow", 5, 2.5f);
        Assert.Equal(56, g.totalMoves);
        Assert.True(g.reached);
        at(run, g, "yellow-final");
        Assert.Equal("reached1", run.get<SpriteRenderer>("yellowreachedholder").sprite.name);
        Assert.True(player(run, "yellow").currentTurn);
    }

    [Fact]
    public void aRollPast56IsUnusable()
    {
        Run run = game("pp");
        // 53 plus 4 is 57, past 56, so the tap does nothing and the turn passes.
        Goti g = place(run, "yellow_1", 53);
        roll(run, "yellow", 4, 0.5f);
        run.type("tap yellow_1", "wait 1");
        Assert.Equal(53, g.totalMoves);
        Assert.True(player(run, "green").currentTurn);
    }

    [Fact]
    public void thirdSixAndABlockedTargetAreRolledAgain()
    {
        Run run = game("pp");
        Goti g = goti(run, "yellow_1");
        // Seed 79 rolls 6, 6, 6, 3. The first 6 opens yellow_1 and the second moves it to 6. The
        // third 6 is dropped and rolled again, so the 3 takes it to 9 and the turn passes.
        run.type("seed 79", "tap yellow-dice", "wait 0.5", "tap yellow_1", "wait 1");   // 6, 6, 6, 3
        run.type("tap yellow-dice", "wait 0.5", "tap yellow_1", "wait 2.5");
        Assert.Equal(6, g.totalMoves);
        run.type("tap yellow-dice", "wait 1.8");
        Assert.True(run.printed("alread got two sixes"));
        Assert.Equal(9, g.totalMoves);
        Assert.True(player(run, "green").currentTurn);

        place(run, "green_1", 1);
        place(run, "green_2", 4);
        // green_1 is at 1 move and green_2 at 4. The 3 from seed 5 would put green_1 on green_2,
        // so the dice rolls again and shows 2, and green_1 is still at 1 move.
        run.type("seed 5", "tap green-dice", "wait 0.5");   // 3 would land on green_2, then 2
        Assert.Equal(2, player(run, "green").dicevalue);
        Assert.Equal(1, goti(run, "green_1").totalMoves);
    }

    [Fact]
    public void j14_aCaptureSendsTheGotiHomeAndGivesAnotherRoll()
    {
        Run run = game("pp");
        // yellow_1's 3 takes it from 21 to 24 moves, onto square 25, where green_1 stands after 11
        // moves of its own.
        place(run, "yellow_1", 21);
        Goti victim = place(run, "green_1", 11);
        roll(run, "yellow", 3, 1.7f);
        // Midway, the victim is closed and walking back with 1 to 10 moves left, and yellow's turn
        // waits for it.
        Assert.False(victim.isOpen);
        Assert.InRange(victim.totalMoves, 1, 10);
        Assert.False(player(run, "yellow").currentTurn);
        run.type("wait 2");
        // Once the victim is back in its yard, yellow gets the extra roll.
        Assert.Equal(0, victim.totalMoves);
        at(run, victim, "green-yard-1");
        at(run, goti(run, "yellow_1"), "25");
        Assert.True(player(run, "yellow").currentTurn);
    }

    [Fact]
    public void j15_aSafeSquareHoldsSeveralSideBySide()
    {
        Run run = game("pp");
        // Yellow's 18 + 3 = 21 moves and green's 8 moves both give square 22. Neither is sent
        // home: the two share an x, sit apart in y and are each scaled below their start size.
        Goti yellow = place(run, "yellow_1", 18);
        Goti green = place(run, "green_1", 8);
        roll(run, "yellow", 3, 1.7f);
        Assert.True(green.isOpen);
        Assert.Equal(8, green.totalMoves);
        Assert.Equal(21, yellow.totalMoves);
        Assert.Equal(yellow.transform.position.x, green.transform.position.x, 3);
        Assert.True(System.Math.Abs(yellow.transform.position.y - green.transform.position.y) > 0.3f);
        Assert.True(yellow.transform.localScale.x < yellow.startScale.x && green.transform.localScale.x < green.startScale.x);
        Assert.True(player(run, "green").currentTurn);
    }

    [Fact]
    public void j16_finishingGivesAPlaceAndTheTurnSkipsTheFinished()
    {
        Run run = game("ppp");
        nearlyDone(run, "yellow");
        // Yellow's 1 finishes its last goti, giving first place and the first trophy. With green
        // and red still playing the board goes on, and after their rolls the turn skips yellow.
        roll(run, "yellow", 1, 1);
        Assert.Equal("reached4", run.get<SpriteRenderer>("yellowreachedholder").sprite.name);
        Assert.Equal(1, player(run, "yellow").wonPosition);
        Assert.Equal("trophy1", run.get<SpriteRenderer>("yellow-dice/trophyObject").sprite.name);
        Assert.True(run.find("yellow-dice/trophyObject").activeSelf);
        Assert.False(run.get<MainBoard>("holder").boardOver);
        roll(run, "green", 2, 0.5f);
        roll(run, "red", 2, 0.5f);
        Assert.False(player(run, "yellow").currentTurn);
        Assert.True(player(run, "green").currentTurn);
    }

    [Fact]
    public void theGameEndsWhenAllButOneHaveFinished()
    {
        // For two, three and four players, all but the last colour finish in colour order; the
        // last is named looser, and the one before holds the place above.
        foreach (string kinds in new[] { "pp", "ppp", "pppp" })
        {
            Run run = game(kinds);
            MainBoard board = run.get<MainBoard>("holder");
            for (int c = 0; c < kinds.Length - 1; c++)
            {
                Assert.False(board.boardOver);
                nearlyDone(run, Board.colours[c]);
                roll(run, Board.colours[c], 1, 1);
            }
            Assert.True(board.boardOver);
            Assert.True(run.find("BoardOverPanel").activeSelf);
            string last = "Canvas/BoardOverPanel/" + places[kinds.Length - 1];
            Assert.Equal(people[kinds.Length - 1], run.get<Text>(last + "place-name").text);
            Assert.Equal("looser", run.get<Text>(last + "place-trophy/Text").text);
            Assert.Equal(people[kinds.Length - 2], run.get<Text>("Canvas/BoardOverPanel/" + places[kinds.Length - 2] + "place-name").text);
        }
    }

    [Fact]
    public void j17_aComputerRollsAndChoosesByItself()
    {
        Run run = game("cp");
        Goti chosen = place(run, "yellow_1", 4);
        Goti further = place(run, "yellow_2", 29);
        Goti victim = place(run, "green_1", 45);
        // Seed 1 rolls a 2. The computer moves yellow_1 from 4 to 6 moves onto square 7, where
        // green_1 stands after 45 moves, rather than moving yellow_2. The capture's bonus roll
        // opens yellow_3, then green plays.
        run.type("seed 1", "wait 10");   // 2 captures on square 7, then 1 opens
        Assert.Equal(6, chosen.totalMoves);
        Assert.Equal(29, further.totalMoves);
        Assert.False(victim.isOpen);
        Assert.True(goti(run, "yellow_3").isOpen);
        Assert.True(player(run, "green").currentTurn);
    }

    [Fact]
    public void aComputerTakesTheExactFinishFirst()
    {
        Run run = game("cp");
        Goti finisher = place(run, "yellow_1", 54);
        place(run, "yellow_2", 4);
        Goti victim = place(run, "green_1", 45);
        // With a 2, yellow_1 at 54 can finish while yellow_2 at 4 could capture on square 7; the
        // finish is taken and green_1 stays open.
        run.type("seed 1", "wait 3");   // 2 finishes yellow_1 or captures with yellow_2
        Assert.True(finisher.reached);
        Assert.True(victim.isOpen);
    }

    [Fact]
    public void j18_resultsShareReplayAndHome()
    {
        Run run = game("pc");
        // Alice's win fills the result rows, shows the dim background, hides the back button and
        // writes winning.png to the data folder; sharing sends a subject naming her.
        nearlyDone(run, "yellow");
        roll(run, "yellow", 1, 1);
        Assert.Equal("Alice", run.get<Text>("Canvas/BoardOverPanel/firstplace-name").text);
        Assert.Equal("winner", run.get<Text>("Canvas/BoardOverPanel/firstplace-trophy/Text").text);
        Assert.Equal("yellow-won-circle", run.get<Image>("firstplaceImage").sprite.name);
        Assert.Equal("Computer 1", run.get<Text>("Canvas/BoardOverPanel/secondplace-name").text);
        Assert.Equal("green-won-circle", run.get<Image>("secondplaceImage").sprite.name);
        Assert.True(run.find("alphaBGPanel").activeSelf);
        Assert.False(run.find("backButton").activeSelf);
        Assert.True(File.Exists(Path.Combine(run.data, "winning.png")));
        run.type("tap shareImage");
        Assert.True(run.printed("SUBJECT=[Alice Won!]"));

        // Replay keeps the names, skips the name panel and gives yellow the first turn.
        run.type("tap replayGame", "wait 0.1");
        Assert.False(run.find("EnterNamePanel").activeSelf);
        Assert.Equal("Computer 1", run.get<Text>("green-name-holder").text);
        Assert.True(player(run, "yellow").currentTurn);
        nearlyDone(run, "yellow");
        roll(run, "yellow", 1, 1);
        // Going home after a second win shows an interstitial ad, loads selectplayer and switches
        // the music back to basic.
        run.type("tap TaskOnClick");
        Assert.True(run.printed("ad interstitial shown"));
        Assert.Equal("selectplayer", Engine.sceneName);
        Assert.Equal("basic", run.get<AudioSource>("MusicController").clip.name);
    }

    [Fact]
    public void j19_pauseSoundAndMusic()
    {
        Run run = game("pp");
        AudioSource music = run.get<AudioSource>("MusicController");
        Assert.Equal("board", music.clip.name);
        // Back pauses the board; while it is paused, tapping the yellow dice does not end yellow's
        // turn.
        run.type("back");
        Assert.True(run.find("panel").activeSelf && MainBoard.paused);
        Assert.False(run.find("backButton").activeSelf);
        run.type("tap yellow-dice");
        Assert.True(player(run, "yellow").currentTurn);
        // After tooglePanel and backButton the pause panel is still shown. Toggling sound and
        // music and then closing the panel unpauses with music muted and no roll sound.
        run.type("tap tooglePanel", "tap backButton");
        Assert.True(run.find("panel").activeSelf);
        run.type("tap toggleSound", "tap toggleMusic", "tap tooglePanel");
        Assert.False(MainBoard.paused);
        Assert.True(music.mute);
        roll(run, "yellow", 2, 0.5f);
        Assert.False(run.printed("sound roll"));

        // Defaults of 1 show that both toggles stored 0.
        Assert.Equal(0, PlayerPrefs.GetInt(Controller.SOUND_ENABLED, 1));
        Assert.Equal(0, PlayerPrefs.GetInt(Controller.MUSIC_ENABLED, 1));
    }
}
