// The online game (game-online-new): `_photonManager` with NetworkManager and its PhotonView,
// PanelManager, GooglePlayManager, ProfileScript and TurnManager; the lobby, profile, waiting,
// results and notice panels that they hold or find; the shared board with GotiNetworked gotis;
// and the `dice` prefab that PhotonNetwork.Instantiate builds.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the online game scene and the dice prefab that the engine hands out under the name dice.
/// Most panels are wired both through button listeners and through the NetworkManager or
/// PanelManager fields that point at them.
/// </summary>
public static class OnlineScene
{
    /// <summary>NetworkManager's spawn positions and trophyObjects go by seat: yellow, red, green, blue.</summary>
    static readonly string[] seats = { "yellow", "red", "green", "blue" };

    /// <summary>Where a colour's dice lies: its spawn position, off the track.</summary>
    public static Vector3 spawn(string colour) { return Board.dicePlace(Array.IndexOf(Board.colours, colour)); }

    /// <summary>
    /// The order matters. Board.build runs first so the gotis and squares exist, then the manager
    /// object gets its components, and then the Canvas helpers fill fields on those components.
    /// </summary>
    public static void build()
    {
        // Passing true gives each goti a GotiNetworked instead of a Goti.
        Board.build(true);
        // The status sprites that NetworkManager copies by name.
        Build.spriteObj("online", null, 100, 110, "online");
        Build.spriteObj("offline", null, 101, 110, "offline");

        GameObject manager = Build.obj("_photonManager");
        NetworkManager nm = manager.AddComponent<NetworkManager>();
        // The PhotonView sits on the same object as NetworkManager and lists it as an observed
        // component.
        manager.AddComponent<PhotonView>().ObservedComponents.Add(nm);
        PanelManager pm = manager.AddComponent<PanelManager>();
        GooglePlayManager google = manager.AddComponent<GooglePlayManager>();
        ProfileScript profile = manager.AddComponent<ProfileScript>();
        manager.AddComponent<TurnManager>();
        nm.boardMusic = Build.clip("board");
        nm.gotiSprites = new Sprite[4];
        nm.trophyObjects = new GameObject[4];
        // The index i follows seats, not Board.colours. For i = 1 (red), spawn gives
        // Board.dicePlace(2) = cell(16, 16) = (19.2, 19.2), and the hidden trophy sits 1.2 to its
        // right at (20.4, 19.2).
        for (int i = 0; i < 4; i++)
        {
            Vector3 p = spawn(seats[i]);
            nm.gotiSprites[i] = Build.sprite(seats[i]);
            // spriteObj returns the SpriteRenderer, so its gameObject is taken before it is
            // hidden; the trophy is built with the sprite name none.
            nm.trophyObjects[i] = Build.inactive(Build.spriteObj(seats[i] + "-trophy", null, p.x + 1.2f, p.y, "none").gameObject);
        }
        nm.noGoti = Build.sprite("noGoti");
        // The four spawn markers are empty objects at the dice places, in seat order: first is
        // yellow at (-3.6, -3.6), then red, green and blue.
        nm.firstSpawnPosition = Build.obj("firstSpawnPosition", null, spawn("yellow").x, spawn("yellow").y);
        nm.secondSpawnPosition = Build.obj("secondSpawnPosition", null, spawn("red").x, spawn("red").y);
        nm.thirdSpawnPosition = Build.obj("thirdSpawnPosition", null, spawn("green").x, spawn("green").y);
        nm.fourthSpawnPosition = Build.obj("fourthSpawnPosition", null, spawn("blue").x, spawn("blue").y);
        // Each arrow is a separate top-level object placed 1.2 above its colour's dice place.
        nm.yellowArrow = arrow("yellow");
        nm.greenArrow = arrow("green");
        nm.redArrow = arrow("red");
        nm.blueArrow = arrow("blue");

        GameObject canvas = Build.obj("Canvas");
        foreach (string colour in Board.colours) Build.text(colour + "-name-holder", canvas);
        // Each helper hangs its panels under the Canvas and stores them in the managers passed to
        // it.
        lobby(nm, pm, canvas);
        profilePanels(nm, pm, google, profile, canvas);
        waiting(nm, canvas);
        results(nm, canvas);

        // Notices during the game.
        nm.playerLeftPanel = pm.playerLeftPanel = Build.panel("playerLeftPanel", canvas);
        // Both managers share the playerLeftPanel object assigned just above, and this close
        // button goes through PanelManager.
        Build.button("closePlayerLeftPanel", nm.playerLeftPanel, pm.closePlayerLeftPanel);
        // The leave notice is a separate panel from the popup and holds only the departed player's
        // name text.
        nm.playerLeftNotif = Build.panel("playerLeftNotif", canvas);
        nm.playerLeftName = Build.text("playerLeftName", nm.playerLeftNotif);
        pm.exitGamePanel = Build.panel("exitGamePanel", canvas);
        Build.button("closeAndQuitGame", pm.exitGamePanel, pm.closeAndQuitGame);
        Build.button("closeExitGamePanel", pm.exitGamePanel, pm.closeExitGamePanel);
        pm.sendMessagePanel = Build.panel("sendMessagePanel", canvas);
    }

