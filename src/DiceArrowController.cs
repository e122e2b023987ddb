/*
 * Hides its own GameObject as soon as the assigned player, or that player's first script entry, is
 * null.
 */
using UnityEngine;

public class DiceArrowController : MonoBehaviour
{
    public PlayerNetworked player;
    
    void Start()
    {
    }

    void Update()
    {
        if (player == null || player.scripts[0] == null)
        {
            this.gameObject.SetActive(false);
        }
    }

}
