/*
 * Runs one seat's dice in a networked board game with four gotis per colour. On the owning client,
 * a click on the dice rolls a number and rerolls until it passes the three-sixes rule and the
 * same-colour blocking check. It then broadcasts the roll, and every client animates the dice and
 * stores the value in the shared PlayerNetworked. A later click on a goti broadcasts
 * Rpc_assignSteps to start it moving. Each client also runs a 20-second turn timer for this seat,
 * stretched by the owner's paused time, and passes the turn through
 * NetworkManager.changeCurrentCount when it expires.
 */
using System.Collections.Generic;
using UnityEngine;


using Random = UnityEngine.Random;
using System;
using AssemblyCSharp;

public class DiceNetworked : Photon.MonoBehaviour {
    public GameObject textHolder;
    public PlayerNetworked player;
    public GameObject playerHomeCube;
    public GameObject goti1;
    public GameObject goti2;
    public GameObject goti3;
    public GameObject goti4;
    public string dicename;
    /// <summary>
    /// Static, so it is shared by every dice on this client; set once a goti gets the roll's steps
    /// and cleared by a new roll, which stops a second click from spending the same roll.
    /// </summary>
    public static bool gotiTouched = false;
    public string color;
    public GameObject diceArrow;
    Animator animator;
    Animator diceAnimator;
    /// <summary>
    /// Consecutive sixes rolled by this client; a third six in a row is refused and rerolled.
    /// </summary>
    int sixCount;
    public GameObject trophyObject;

    public NetworkManager networkManager;
    public int turnNumber;
    public int mynumber;
    /// <summary>
    /// Written by hasNoOption; true only when none of the four gotis can run with the current roll.
    /// </summary>
    bool noOptionThanDice;
    /// <summary>
    /// True while the turn timer runs, so Update does not start a second timer in the same turn.
    /// </summary>
    bool isWaiting;
    public AudioClip rollClip;

    [SerializeField]
    public double pauseTime;
    DateTime pauseStart;
    public bool ispaused;

    public TimerAnimation timerAnimation;
    /// <summary>
    /// Waits while paused, or until more than 20 + pauseTime seconds have passed. If the owner
    /// paused for 5 seconds, the turn ends after just over 25 seconds. pauseTime is zeroed first,
    /// so pauses from earlier turns do not carry over. On expiry it clears the run state and passes
    /// the turn.
    /// </summary>
    IEnumerator<YieldInstruction> startTimer() {
        DateTime startTime = DateTime.Now;
        pauseTime = 0;
        timerAnimation.startAnimation();
        while (ispaused
            || ((DateTime.Now - startTime).TotalSeconds > 20 + pauseTime )== false) {
            yield return null;
        }
        timerAnimation.stopAnimation();
        isWaiting = false;
        player.resetCanRun();
        player.canOpen = false;
        networkManager.changeCurrentCount();
    }

    /// <summary>
    /// Only the owner measures its own pause. It adds each paused span to pauseTime and sends the
    /// value buffered to the others, so their timers for this seat stretch by the same amount.
    /// SendOutgoingCommands pushes the RPC out at once instead of waiting for the next send cycle.
    /// </summary>
    void OnApplicationPause(bool paused) {
        if (photonView.isMine) {
            ispaused = paused;
            if (paused) {
                pauseStart = DateTime.Now;
            } else {
                pauseTime += (DateTime.Now - pauseStart).TotalSeconds;
            }
            photonView.RPC("pauseRpc", PhotonTargets.OthersBuffered, pauseTime,
                ispaused);
            PhotonNetwork.networkingPeer.SendOutgoingCommands();
        }
    }
    [PunRPC]
    void pauseRpc(double timePaused, bool pauseValue) {
        pauseTime = timePaused;
        ispaused = pauseValue;
    }