    /// <summary>
    /// Makes one colour's turn arrow at its dice place plus 1.2 in y, with an Animator and a
    /// DiceArrowController; the arrow has no parent.
    /// </summary>
    static GameObject arrow(string colour)
    {
        Vector3 p = spawn(colour);
        GameObject go = Build.obj(colour + "Arrow", null, p.x, p.y + 1.2f);
        go.AddComponent<Animator>();
        go.AddComponent<DiceArrowController>();
        return go;
    }

    /// <summary>The connecting screen and lobby (loadingPanel) with the create and join popups.</summary>
    static void lobby(NetworkManager nm, PanelManager pm, GameObject canvas)
    {
        // The lobby root is made with Build.obj, so it starts active, unlike the popups under it.
        nm.loadingPanel = Build.obj("loadingPanel", canvas);
        nm.statusText = Build.text("statusText", nm.loadingPanel);
        // The spinner's Image is kept in the field, with an Animator on the same object.
        nm.chakraImage = Build.obj("chakraImage", nm.loadingPanel).AddComponent<Image>();
        nm.chakraImage.gameObject.AddComponent<Animator>();
        nm.statusImage = Build.obj("statusImage", nm.loadingPanel).AddComponent<Image>();
        nm.retryButton = Build.button("retryButton", nm.loadingPanel, nm.retryConnectionToPhoton);
        // Create opens a NetworkManager popup while join opens a PanelManager one, though both
        // popups hang under the lobby.
        nm.createRoomButton = Build.button("createRoomButton", nm.loadingPanel, nm.openCreateGamePanel);
        nm.joinRoomInputButton = Build.button("joinRoomInputButton", nm.loadingPanel, pm.openJoinGameInputPanel);
        Build.button("gotoSelectScreen", nm.loadingPanel, nm.gotoSelectScreen);

        nm.createGamePanel = Build.panel("createGamePanel", nm.loadingPanel);
        nm.roomNameHolder = Build.text("roomNameHolder", nm.createGamePanel);
        nm.createRoomLoading = Build.inactive(Build.obj("createRoomLoading", nm.createGamePanel));
        Build.button("createRoom", nm.createGamePanel, nm.createRoom);
        Build.button("closeCreateGamePopup", nm.createGamePanel, nm.closeCreateGamePopup);

        // Chained assignments put the same join panel, input, error text and loading marker into
        // both NetworkManager and PanelManager, so both scripts act on one set of objects.
        nm.joinRoomPanel = pm.joinGamePanel = Build.panel("joinRoomPanel", nm.loadingPanel);
        nm.joinRoomInputField = pm.joinGameInput = Build.input("joinRoomInputField", nm.joinRoomPanel);
        nm.errorText = pm.erroJoinText = Build.text("errorText", nm.joinRoomPanel);
        nm.joinRoomLoading = pm.joinGameLoading = Build.inactive(Build.obj("joinRoomLoading", nm.joinRoomPanel));
        // Joining goes through NetworkManager, while closing goes through PanelManager.
        Build.button("joinRoom", nm.joinRoomPanel, nm.joinRoom);
        Build.button("closeJoinGamePanel", nm.joinRoomPanel, pm.closeJoinGamePanel);
    }

    /// <summary>The top profile (name, avatar, sign-in and score) and the edit popup.</summary>
    static void profilePanels(NetworkManager nm, PanelManager pm, GooglePlayManager google, ProfileScript profile, GameObject canvas)
    {
        // Like the lobby, this panel is active from the start. topProfilePanel nests inside it and
        // carries the GooglePlayManager name text and avatar RawImage.
        nm.googleProfilePanel = Build.obj("googleProfilePanel", canvas);
        pm.topProfilePanel = Build.obj("topProfilePanel", nm.googleProfilePanel);
        google.playNameText = Build.text("playNameText", pm.topProfilePanel);
        google.playImageHolder = Build.obj("playImageHolder", pm.topProfilePanel).AddComponent<RawImage>();
        nm.editProfileButton = Build.button("editProfileButton", nm.googleProfilePanel, pm.openEditProfilePanel);
        // ProfileScript keeps the connect button as a GameObject, not a Button.
        profile.connectButton = Build.button("connectButton", nm.googleProfilePanel, profile.connectToGoogle).gameObject;
        profile.scoreHeaderText = Build.text("scoreHeaderText", nm.googleProfilePanel, "Score");
        // The score value text is a child of the Score header text, not of the panel.
        profile.scroreText = Build.text("scroreText", profile.scoreHeaderText.gameObject);

        // Profile editing goes wholly through PanelManager: the name field, the avatar image and
        // its three buttons.
        pm.editProfilePanel = Build.panel("editProfilePanel", canvas);
        pm.nameInputField = Build.input("nameInputField", pm.editProfilePanel);
        pm.profileImage = Build.obj("profileImage", pm.editProfilePanel).AddComponent<RawImage>();
        Build.button("nextImage", pm.editProfilePanel, pm.nextImage);
        Build.button("saveAndClose", pm.editProfilePanel, pm.saveAndClose);
        Build.button("closeEditProfilePopup", pm.editProfilePanel, pm.closeEditProfilePopup);
    }

