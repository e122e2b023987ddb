using UnityEngine;

public static class OfflineScene
{
    public static void build()
    {
        Board.build(false);
    }
}