    /// <summary>
    /// StopAllCoroutines ends every coroutine on this behaviour, not just the timer.
    /// </summary>
    void stopTimer() {
        timerAnimation.stopAnimation();
        StopAllCoroutines();
        isWaiting = false;
    }
    void Update() {
        timerAnimation.ispaused = ispaused;
        // The timer starts once per turn and only after no goti is moving or being killed, so
        // those animations do not use up turn time.
        if (networkManager.gameStarted && networkManager.currentPlayer == turnNumber
            && isWaiting == false && isAnyGotiMoving()==false) {
            isWaiting = true;
            StartCoroutine(startTimer());
        }
        diceAnimator = GetComponent<Animator>();

        if (player.reachedAll) {
            Debug.Log("winner");
            networkManager.wonPostions.Add(color);
            // playing holds seat positions: the finished seat gets no more turns.
            networkManager.playing.Remove(turnNumber);
            trophyObject.GetComponent<SpriteRenderer>().sprite = GameObject.Find("trophy"
                + networkManager.wonPostions.Count).GetComponent<SpriteRenderer>().sprite;
            trophyObject.SetActive(true);
            // Disabled, not destroyed: NetworkManager sends a client whose own dice is gone to
            // the menu, and a finished player stays to see the ranking.
            enabled = false;
            return;
        }

        // When the board is over, the dice object is removed on this client.
        if (networkManager.boardOver) {
            diceArrow.gameObject.SetActive(false);
            Destroy(gameObject);
            return;
        }
        if (player == null) {
            diceArrow.gameObject.SetActive(false);
            return;
        }
       
        // The arrow shows during this seat's turn until the dice is rolled (isCanRun false) and
        // while nothing is moving.
        if (player.isCanRun() == false && networkManager.currentPlayer == turnNumber && isAnyGotiMoving()==false) {
            diceArrow.gameObject.SetActive(true);
        } else {
            diceArrow.gameObject.SetActive(false);
        }

        // Input is read only on the owning client during its turn; other clients only mirror the
        // RPCs.
        if (photonView.isMine == false || networkManager.currentPlayer != turnNumber) {
            return;
        }
        if (Input.GetMouseButtonUp(0)
      ) {

            Vector3 worldPoints = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector2 v = new Vector2(worldPoints.x, worldPoints.y);

            Collider2D hitCollider = Physics2D.OverlapPoint(v);
            // The dice collider must carry the local player's nickname as its name; a roll is
            // taken only if this turn has not been rolled yet.
            if (hitCollider != null && hitCollider.gameObject.name == PhotonNetwork.player.NickName
                && player.isCanRun() == false && isAnyGotiMoving() == false) {
                if (MusicController.isSoundEnabled()) {
                    AudioSource.PlayClipAtPoint(rollClip, gameObject.transform.position);
                }
                int number = Random.Range(1, 7);

                player.enableCanRun();
                player.dicevalue = 0;
                gotiTouched = false;

                bool canAssign = false;
                // Rerolls until a number is accepted. Example: two earlier sixes leave sixCount at
                // 2, and a new 6 makes it 3, which throws and rerolls. A 6 refused only for a
                // blocked target has its count undone by the decrement in the catch. Any non-six
                // resets the count to 0.
                do {
                    player.canOpen = false;
                    {
                        try {
                            if (number == 6) {
                                sixCount++;
                            } else {
                                sixCount = 0;
                            }
                            // canOpen is set for 1 or 6 before isNumberOk checks the targets.
                            if (number == 1 || number == 6) {
                                player.canOpen = true;
                                if (number == 6 && sixCount > 2) {
                                    Debug.Log("alread got two sixes");
                                    throw new GotiExistOnBlockException();
                                }
                            }
                            isNumberOk(number);
                            canAssign = true;
                        } catch (GotiExistOnBlockException) {
                            Debug.Log("reset called ");
                            // A six refused for its blocked target does not count towards three in a row.
                            if (number == 6 && sixCount <= 2) {
                                sixCount--;
                            }
                            number = Random.Range(1, 7);
                            canAssign = false;
                        }
                    }
                } while (canAssign == false);

                // AllBufferedViaServer routes the roll through the server to every client,
                // including this one, and buffers it for clients that join later.
                photonView.RPC("Rpc_getTouchPosition", PhotonTargets.AllBufferedViaServer, number);
                PhotonNetwork.networkingPeer.SendOutgoingCommands();
            } else {
                // A click elsewhere after a roll hands the roll's steps to the clicked goti;
                // gotiTouched blocks a second assignment.
                if (hitCollider != null && player.isCanRun() == true
                    && player.dicevalue != 0 && gotiTouched == false) {
                    photonView.RPC("Rpc_assignSteps", PhotonTargets.AllBufferedViaServer,
                        hitCollider.gameObject.name, player.dicevalue);
                    PhotonNetwork.networkingPeer.SendOutgoingCommands();
                }
            }
        }
    }
    /// <summary>
    /// Returns the single runnable goti, or null when none or more than one can run. Example: goti
    /// 0 runnable sets onlyGoti; if goti 2 is also runnable, onlyGoti is cleared and the loop
    /// stops. noOptionThanDice stays true only when none can run.
    /// </summary>
    GotiNetworked hasNoOption() {
        noOptionThanDice = true;
        GotiNetworked onlyGoti = null;
        for (int i = 0; i < 4; i++) {
            GotiNetworked goti = player.scripts[i];
            if (goti.canGotiRun() == true) {
                if (noOptionThanDice == false && onlyGoti != null) {
                    onlyGoti = null;
                    break;
                }
                onlyGoti = goti;
                noOptionThanDice = false;
            }
        }
        return onlyGoti;
    }
    /// <summary>
    /// Throws when the number would move an open goti onto a non-safe block already held by a goti of the same colour
    /// </summary>
    void isNumberOk(int numberToCheck) {
        if (player != null) {
            for (int i = 0; i < 4; i++) {
                GotiNetworked goti = player.scripts[i];
                if (goti.isOpen == true && goti.reached == false) {
                    string target = goti.getNextTarget(numberToCheck);
                    // An empty target or one on the final path gets no blocking check.
                    if (target.Length == 0 || target.Contains("final")) {
                        continue;
                    }
                    GameObject obj = GameObject.Find(target);
                    if (obj != null) {
                        Block block = obj.GetComponent<Block>();
                        if (block != null && block.isSafeBlock == false) {
                            Bounds bounds = block.GetComponent<SpriteRenderer> ().bounds;
                             // Finds every collider that overlaps the target block's sprite
                             // bounds.
                             Collider2D []hits = Physics2D.OverlapAreaAll(new Vector2(bounds.min.x,bounds.min.y),new Vector2(bounds.max.x,bounds.max.y));

                            if (hits.Length > 0) {
                                for (int j = 0; j < hits.Length; j++) {
                                    GotiNetworked script = hits[j].gameObject.GetComponent<GotiNetworked>();
                                    // A goti blocks only if it has this player's colour and its GO
                                    // name equals the target block's name.
                                    if (script.color.Equals(color) == true && script.GO.name != null && 
                                        script.GO.name == obj.gameObject.name) {
                                        throw new GotiExistOnBlockException();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Killed gotis count as moving, so the timer and the arrow wait for them as well.
    /// </summary>
    bool isAnyGotiMoving() {
        GotiNetworked []gotis = FindObjectsOfType<GotiNetworked>();
        bool found = false;
        for (int i = 0; i < gotis.Length; i++) {
            if (gotis[i].move == true || gotis[i].killed == true) {
                found = true;
                break;
            }
        }
        return found;
    }
    [PunRPC]
    public void Rpc_assignSteps(string name, int number) {
        if (name == goti1.name &&
            goti1.GetComponent<GotiNetworked>().canGotiRun() == true) {
            goti1.GetComponent<GotiNetworked>().move = true;
            goti1.GetComponent<GotiNetworked>().stepsToMove = number;
            gotiTouched = true;
            stopTimer();
        } if (name == goti2.name &&
            goti2.GetComponent<GotiNetworked>().canGotiRun() == true) {
            goti2.GetComponent<GotiNetworked>().move = true;
            goti2.GetComponent<GotiNetworked>().stepsToMove = number;
            gotiTouched = true;
            stopTimer();
        } if (name == goti3.name &&
            goti3.GetComponent<GotiNetworked>().canGotiRun() == true) {
            goti3.GetComponent<GotiNetworked>().move = true;
            goti3.GetComponent<GotiNetworked>().stepsToMove = number;
            gotiTouched = true;
            stopTimer();
        } if (name == goti4.name &&
            goti4.GetComponent<GotiNetworked>().canGotiRun() == true) {
            goti4.GetComponent<GotiNetworked>().move = true;
            goti4.GetComponent<GotiNetworked>().stepsToMove = number;
            gotiTouched = true;
            stopTimer();
        }

    }

    [PunRPC]
    void Rpc_getTouchPosition(int number) {
        StartCoroutine(enableAnimation(number));

    }

    /// <summary>
    /// Plays the dice animation for 0.3 seconds, then shows the sprite of the object named
    /// number_number and records the roll in player. With no runnable goti the turn passes at once
    /// and the roll is cleared. With exactly one runnable goti, that goti moves without a click.
    /// </summary>
    IEnumerator<YieldInstruction> enableAnimation(int number) {
        // A buffered roll may arrive before the first Update.
        diceAnimator = GetComponent<Animator>();
        diceAnimator.enabled = true;
        yield return new WaitForSeconds(.3f);
        diceAnimator.enabled = false;
        gameObject.GetComponent<SpriteRenderer>().sprite = GameObject.Find(number + "_" + number).GetComponent<SpriteRenderer>().sprite;
        player.dicevalue = number;
        player.enableCanRun();
        if (number == 6 || number == 1) {
            player.canOpen = true;
        }
        GotiNetworked onlyGoti = hasNoOption();
        if (noOptionThanDice) {
            networkManager.changeCurrentCount();
            player.canOpen = false;
            player.resetCanRun();
            player.dicevalue = 0;
            stopTimer();
        } else if (onlyGoti != null) {
            /* only one goti can run, so it is moved automatically */
            onlyGoti.move = true;
            onlyGoti.stepsToMove = number;
            gotiTouched = true;
            stopTimer();
        }
    }
    public void Start() {
        // The turn timer comes from a child object named turntimer.
        timerAnimation = transform.FindChild("turntimer").GetComponent<TimerAnimation>();
        networkManager = GameObject.Find("_photonManager").GetComponent<NetworkManager>();
        // Instantiation data holds the turn number as a string at index 0 and the colour at index
        // 1; the gotis are found as colour_1 to colour_4.
        turnNumber = int.Parse((string)photonView.instantiationData[0]);
        color = (string)photonView.instantiationData[1];
        goti1 = GameObject.Find(color + "_1");
        goti2 = GameObject.Find(color + "_2");
        goti3 = GameObject.Find(color + "_3");
        goti4 = GameObject.Find(color + "_4");


        // A colour outside these four leaves playerHomeCube and diceArrow unset.
        switch (color) {
            case "yellow":
                playerHomeCube = GameObject.Find("1");
                diceArrow = networkManager.yellowArrow;
                break;
            case "green":
                playerHomeCube = GameObject.Find("14");
                diceArrow = networkManager.greenArrow;
                break;
            case "red":
                playerHomeCube = GameObject.Find("27");
                diceArrow = networkManager.redArrow;
                break;
            case "blue":
                playerHomeCube = GameObject.Find("40");
                diceArrow = networkManager.blueArrow;
                break;
        }

        // This PlayerNetworked instance is the one Update and the RPCs read and change.
        player = new PlayerNetworked(goti1, goti2, goti3, goti4, playerHomeCube);
        // The arrow controller gets the same player instance as this dice.
        if (diceArrow != null) {
            DiceArrowController d = diceArrow.GetComponent<DiceArrowController>();
            if (d != null) {
                d.player = player;
            }
        }
    }

   
}
