// The main menu (selectmode) and the player-selection screen (selectplayer): the objects,
// components and field links that their scripts look up.
using UnityEngine;
using UnityEngine.UI;

public static class MenuScenes
{
    /// <summary>
    /// Builds the main menu as plain objects. The MusicController object comes first, then a Canvas
    /// carrying Controller. The buttons are wired to Controller methods, and the popups are stored
    /// in Controller's fields.
    /// </summary>
    public static void selectMode()
    {
        // The music object holds its own AudioSource, and that source is given the basic clip up
        // front, so it already has a clip before the scene's first frame runs.
        GameObject music = Build.obj("MusicController");
        MusicController musicController = music.AddComponent<MusicController>();
        musicController.source = music.AddComponent<AudioSource>();
        musicController.basicClip = Build.clip("basic");
        musicController.source.clip = musicController.basicClip;

        GameObject canvas = Build.obj("Canvas");
        Controller c = canvas.AddComponent<Controller>();
        c.enabledSoundSprite = Build.sprite("sound-on");
        c.disabledSoundSprite = Build.sprite("sound-off");
        c.enabledMusicSprite = Build.sprite("music-on");
        c.disabledMusicSprite = Build.sprite("music-off");

        // Method groups such as c.openLocalMode are bound to this Controller instance when each
        // button is made, so every click calls into this one Controller.
        Build.button("openLocalMode", canvas, c.openLocalMode);
        Build.button("openOnlineMode", canvas, c.openOnlineMode);
        Build.button("opensettingPanel", canvas, c.openSettingPopUp);
        // A lambda is needed here because it reads c.howToPlayPanel only when clicked. At this
        // point that field is still null; it is assigned further down.
        Build.button("openhowToPlayPanel", canvas, () => c.howToPlayPanel.SetActive(true));
        Build.button("openaboutPanel", canvas, () => c.aboutPanel.SetActive(true));
        Build.button("rateus", canvas, c.rateus);
        Build.button("moreFromUs", canvas, c.moreFromUs);
        Build.button("shareImage", canvas, c.shareImage);
        Build.button("showLeaderBoard", canvas, c.showLeaderBoard);

        // Build.panel gives each popup an Animator and leaves it inactive, so these popups start
        // hidden until their open buttons run.
        c.settingPanel = Build.panel("settingPanel", canvas);
        // The sound and music buttons are also kept in Controller fields, not just wired, so
        // Controller can reach them after the scene is built.
        c.soundButton = Build.button("soundButton", c.settingPanel, c.toogleSound);
        c.musicButton = Build.button("musicButton", c.settingPanel, c.toogleMusic);
        Build.button("closeSettingPopup", c.settingPanel, c.closeSettingPopup);

        c.howToPlayPanel = Build.panel("howToPlayPanel", canvas);
        PagingController paging = c.howToPlayPanel.AddComponent<PagingController>();
        paging.allImages = new GameObject[4];
        // There are four pages and only page1 is active, so the how-to-play panel opens on its
        // first page.
        for (int i = 0; i < 4; i++)
        {
            paging.allImages[i] = Build.obj("page" + (i + 1), c.howToPlayPanel);
            paging.allImages[i].SetActive(i == 0);
        }
        // These buttons call into the PagingController added just above, which has to exist before
        // its method groups can be bound.
        paging.previousButton = Build.button("previousButton", c.howToPlayPanel, paging.previousImage);
        paging.nextButton = Build.button("nextButton", c.howToPlayPanel, paging.nextImage);
        Build.button("closeHowToPlayPanel", c.howToPlayPanel, c.closeHowToPlayPanel);

        c.aboutPanel = Build.panel("aboutPanel", canvas);
        Build.button("closeAboutPanel", c.aboutPanel, c.closeAboutPanel);

        c.hostLeftPanel = Build.panel("hostLeftPanel", canvas);
        Build.button("closeHostLeftPopup", c.hostLeftPanel, c.closeHostLeftPopup);

        // Unlike the other popups, this one is hidden with Build.inactive and has no Animator of
        // its own. The Animator sits on its child Image, and both answer buttons hang under that
        // child.
        c.quitGameConfirmPanel = Build.inactive(Build.obj("quitGameConfirmPanel", canvas));
        GameObject image = Build.obj("Image", c.quitGameConfirmPanel);
        image.AddComponent<Animator>();
        Build.button("closeAndQuitExitGamePanel", image, c.closeAndQuitExitGamePanel);
        Build.button("closeAndDoNotQuitExitGamePanel", image, c.closeAndDoNotQuitExitGamePanel);

        Build.obj("GoogleTopBannerAdController").AddComponent<GoogleTopBannerAdController>();

        // The Rigidbody is what makes the show command print this object's position.
        GameObject body = Build.obj("moveMe", null, 0, 0);
        body.AddComponent<Rigidbody>();
        body.AddComponent<moveMe>();
    }

    public static void selectPlayer()
    {
        Build.obj("PlayersHolder").AddComponent<PlayersHolder>();
        Build.obj("ApplicationHandler").AddComponent<ApplicationHandler>();

        GameObject canvas = Build.obj("Canvas");
        // GameObject.Find succeeds because the object made just above is active, and it yields the
        // same component that AddComponent returned.
        ApplicationHandler handler = GameObject.Find("ApplicationHandler").GetComponent<ApplicationHandler>();
        Build.button("quitGame", canvas, handler.quitGame);
        Build.button("loadSelectModeScene", canvas, handler.loadSelectModeScene);

        LevelHandler level = canvas.AddComponent<LevelHandler>();
        // A null listener means Build.button adds none, so no click behaviour is wired here. Only
        // LevelHandler holds the reference.
        level.button = Build.button("button", canvas, null);
        level.errorText = Build.text("errorText", canvas);
        Build.button("rateus", canvas, level.rateus);
        Build.button("emailUs", canvas, level.emailUs);

        // Each colour gets one block, in Board.colours order (yellow, green, red, blue). The block
        // keeps its colour and its own input field, and a click on the block object calls
        // changeState.
        foreach (string colour in Board.colours)
        {
            GameObject go = Build.obj(colour, canvas);
            SelectPlayerBlock block = go.AddComponent<SelectPlayerBlock>();
            block.playerColor = colour;
            block.childInputBox = Build.input(colour + "InputField", go);
            go.AddComponent<Image>();
            go.AddComponent<Button>().onClick.AddListener(block.changeState);
        }

        // This is the same banner controller as the main menu's, but flagged isBottom.
        GoogleTopBannerAdController banner = Build.obj("GoogleTopBannerAdController").AddComponent<GoogleTopBannerAdController>();
        banner.isBottom = true;
    }
}
