// The main menu's jobs, J1 to J9, through the scripts as the example joins them.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void soundAndMusicAreSavedAndFollowed()
    {
        // Two taps turn sound and music off. The buttons' override sprites, the music source's
        // mute flag and MusicController's sound check all follow.
        Run run = new Run().type("tap opensettingPanel", "tap soundButton", "tap musicButton");
        Assert.Equal("sound-off", run.get<Button>("soundButton").image.overrideSprite.name);
        Assert.Equal("music-off", run.get<Button>("musicButton").image.overrideSprite.name);
        Assert.True(run.get<AudioSource>("MusicController").mute);
        Assert.False(MusicController.isSoundEnabled());

        // A second run over the same data folder starts with the saved choices: sound stays off,
        // and one tap turns music back on, storing 1 under MUSIC_ENABLED.
        Run again = new Run(run.data).type("tap opensettingPanel", "tap musicButton");
        Assert.Equal("sound-off", again.get<Button>("soundButton").image.overrideSprite.name);
        Assert.Equal("music-on", again.get<Button>("musicButton").image.overrideSprite.name);
        Assert.False(again.get<AudioSource>("MusicController").mute);
        Assert.Equal(1, PlayerPrefs.GetInt(Controller.MUSIC_ENABLED, 0));
    }

    [Fact]
    public void popupsPageAndCloseAfterTheirAnimation()
    {
        Run run = new Run().type("tap openhowToPlayPanel");
        // The first of four pages has no previous button; three taps on next reach page4, where
        // next is hidden.
        Assert.False(run.find("previousButton").activeSelf);
        run.type("tap nextButton", "tap nextButton", "tap nextButton");
        Assert.True(run.find("page4").activeSelf);
        Assert.False(run.find("page3").activeSelf);
        Assert.False(run.find("nextButton").activeSelf);
        run.type("tap previousButton");
        Assert.True(run.find("page3").activeSelf);

        // Closing waits for an animation: half a second in, the panel is still active, and by 1.1
        // seconds it is gone.
        run.type("tap closeHowToPlayPanel", "wait 0.5");
        Assert.True(run.find("howToPlayPanel").activeSelf);
        run.type("wait 0.6");
        Assert.False(run.find("howToPlayPanel").activeSelf);
        run.type("tap openaboutPanel", "tap closeAboutPanel", "wait 1.1");
        Assert.False(run.find("aboutPanel").activeSelf);
    }

    [Fact]
    public void backAsksBeforeQuitting()
    {
        Run run = new Run().type("back");
        Assert.True(run.find("quitGameConfirmPanel").activeSelf);
        run.type("tap closeAndDoNotQuitExitGamePanel", "wait 1.1");
        Assert.False(run.find("quitGameConfirmPanel").activeSelf);
        Assert.False(Engine.quit);
        // Quitting also waits for the closing animation: Engine.quit is still false at 0.5 seconds
        // and true by 1.1.
        run.type("back", "tap closeAndQuitExitGamePanel", "wait 0.5");
        Assert.False(Engine.quit);
        run.type("wait 0.6");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void hostLeftNoticeShowsOnce()
    {
        Run run = new Run();
        // The flag is saved before a new run reads the same data, so the notice is due at start.
        PlayerPrefs.SetInt(Controller.HOSTLEFT_KEY, 1);
        PlayerPrefs.Save();
        run = new Run(run.data);
        Assert.True(run.find("hostLeftPanel").activeSelf);
        run.type("tap closeHostLeftPopup", "wait 1.1");
        Assert.False(run.find("hostLeftPanel").activeSelf);
        // A third run shows no notice, so closing it cleared the saved flag.
        Assert.False(new Run(run.data).find("hostLeftPanel").activeSelf);
    }

    [Fact]
    public void linksAndShareGoOut()
    {
        Run run = new Run().type("tap rateus", "tap moreFromUs", "tap shareImage");
        Assert.True(run.printed("open market://details?id=com.caldero.ludolite"));
        Assert.True(run.printed("open https://play.google.com/store/apps/developer"));
        // These lines come from the Android objects' startActivity print: the chooser title, then
        // the intent's action, type and extras.
        Assert.True(run.printed("share 'Share Via' android.intent.action.SEND text/plain"));
        Assert.True(run.printed("Download Ludo Lite now"));
    }

    [Fact]
    public void leaderboardNeedsSignIn()
    {
        // With the network off, sign-in fails and no leaderboard is shown; once the network is
        // back on, the same tap shows it.
        Run run = new Run().type("network off", "tap showLeaderBoard");
        Assert.True(run.printed("Login failed"));
        Assert.False(run.printed("leaderboard "));
        run.type("network on", "tap showLeaderBoard");
        Assert.True(run.printed("leaderboard YOUR_LEADERBOARD_ID"));
    }

    [Fact]
    public void bannersFollowTheirScene()
    {
        Run run = new Run().type("tap openLocalMode", "wait 0.1");
        // Only ad lines and the scene change are kept, in output order: the menu's top banner is
        // hidden and destroyed before selectplayer loads and shows its own banner at the bottom.
        Assert.Equal(new[] { "ad banner shown at the top", "ad banner hidden", "ad banner destroyed", "scene selectplayer", "ad banner shown at the bottom" },
            run.output.Where(l => l.StartsWith("ad ") || l.StartsWith("scene selectplayer")).ToArray());
    }

    [Fact]
    public void navigationKeepsOneMusicController()
    {
        Run run = new Run();
        MusicController music = Object.FindObjectOfType<MusicController>();
        // Going to player selection and back lands on selectmode, and the first MusicController is
        // still the only one.
        run.type("tap openLocalMode", "back", "wait 0.1");
        Assert.Equal("selectmode", Engine.sceneName);
        Assert.Same(music, Object.FindObjectsOfType<MusicController>().Single());
        run.type("tap openLocalMode", "tap quitGame");
        Assert.True(Engine.quit);
        // Online mode is checked in a fresh run, since the run above has quit.
        new Run().type("tap openOnlineMode");
        Assert.Equal("game-online-new", Engine.sceneName);
    }

    [Fact]
    public void bodyDriftsBackwards()
    {
        Run run = new Run();
        float z = run.find("moveMe").transform.position.z;
        run.type("wait 1");
        // After one second the body's z has fallen by more than one unit.
        Assert.True(run.find("moveMe").transform.position.z < z - 1);
    }
}