    /// <summary>The waiting room inside gotiSelectionPanel: room number, the four seats, start, share and leave.</summary>
    static void waiting(NetworkManager nm, GameObject canvas)
    {
        // The waiting panel is hidden twice over. Its parent gotiSelectionPanel is inactive, and
        // Build.panel makes the panel itself inactive, so both must be activated before it shows.
        nm.gotiSelectionPanel = Build.inactive(Build.obj("gotiSelectionPanel", canvas));
        nm.waitingPlayerPanel = Build.panel("waitingPlayerPanel", nm.gotiSelectionPanel);
        nm.roomNumberText = Build.text("roomNumberText", nm.waitingPlayerPanel);
        nm.playerMenus = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // Each seat, playerMenu1 to playerMenu4, gets a goti Image and a Text child, reached
            // through the Transforms kept in playerMenus.
            GameObject menu = Build.obj("playerMenu" + (i + 1), nm.waitingPlayerPanel);
            Build.obj("goti", menu).AddComponent<Image>();
            Build.text("Text", menu);
            nm.playerMenus[i] = menu.transform;
        }
        // The master's start.
        nm.startGameButton = Build.button("startGameButton", nm.waitingPlayerPanel, nm.hideGotiSelectionPanel);
        // The start button carries two label children, Start and Waiting for players, and a click
        // on it calls hideGotiSelectionPanel.
        Build.text("Text", nm.startGameButton.gameObject, "Start");
        Build.text("disabledText", nm.startGameButton.gameObject, "Waiting for players");
        Build.button("shareRoom", nm.waitingPlayerPanel, nm.shareRoom);
        Build.button("closeWaitingPanel", nm.waitingPlayerPanel, nm.closeWaitingPanel);
    }

    /// <summary>The ranking, found by path under Canvas/BoardOverPanel while it shows.</summary>
    static void results(NetworkManager nm, GameObject canvas)
    {
        // resultsPanel returns only the four place images, so the panel is recovered as their
        // shared parent, BoardOverPanel.
        GameObject[] images = Build.resultsPanel(canvas);
        nm.boardOverPanel = images[0].transform.parent.gameObject;
        nm.firstplaceImage = images[0];
        nm.secondplaceImage = images[1];
        nm.thirdplaceImage = images[2];
        nm.fourthPlaceImage = images[3];
        // The online results offer gotoHome and shareImage, with no replay button as the offline
        // game has.
        Build.button("gotoHome", nm.boardOverPanel, nm.gotoHome);
        Build.button("shareImage", nm.boardOverPanel, nm.shareImage);
    }

    /// <summary>
    /// The `dice` prefab: DiceNetworked with its turn timer (20 dots), the chat box (its own
    /// PhotonView, which the server gives the dice's owner) and a hidden trophy, which
    /// NetworkManager replaces for the own dice.
    /// </summary>
    public static UnityEngine.Object dicePrefab()
    {
        // Each call makes a fresh dice object at the origin with a sprite, a collider for taps, an
        // Animator, a PhotonView and a DiceNetworked.
        GameObject go = Build.obj("dice");
        go.AddComponent<SpriteRenderer>().sprite = Build.sprite("1_1");
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Animator>();
        go.AddComponent<PhotonView>();
        DiceNetworked dice = go.AddComponent<DiceNetworked>();
        dice.rollClip = Build.clip("roll");

        // The timer child starts hidden, and its dots are its children, so they stay hidden until
        // the timer object is activated.
        TimerAnimation timer = Build.inactive(Build.obj("turntimer", go)).AddComponent<TimerAnimation>();
        timer.greenSprite = Build.sprite("green-dot");
        timer.redSprite = Build.sprite("red-dot");
        timer.greysprite = Build.sprite("grey-dot");
        timer.dotSprites = new GameObject[20];
        for (int i = 0; i < 20; i++)
        {
            // The dots go clockwise round a unit circle from the top, with a = i·π/10, x = sin a
            // and y = cos a. So dot1 is at (0, 1), dot6 (a = π/2) at (1, 0) and dot11 at (0, -1).
            // Build.obj sets these as world positions, which line up with the dice at the origin.
            float a = i * (float)Math.PI / 10;
            timer.dotSprites[i] = Build.spriteObj("dot" + (i + 1), timer.gameObject, (float)Math.Sin(a), (float)Math.Cos(a), "grey-dot").gameObject;
        }

        // The chat box sits one unit below the dice and has its own PhotonView.
        GameObject chat = Build.obj("chatBox", go, 0, -1);
        chat.AddComponent<PhotonView>();
        chat.AddComponent<ChatBoxScript>();
        // The trophy sits 1.2 to the right, hidden, with the sprite none.
        dice.trophyObject = Build.inactive(Build.spriteObj("trophyObject", go, 1.2f, 0, "none").gameObject);
        return go;
    }
}
