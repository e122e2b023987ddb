using UnityEngine;

public static class OnlineScene
{
    public static void build()
    {
        Board.build(true);
    }

    public static Object dicePrefab()
    {
        return null;
    }
}
