using PlayerPropsNameSpace;
using System.Collections.Generic;
using UnityEngine;

public class PlayersHolder : Singleton<PlayersHolder> {

    /// <summary>
    /// Static, so every PlayersHolder shares one list that outlives the instance; nothing here
    /// clears it.
    /// </summary>
    public static List<PlayerProps> playerList = new List<PlayerProps>();

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
