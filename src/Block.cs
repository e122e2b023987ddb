/*
 * Represents a board square that finds the pawns resting on it and, when it is a safe square, lays
 * several of them out side by side at a reduced size. getAllPawns queries physics colliders inside
 * the sprite bounds cached in Start, so Start must run before it is called. It keeps only pawns
 * that have finished moving onto this square, and the static networkRun flag picks whether pawns
 * are read through GotiNetworked or Goti.
 */
using UnityEngine;
using System.Linq;

public class Block : MonoBehaviour {

    private float scaleFactor = 0.04f;
    public bool isHome = false;
    public bool isStar=false;
    public bool isSafeBlock = false;
    public bool isYBlock = false;

    public static bool networkRun = true;
    private Bounds bound;
    private float width;
    private float height;
    private int currentCount=0;
    void Start() {
        bound = GetComponent<SpriteRenderer>().bounds;
		width = GetComponent<SpriteRenderer> ().bounds.size.x;
		height = GetComponent<SpriteRenderer> ().bounds.size.y;
    }

    public Collider2D[] getAllPawns() {

        // The query returns every collider in the rectangle, not only pawns, so the loops below
        // filter them.
        Collider2D[] pawnDetected = Physics2D.OverlapAreaAll(new Vector2(bound.min.x, bound.min.y), new Vector2(bound.max.x, bound.max.y));
        if (networkRun) {

			System.Collections.Generic.List<Collider2D> pawns = new System.Collections.Generic.List<Collider2D> ();

			for (int i = 0; i < pawnDetected.Length; i++) {
				GotiNetworked gotiN = pawnDetected [i].GetComponent<GotiNetworked> ();
				if (gotiN != null) {
					if (!gotiN.move && gotiN.moveDone) {
						// With no GO, a pawn belongs here when its currentCubeNumber as text
						// equals this object's name, so 14 matches a block named "14".
						if (gotiN.GO == null && "" + gotiN.currentCubeNumber == name) {
							pawns.Add (pawnDetected [i]);

						} else if (gotiN.GO != null && gotiN.GO.name == name) {
							
							pawns.Add (pawnDetected [i]);
						}

					}
				}

			}
			// Sorting by color keeps each color in the same slot on every relayout.
			return pawns.OrderBy (o => o.gameObject.GetComponent<GotiNetworked> ().color).ToArray ();
		} else {
			System.Collections.Generic.List<Collider2D> pawns = new System.Collections.Generic.List<Collider2D> ();
			for (int i = 0; i < pawnDetected.Length; i++) {
				Goti goti = pawnDetected [i].GetComponent<Goti> ();
				if (goti != null) {
					if (!goti.move && goti.moveDone) {
						if (goti.GO == null && "" + goti.currentCubeNumber == name) {
							pawns.Add (pawnDetected [i]);

						} else if (goti.GO != null && goti.GO.name == name) {

							pawns.Add (pawnDetected [i]);
						}

					}
				}

			}
			return pawns.OrderBy (o => o.gameObject.GetComponent<Goti> ().color).ToArray ();
		}
           

        
    }
    // Update is called once per frame
    void Update () {
        if (isSafeBlock) {
            Collider2D[] pawns = getAllPawns();
			// For example, a width of 1.0 with 3 pawns gives 0.25, placing them at min+0.25,
			// min+0.5 and min+0.75; with no pawns it divides by 1.
			float widthInterval =isYBlock? height / (pawns.Length + 1): width / (pawns.Length + 1);

			// The layout is redone only when the count changes, not every frame.
			if (currentCount != pawns.Length) {
				scaleFactor=0.04f;
				currentCount = pawns.Length;
				if (pawns.Length == 1) {
					// A lone pawn is centred on the square at its full start scale.
					pawns [0].gameObject.transform.position = gameObject.transform.position;
                    if (networkRun)
                    {
                        pawns[0].gameObject.transform.localScale = pawns[0].gameObject.GetComponent<GotiNetworked>().startScale;
                    }
                    else
                    {
                        pawns[0].gameObject.transform.localScale = pawns[0].gameObject.GetComponent<Goti>().startScale;
                    }
                } else {
					// The shrink grows with crowding, so 3 pawns give 0.04+0.03=0.07.
					scaleFactor+=0.01f*pawns.Length; 
					for (int i = 0; i < pawns.Length; i++) {
						Collider2D pawn = pawns [i];
                        if (networkRun)
                        {
                            // Resetting to startScale first stops the shrink from compounding
                            // across relayouts.
                            pawns[i].gameObject.transform.localScale = pawns[i].gameObject.GetComponent<GotiNetworked>().startScale;
                        }
                        else
                        {
                            pawns[i].gameObject.transform.localScale = pawns[i].gameObject.GetComponent<Goti>().startScale;
                        }
                        if (isYBlock) {
							pawn.gameObject.transform.position = new Vector3 (pawn.gameObject.transform.position.x, bound.min.y + widthInterval * (i + 1), 0);
						}else{
							pawn.gameObject.transform.position = new Vector3 (bound.min.x + widthInterval * (i + 1), pawn.gameObject.transform.position.y, 0);
						}
						pawn.gameObject.transform.localScale += new Vector3 (-scaleFactor, -scaleFactor, 0);

					 

					}

				}
			}

		}
	}

 



}
