/*
 * Moves one player's token around a 52-square loop and up its colored home column, finding each
 * square through its GameObject name. A Dice sets stepsToMove and move. FixedUpdate then advances
 * the token one square per lerp. When the last square is reached, it resolves captures, extra
 * turns and reaching home, and hands play to MainBoard. A captured token is marked killed by the
 * capturing token and walks itself back one square at a time before the capturing player gets the
 * turn. Update only raises the token and animates it while it can be chosen.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

namespace AssemblyCSharp
{
    /// <summary>
    /// Signals Dice's roll loop to reject the current roll and draw again. It is thrown both for a
    /// token that would land on its own color and for a third six in a row.
    /// </summary>
    public class GotiExistOnBlockException : Exception
    {  
        public GotiExistOnBlockException()
            : base()
        {
        }

    }
}

public class Goti : MonoBehaviour
{

    /// <summary>
    /// True once the token has left home onto the board; resetGoti clears it on capture.
    /// </summary>
    public bool isOpen = false;
    public Player player;
    public Animator animator;
    public string color;
    public bool reached = false;
    public GameObject homeCube;
    public int maxCubeValue;
    /// <summary>
    /// Set by Dice to request a move of stepsToMove squares; cleared when the last square or an
    /// opening move completes.
    /// </summary>
    public bool move;
    public int stepsToMove;
    /// <summary>
    /// Squares travelled since opening: 0 on the home square, above 50 in the home column, 56 on
    /// the final square.
    /// </summary>
    public int totalMoves;
    public Vector3 startScale;
    public Vector3 startPosition;
    public MainBoard mainBoardScript;
    /// <summary>
    /// Board square in 1..52, wrapping 52 to 1 going forward and 1 to 52 going back; the number is
    /// also the name of that square's GameObject.
    /// </summary>
    public int currentCubeNumber = 1;
    private StringBuilder objectToFind = new StringBuilder();

    /// <summary>
    /// Seconds per one-square lerp; switched to openSpeed for the opening move and back to runSpeed
    /// when a move ends.
    /// </summary>
    private float speed = 0.35f;
    private float openSpeed = 0.6f;

    private float runSpeed = .35f;
    /// <summary>
    /// Scale added each FixedUpdate during the first half of a lerp and removed in the second half,
    /// which makes the token pulse.
    /// </summary>
    private float runScaleSpeed = .022f;
    /// <summary>
    /// Marks the lerp in flight as the opening move, which skips the pulse and the capture check
    /// and ends the move after that one lerp.
    /// </summary>
    private bool resetOpenLogic = false;

    private StringBuilder obj = new StringBuilder();
    /// <summary>
    /// True while no clip has played for the current lerp or hop; cleared when the clip plays and
    /// set again when the lerp or hop finishes.
    /// </summary>
    private bool soundPlayed = true;
    /// <summary>
    /// Player whose token captured this one; it gets the turn when the walk back ends.
    /// </summary>
    private Player killingPlayer;
    public AudioClip gotiRunClip;
    public AudioClip gotiOpenClip;

    public bool moveDone = true;
    /// <summary>
    /// Square the token is heading to or last landed on; used for the capture check, and by Dice to
    /// detect its own color blocking a target.
    /// </summary>
    public GameObject GO;
    bool lerping = false;
    float scalePerc = 0;

    private Vector3 killedStartPoint;
    public Vector3 kileldEndPoint;
    public float killedStartTime;
    /// <summary>
    /// True while the token walks back after a capture; while set, no new step can start.
    /// </summary>
    private bool killed = false;

    public AudioClip killedClip;

    /// <summary>
    /// Closes the token and drops pending steps; called by a capturing token on its victim.
    /// </summary>
    void resetGoti()
    {
        isOpen = false;
        stepsToMove = 0;

    }

    /// <summary>
    /// Example: an open token at totalMoves 52 with a roll of 5 gives 57 &gt; 56, so it can't run.
    /// A closed token can run only when the roll let the player open.
    /// </summary>
    public bool canGotiRun()
    {
        if (isOpen && (!reached) && ((player.dicevalue + totalMoves) <= 56)) {
            return true;
        } else if (!isOpen && player.canOpen) {
            return true;
        }
        return false;
    }

    /**
     * Animation code
     */
    public void startMoveAnimation()
    {
        animator.SetBool("canrun", true);
    }

    public void stopMoveAnimation()
    {
        animator.SetBool("canrun", false);
    }

    // Use this for initialization
    void Start()
    {
        startScale = transform.lossyScale;
        animator = GetComponent<Animator>();
        mainBoardScript = GameObject.Find("holder").GetComponent<MainBoard>();
    }

    /// <summary>
    /// Keeps the turn with the current player, or asks MainBoard to pass it on.
    /// </summary>
    private void runTurnLogic(bool continueCurrentTurn)
    {
        if (continueCurrentTurn) {
            player.currentTurn = true;
        } else {
            mainBoardScript.nextPlayer();
        }
    }

    /// <summary>
    /// Names the square diceValue steps ahead with the same naming as the step code in FixedUpdate;
    /// empty for a closed or reached token. Example: square 50, totalMoves 48, roll 5: 55 wraps to
    /// 3, and 53 is over 50, so the name is the color followed by 3.
    /// </summary>
    public string getNextTarget(int diceValue)
    {
        obj.Remove(0, obj.Length);
        if (isOpen && !reached) {

            int numberToFind = currentCubeNumber + diceValue;
            if (numberToFind > 52) {
                numberToFind = numberToFind - 52;
            }

            // Tests the total after the roll, so a roll into the home column or home names that
            // square.
            if (totalMoves + diceValue == 56) {
                obj.Append(color);
                obj.Append("-final");
            } else if (totalMoves + diceValue > 50) {
                obj.Append(color);
                obj.Append(numberToFind);
            } else {
                obj.Append(numberToFind);
            }
        }

        return obj.ToString();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // A token whose player is no longer playing is destroyed.
        if (player != null) {
            if (!player.isPlaying) {
                Destroy (gameObject);
            }
        }

        // Once all of this player's tokens are home, nothing more moves.
        if (player.reachedAll) {
            return;
        }
        // Captured: walk back one square per hop. Fraction = elapsed seconds × 15, so each hop
        // takes about 1/15 second.
        if (killed && totalMoves >= 0) {
            float distCovered = (Time.time - killedStartTime);
            float fractionOfJourney = distCovered * 15;
           
            gameObject.transform.position = Vector3.Lerp (killedStartPoint, kileldEndPoint, fractionOfJourney);
            // The capture clip plays once per hop, halfway through.
            if (soundPlayed && fractionOfJourney > .5f) {
                soundPlayed = false;
                if(MusicController.isSoundEnabled()) {
                    AudioSource.PlayClipAtPoint(killedClip,gameObject.transform.position);
                }

            }
            if (fractionOfJourney >= 1.0f) {
                soundPlayed = true;
                // Each finished hop starts the next from the square just reached and counts
                // totalMoves down. Example: captured on square c with totalMoves 3, the token hops
                // to c-1, c-2 and c-3, then to homeCube, and the next finished hop ends the walk.
                if (totalMoves > 0) {
                    killedStartPoint = GameObject.Find("" + currentCubeNumber).transform.position;
                    currentCubeNumber = currentCubeNumber - 1;

                    if (currentCubeNumber < 1) {
                        currentCubeNumber = 52;
                    }

                    if (totalMoves == 1) {
                        kileldEndPoint = homeCube.gameObject.transform.position;
                    } else {
                        kileldEndPoint = GameObject.Find("" + currentCubeNumber).transform.position;
                    }


                    killedStartTime = Time.time;
                    totalMoves--;
                } else {
                    // The walk is over: restore the scale, turn back on the collider the capturer
                    // disabled, and give the capturing player the turn.
                    killed = false;
                    gameObject.transform.localScale = startScale;
					totalMoves = 0;
                    gameObject.GetComponent<BoxCollider2D>().enabled = true;
                    killingPlayer.currentTurn = true;
                    killingPlayer = null;
                }
            }

        } else if (moveDone == false && lerping == false) {
            lerping = true;
            float distCovered = (Time.time - startTime);
            float fractionOfJourney = distCovered / speed;
            gameObject.transform.position = Vector3.Lerp(startPos, endPos, fractionOfJourney);
            // Scale is reset to startScale every step before scalePerc is added. scalePerc grows
            // in the first half and shrinks back toward 0 in the second.
            gameObject.transform.localScale = startScale;
            if (resetOpenLogic == false) {
                if (fractionOfJourney <= .5f) {
                    scalePerc = scalePerc + runScaleSpeed;
                    gameObject.transform.localScale = gameObject.transform.localScale + new Vector3(scalePerc, scalePerc, 0);
                } else {
                    if (scalePerc > 0) {
                        scalePerc = scalePerc - runScaleSpeed;
                    }
                    gameObject.transform.localScale = gameObject.transform.localScale + new Vector3(scalePerc, scalePerc, 0);
                }
            }
            // The move clip plays on the first step of each lerp: the open clip for an opening
            // move, the run clip otherwise.
            if (fractionOfJourney > 0 && soundPlayed) {

                soundPlayed = false;
                if(MusicController.isSoundEnabled()) {
                    if (resetOpenLogic) {
                        AudioSource.PlayClipAtPoint(gotiOpenClip,gameObject.transform.position);
                    } else {
                        AudioSource.PlayClipAtPoint(gotiRunClip,gameObject.transform.position,1);
                    }

                }
            }

            // Lerp finished: snap to endPos. The turn handling below runs only after the last
            // square or the opening move.
            if (fractionOfJourney >= 1.0f) {
                moveDone = true;
                scalePerc = 0;

                soundPlayed = true;
                gameObject.transform.position = endPos;

                if (stepsToMove == 0 || resetOpenLogic == true) {
                    player.resetCanRun();
                    player.canOpen = false;
                    move = false;
                    speed = runSpeed;
                    bool killedSomeone = false;
                    Block block = null;
                    if (GO != null) {
                        block = GO.GetComponent<Block>();
                    }
                    if (resetOpenLogic == false) {
                        // Capture check on an unsafe, non-final landing square. Any token of
                        // another color found within the square's sprite bounds and sharing this
                        // square number is sent back. More than one collider is required because
                        // this token is one of them.
                        if ((block == null || block.isSafeBlock == false) && GO.name.Contains("final") == false) {
                            Bounds bounds = GO.GetComponent<SpriteRenderer>().bounds;
                            Collider2D[] collider2D = Physics2D.OverlapAreaAll(new Vector2(bounds.min.x, bounds.min.y), new Vector2(bounds.max.x, bounds.max.y));

                            int collidersCount = collider2D.Length;
                            if (collidersCount > 1) {

                                for (int i = 0; i < collidersCount; i++) {
                                    Goti temp = collider2D[i].gameObject.GetComponent<Goti>();

                                    String colorIn = temp.color;
                                    if (colorIn != color) {
                                        if (temp.currentCubeNumber == currentCubeNumber) {
                                            // The victim loses its collider and is closed, then
                                            // set to walk back from this square. Its killingPlayer
                                            // gets the turn when that walk ends.
                                            temp.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                                            temp.resetGoti();
                                            temp.killedStartPoint = GO.transform.position;
                                            temp.killedStartTime = Time.time;
                                            // The victim's first backward step goes one square
                                            // down, wrapping from 1 to 52.
                                            temp.currentCubeNumber = temp.currentCubeNumber - 1;
                                            if (temp.currentCubeNumber < 1) {
                                                temp.currentCubeNumber = 52;
                                            }
                                            temp.kileldEndPoint = GameObject.Find(""+temp.currentCubeNumber).transform.position;
											temp.killed = true;
                                            temp.killingPlayer = player;
                                            killedSomeone = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // A six or reaching home keeps the turn unless a capture happened. After a
                    // capture, this player gets the turn only when the victim's walk back ends.
                    if (player.dicevalue == 6 || reached == true) {
                        if (!killedSomeone) {
                            player.currentTurn = true;
                        }
                    }
                    // At 56 the token is home. The player's reached count picks the sprite shown
                    // in its color's holder. The fourth token ends this player's game with a place
                    // taken from MainBoard.
                    if (totalMoves == 56) {
                        reached = true;
                        player.reachedCount++;
                        GameObject.Find(color + "reachedholder").GetComponent<SpriteRenderer>().sprite = GameObject.Find("reached" + player.reachedCount).GetComponent<SpriteRenderer>().sprite;
                        if (player.reachedCount == 4) {
                            mainBoardScript.totalWon++;
                            player.currentTurn = false;
                            killedSomeone = false;
                            player.reachedAll = true;
                            player.wonPosition = mainBoardScript.getPosition();
                        }
                    }
                    // Tells Dice that the computer's move has finished, so it may choose a token
                    // again.
                    if (player.isComputer) {
                        player.hasComputerRun = true;
                    }

                    // With no capture and no kept turn, play passes to the next player.
                    if (killedSomeone == false) {
                        if (player.currentTurn == false) {
                            runTurnLogic(false);
                        }
                    }
                } 

                // Cleared after every finished lerp, so an opening move affects only that one
                // lerp.
                resetOpenLogic = false;
            }
            lerping = false;
        }
        // Starts the next lerp only when a move is requested and the token is idle, not home, not
        // opening and not captured.
        if (move == true && stepsToMove != 0 && reached == false && moveDone == true && resetOpenLogic == false && killed == false) {

            if (isOpen) {
                // One square per lerp. Step the square number (52 wraps to 1), count the move, and
                // pick the square's name: the color plus -final at 56, the color plus the number
                // after 50, otherwise the bare number.
                if (stepsToMove > 0 && totalMoves < 57) {
                    objectToFind.Remove(0, objectToFind.Length);
                    currentCubeNumber = currentCubeNumber + 1;
                    totalMoves++;
                    if (currentCubeNumber > 52) {
                        currentCubeNumber = currentCubeNumber - 52;
                    }

                    if (totalMoves == 56) {
                        objectToFind.Append(color);
                        objectToFind.Append("-final");
                        reached = true;
                    } else if (totalMoves > 50) {
                        objectToFind.Append(color + currentCubeNumber);
                    } else {
                        objectToFind.Append(currentCubeNumber);
                    }

                    stepsToMove--;

                    GO = GameObject.Find(objectToFind.ToString());

                    MoveOneBlock(gameObject.transform.position, GO.transform.position);

                }
            } else {
                // A closed token opens onto the player's home square, whose name must parse as an
                // integer; the opening lerp uses openSpeed.
                if (player.canOpen) {
                    isOpen = true;
                    resetOpenLogic = true;
                    GO = player.homeCube;
                    currentCubeNumber = Int32.Parse(player.homeCube.name);
                    Vector3 endPos = player.homeCube.transform.position;
                    MoveOneBlock(gameObject.transform.position, endPos);



                    speed = openSpeed;
                }
            }
        }

    }

    /// <summary>
    /// Arms a lerp, which FixedUpdate runs from the next fixed step on.
    /// </summary>
    private void MoveOneBlock(Vector3 startPos, Vector3 endPos)
    {
        moveDone = false;
        this.startPos = startPos;
        this.endPos = endPos;
        startTime = Time.time;
    }

    private float startTime;
    private Vector3 startPos;
    private Vector3 endPos;
    private bool zChanged = false;

    /// <summary>
    /// While this token can be chosen, it is drawn at z -5 in front and plays its run animation.
    /// That means no token has been touched yet, the player's run flag is set, the move is legal
    /// and the token isn't already moving. zChanged restores z 0 once, when it no longer can be
    /// chosen.
    /// </summary>
    void Update()
    {

        if (player.reachedAll) {
            return;
        }
        if (Dice.gotiTouched == false && player.isCanRun () && canGotiRun() && move == false) {
             zChanged = true;
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -5);
        } else if (zChanged) {
            zChanged = false;
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        }
        if (Dice.gotiTouched == false && player.isCanRun() && canGotiRun() && move == false) {
            startMoveAnimation();
        } else {
            stopMoveAnimation();
        }
    }

    void resetMove()
    {
        move = false;
    }

}
