/*
 * Runs one player's turn: shows whose turn it is, reads a tap or click on the dice or on a token,
 * rolls, and hands the chosen token its steps. A roll is drawn and checked by checkAllGotis, and
 * it is redrawn whenever GotiExistOnBlockException is thrown. RunDiceAfterAnimation then shows the
 * face and either passes the turn, moves the single legal token, or waits for a token tap handled
 * by CheckTouch. Computer players go through the same CheckTouch path from a delayed coroutine,
 * with ComputerStrategy choosing the token. The static gotiTouched flag, shared by all dice and
 * tokens, stops a second token from being started for the same roll.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using AssemblyCSharp;

public class Dice : MonoBehaviour
{

    public Player player;
    public GameObject playerHomeCube;
    public GameObject goti1;
    public GameObject goti2;
    public GameObject goti3;
    public GameObject goti4;
    /// <summary>
    /// Set by checkAllGotis: true when no token can run for the roll, so the turn passes after the
    /// animation.
    /// </summary>
    public bool noOptionThanDice = true;

    public string dicename;
    public int position;
    public string color;

    [HideInInspector]
    public Text nameHolder;

    private GameObject[] gotiArr = new GameObject[4];

    private HashSet<string> targetBlocks = new HashSet<string>();
    /// <summary>
    /// False while a RunComputerTurn coroutine is waiting, so Update doesn't start another one
    /// every frame.
    /// </summary>
    private bool computerDelay = true;

    private Animator animator;
    private Animator diceAnimator;
    private MainBoard mainBoardScript;

    /// <summary>
    /// Shared by every Dice and Goti: false after a roll, true once a token has been started for
    /// that roll.
    /// </summary>
    public static bool gotiTouched = false;

    /// <summary>
    /// Sixes in a row for this player; a third one is redrawn.
    /// </summary>
    private int sixCount;

    public GameObject diceArrow;
    public GameObject trophyObject;
    public AudioClip rollClip;

    private Camera mainCamera;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // The Player is built from the four tokens and the home square set in the inspector; other
        // objects are found by name.
        player = new Player(goti1, goti2, goti3, goti4, playerHomeCube);


        gotiArr [0] = goti1;
        gotiArr [1] = goti2;
        gotiArr [2] = goti3;
        gotiArr [3] = goti4;

        animator = diceArrow.GetComponent<Animator> ();
        diceAnimator = GetComponent<Animator> ();

        mainBoardScript = GameObject.Find ("holder").GetComponent<MainBoard> ();

        // The name label is found by the name color followed by -name-holder, and its text is
        // emptied.
        nameHolder = GameObject.Find (color + "-name-holder").GetComponent<Text> ();
        nameHolder.text = string.Empty;


        // A color outside these four leaves position as set in the inspector.
        switch (color) {
        case "yellow":
            position = 0;
            break;
        case "green":
            position = 1;
            break;
        case "red":
            position = 2;
            break;
        case "blue":
            position = 3;
            break;
        }


    }

    /// <summary>
    /// Checks the conditions of all gotis, especially gotis of the same color blocking the target block. There are 52 blocks in total excluding final
    /// </summary>
    /// <returns>The only goti that can run, or null.</returns>
    /// <param name="numberToCheck">Number to check.</param>
    private Goti checkAllGotis(int numberToCheck)
    {
        Goti returnGoti = null;

        targetBlocks.Clear();

        if (player != null) {
                
            // First pass. The whole roll is rejected by throwing when an open, unreached token's
            // target for this roll is an unsafe square that already holds a token of this dice's
            // color which last landed there; CheckTouch then draws again. Final squares and
            // targets without a Block are not checked.
            for (int i = 0; i < 4; i++) {
                Goti currentGoti = player.scripts [i];

                if (currentGoti.isOpen && !currentGoti.reached) {
                    string target = currentGoti.getNextTarget (numberToCheck);
                    if (target.Length == 0) {
                        continue;
                    }
                    if (target.Contains ("final")) {
                        continue;
                    }
                    GameObject targetObj = GameObject.Find (target);

                    if (targetObj != null) {
                        Block blockObj = targetObj.GetComponent<Block> ();
                        if (blockObj != null) {
                            if (!blockObj.isSafeBlock) {
                                Bounds bounds = blockObj.GetComponent<SpriteRenderer> ().bounds;
                                Collider2D[] collider2D = Physics2D.OverlapAreaAll (new Vector2 (bounds.min.x, bounds.min.y), new Vector2 (bounds.max.x, bounds.max.y));
                                if(collider2D.Length > 0) 
                                {
                                    for(int j=0;j<collider2D.Length;j++) {
                                        Goti tempGoti = collider2D[j].gameObject.GetComponent<Goti>();
                                        if(tempGoti.color.Equals(color))
                                        {
                                            if(tempGoti.GO.name !=null) {
                                                if(tempGoti.GO.name == targetObj.gameObject.name)
                                                {
                                                    throw new AssemblyCSharp.GotiExistOnBlockException();
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }

            // Second pass. If no token is runnable, noOptionThanDice stays true and null is
            // returned. If exactly one is, it is returned. A second runnable token returns null
            // with noOptionThanDice false, so the player must choose. Example: with tokens 1 and 3
            // runnable, token 1 is kept, then token 3 clears it and stops the loop.
            noOptionThanDice = true;

            for (int i = 0; i < 4; i++) {
                Goti temp = player.scripts [i];
                if (temp.canGotiRun ()) {                        
                    if (!noOptionThanDice && returnGoti != null) {
                        //more than one option to play
                        returnGoti = null;
                        break;
                    }
                    returnGoti = temp;
                    noOptionThanDice = false;
                }
            }
        }

        return returnGoti;

    }

    // Update is called once per frame
    void Update()
    {
        // When all tokens are home, the trophy for the player's finishing place is shown, found by
        // name.
        if (player.reachedAll) {
            trophyObject.GetComponent<SpriteRenderer> ().sprite = GameObject.Find ("trophy" + player.wonPosition).GetComponent<SpriteRenderer> ().sprite;
            trophyObject.SetActive(true);
        }

        if (mainBoardScript.boardOver) {
            diceArrow.SetActive (false);
            return;
        }

        if(MainBoard.paused || player.reachedAll) {
            diceArrow.SetActive(false);
            return;
        }

        if (player != null) {
            if (!player.isPlaying) {
                Destroy (gameObject);
            }
        }

        if (player.currentTurn) {
            diceArrow.SetActive (true);
        } else {
            diceArrow.SetActive (false);
        }


        // The arrow animates while it is this player's turn and the dice has not been rolled yet.
        if (player != null&&player.currentTurn && player.isCanRun() == false) {
            animator.SetBool ("isturn", true);
        } else {
            animator.SetBool ("isturn", false);
        }

        // Input is read only in the Windows editor (mouse release) and on Android (touch start);
        // both pass the phase as ended.
        if (Application.platform == RuntimePlatform.WindowsEditor) {

            if (player!=null) {
                if (player.isPlaying) {
                    if (player.isComputer) {
                        // A computer player acts on its turn or after its roll; computerDelay lets
                        // only one coroutine wait at a time.
                        if (player.currentTurn || player.isCanRun()) {
                            if (computerDelay) {
                                StartCoroutine(RunComputerTurn());
                            }
                        }

                    }

                    if (Input.GetMouseButtonUp(0) && player.isComputer == false) {
                        CheckTouch (Input.mousePosition, "ended", dicename);
                    }
                }
            }
        } 
        else if (Application.platform == RuntimePlatform.Android) {
           
            if (player!=null&&player.isPlaying) {
                if (player.isComputer) {
                    // Same computer and input handling as in the editor branch, with touch in
                    // place of the mouse.
                    if (player.currentTurn || player.isCanRun()) {
                        if (computerDelay) {
                            StartCoroutine(RunComputerTurn());
                        }
                    }

                }
                if (Input.touchCount > 0 && player.isComputer == false) {
                    Touch touch = Input.GetTouch (0);
                    if (touch.phase == TouchPhase.Began) {
                        CheckTouch (touch.position, "ended", dicename);
                    }
                  
                }
            }
        }
    }

    /// <summary>
    /// After one second, calls CheckTouch as if tapped. The position is ignored for computers, so
    /// CheckTouch either rolls or picks a token, depending on the player's state.
    /// </summary>
    private IEnumerator RunComputerTurn()
    {
        computerDelay = false;
        yield return new WaitForSeconds(1);
        CheckTouch (new Vector3(1,1,1), "ended", null);
        computerDelay = true;
    }

    /// <summary>
    /// Waits for the roll animation, stops it, and shows the face sprite found by the name n_n for
    /// the roll n.
    /// </summary>
    private IEnumerator RunDiceAfterAnimation(Goti goti)
    {
        yield return new WaitForSeconds (.3f);
        diceAnimator.enabled = false;
        gameObject.GetComponent<SpriteRenderer> ().sprite = GameObject.Find (player.dicevalue + "_" + player.dicevalue).GetComponent<SpriteRenderer>().sprite;

        // With no legal move the run flag is cleared and the turn passes; with exactly one, it
        // moves by itself, unless the player tapped it during the animation.
        if (noOptionThanDice) {
            //no option than dice
            player.resetCanRun ();
            mainBoardScript.nextPlayer ();
        } else if (goti != null && !Dice.gotiTouched) {    
            //Found a target Goti, so start moving
            Dice.gotiTouched = true;
            goti.stepsToMove = player.dicevalue;
            goti.move = true;
        }
    }

    /// <summary>
    /// For a human, finds the collider at the world point under pos. It then either rolls or starts
    /// a token. It rolls if it is the player's turn and they haven't rolled, and for a human only
    /// if the dice itself was hit. It starts a token if the player has rolled and no token was
    /// started yet.
    /// </summary>
    private void CheckTouch (Vector3 pos, string phase, string name)
    {

        Vector2 touchPos ;
        Vector3 wp;
        Collider2D touchedBlocks = null;
        if (player.isComputer == false) {
            wp = Camera.main.ScreenToWorldPoint (pos);
            touchPos = new Vector2 (wp.x, wp.y);
            touchedBlocks = Physics2D.OverlapPoint (touchPos);
        }

        /**
         * Chance to roll dice owner
         */
        if ((player.isComputer && player.isCanRun() == false && player.currentTurn) 
                || (player.currentTurn && player.isCanRun() == false && touchedBlocks != null  && touchedBlocks.gameObject.name == dicename)) {

            if(MusicController.isSoundEnabled()) {
                AudioSource.PlayClipAtPoint(rollClip,gameObject.transform.position);
            }

            // A new roll clears the shared touched flag. currentTurn is cleared so the dice can't
            // be rolled again before the move.
            gotiTouched = false;


            player.currentTurn = false;

            // Range with int bounds excludes the upper bound, so rolls are 1 to 6.
            int generatedDiceNumber = UnityEngine.Random.Range (1, 7);
            if (generatedDiceNumber == 1 || generatedDiceNumber == 6) {
                player.canOpen = true;
            }
            player.enableCanRun();
            player.dicevalue = generatedDiceNumber;
            bool done = false;
            Goti selectedGoti = null;
            // Redraws until a roll is accepted; a third six in a row, or a roll that would put a
            // token onto its own color, throws. Example: sixCount 2 and a six gives 3 and a
            // redraw. Further sixes keep it above 2, so redraws go on until a non-six resets it to
            // 0.
            do {
                // canOpen is recomputed on each draw, so a redrawn roll that isn't a 1 or 6
                // doesn't keep it.
                player.canOpen = false;
                try {
                    if (generatedDiceNumber == 6) {
                        sixCount++;
                    } else {
                        sixCount = 0;
                    }
                    if (generatedDiceNumber == 1 || generatedDiceNumber == 6) {
                        player.canOpen = true;
                        if (generatedDiceNumber == 6 && sixCount > 2) {
                            Debug.Log("alread got two sixes");
                            throw new GotiExistOnBlockException();
                        }
                    }

                    selectedGoti = checkAllGotis (generatedDiceNumber);

                    done = true;

                } catch (GotiExistOnBlockException) {
                    Debug.Log("reset called ");
                    // A six refused for its blocked target does not count towards three in a row.
                    if (generatedDiceNumber == 6 && sixCount <= 2) {
                        sixCount--;
                    }
                    generatedDiceNumber =  UnityEngine.Random.Range (1, 7);
                    player.dicevalue = generatedDiceNumber;
                    done = false;
                }
            }while(done == false);

            // The face is set by RunDiceAfterAnimation, which also passes the turn or moves the
            // single legal token.
            diceAnimator.enabled = true;
            StartCoroutine (RunDiceAfterAnimation (selectedGoti));

        } 
        /**
         * Chance to run goti
         */
        else if (player.isCanRun () == true && Dice.gotiTouched == false) {
            // The computer chooses once per finished move: hasComputerRun is cleared here and set
            // again by Goti when the move completes.
            if (player.isComputer && player.hasComputerRun) {
                if (player.isComputer) {
                    player.hasComputerRun = false;
                }
                Goti goti = ComputerStrategy.getGoti (player, player.dicevalue);
                goti.stepsToMove = player.dicevalue; 
                goti.move = true;

            } else if (touchedBlocks !=null && touchedBlocks.gameObject != null) {
              
                // A human may start only a runnable token of their own. Setting gotiTouched also
                // stops the automatic move in RunDiceAfterAnimation.
                Goti goti = touchedBlocks.gameObject.GetComponent<Goti> ();
                if (goti != null) {
                    if (goti.canGotiRun () && goti.player == player) {
                        Dice.gotiTouched = true;
                        goti.stepsToMove = player.dicevalue; 
                        goti.move = true;

                    }
                }
            }
        }

    }


}
