using UnityEngine;
using System;

public class ComputerStrategy {
    public static bool calculating = false;
    /// <summary>
    /// Priority order is to open an unopened pawn when allowed, then exact finish at 56, then past
    /// square 52, then a capture on an unsafe square. Otherwise it picks the open pawn with most
    /// moves, or null. calculating is set here and never cleared.
    /// </summary>
    public static Goti getGoti(Player player, int diceValue) {
        calculating = true;
        Goti gotiToRun=null;
        if (player.canOpen)
        {
            foreach (Goti goti in player.scripts)
            {
                if (!goti.isOpen)
                {
                    return goti;
                }
            }
        }
        foreach (Goti goti in player.scripts) {
            if (!goti.reached && goti.canGotiRun()) {
                if ((!goti.isOpen) && player.canOpen)
                {
                    return goti;
                }
                else if (goti.isOpen) {
                    if(goti.totalMoves+diceValue== 56)
                    {
                        return goti;
                    }
                    int oldNumber = goti.currentCubeNumber;
                    int total = oldNumber + diceValue;
                    // Totals above 52 return without looking up a block.
                    if (total > 52)
                    {
                        return goti;
                    }
                    // Squares are found by a name equal to their number.
                    GameObject gameObject = GameObject.Find("" + total);
                    Block block = gameObject.GetComponent<Block>();
                    Collider2D[] pawnDetected = block.getAllPawns();

                    if (pawnDetected.Length > 0 && !block.isSafeBlock)
                    {
                        foreach (Collider2D onePawn in pawnDetected)
                        {
                            // Every pawn found must carry a Goti component.
                            if (!( onePawn.gameObject.GetComponent<Goti>().color.Equals(goti.color)))
                            {
                              
                                return goti;
                            }
                        }
                     
                    }
                    if (gotiToRun == null || goti.totalMoves>gotiToRun.totalMoves) {
                        gotiToRun = goti;
                    }
                   
                }
            }
        }
        
        
        return gotiToRun;
    }

   
}
