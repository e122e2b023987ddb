// The board that the offline and the online game share: track squares 1..52 with Block, each
// colour's home column and final square, the yards with the gotis, and the sprite holders that
// the scripts copy sprites from. Squares carry no collider; gotis carry small ones.
using System.Linq;
using UnityEngine;

public static class Board
{
    public static readonly string[] colours = { "yellow", "green", "red", "blue" };
    public static readonly int[] starts = { 1, 14, 27, 40 };
    static readonly int[] stars = { 9, 22, 35, 48 };
    const float gap = 1.2f;

    /// <summary>Square n (1..52) on the edge of a 14 by 14 grid, going round from the bottom left.</summary>
    public static Vector3 square(int n)
    {
        int k = n - 1;
        if (k < 14) return cell(k, 0);
        if (k < 27) return cell(13, k - 13);
        if (k < 40) return cell(13 - (k - 26), 13);
        return cell(0, 13 - (k - 39));
    }

    static Vector3 cell(float x, float y) { return new Vector3(x * gap, y * gap, 0); }

    /// <summary>Home column square i (0..4, then 5 for the final), going in from the colour's side.</summary>
    static Vector3 home(int colour, int i)
    {
        switch (colour)
        {
            case 0: return cell(1 + i, 1);
            case 1: return cell(12, 1 + i);
            case 2: return cell(12 - i, 12);
            default: return cell(1, 12 - i);
        }
    }

    static readonly Vector3[] yards = { cell(3.5f, 4), cell(9.5f, 4), cell(9.5f, 9), cell(3.5f, 9) };

    /// <summary>A goti's yard spot, its homeCube.</summary>
    public static Vector3 yard(int colour, int i)
    {
        return yards[colour] + new Vector3((i % 2) * gap, (i / 2) * gap, 0);
    }

    /// <summary>Where each colour's dice lies, off the track.</summary>
    public static Vector3 dicePlace(int colour)
    {
        Vector3[] places = { cell(-3, -3), cell(16, -3), cell(16, 16), cell(-3, 16) };
        return places[colour];
    }

    public static void build(bool networked)
    {
        GameObject board = Build.obj("board");
        for (int n = 1; n <= 52; n++)
        {
            Vector3 p = square(n);
            SpriteRenderer sr = Build.spriteObj("" + n, board, p.x, p.y, "square");
            Block block = sr.gameObject.AddComponent<Block>();
            block.isHome = starts.Contains(n);
            block.isStar = stars.Contains(n);
            block.isSafeBlock = block.isHome || block.isStar;
            // Squares on the left and right edges hold pawns one above another.
            block.isYBlock = (n > 14 && n < 27) || n > 40;
        }
        for (int c = 0; c < 4; c++)
        {
            string colour = colours[c];
            for (int i = 0; i < 5; i++)
            {
                Vector3 p = home(c, i);
                Build.spriteObj(colour + ((starts[c] - 1 + 51 + i) % 52 + 1), board, p.x, p.y, colour + "-home");
            }
            Vector3 f = home(c, 5);
            Build.spriteObj(colour + "-final", board, f.x, f.y, colour + "-final");
            for (int i = 0; i < 4; i++)
            {
                Vector3 y = yard(c, i);
                GameObject spot = Build.obj(colour + "-yard-" + (i + 1), board, y.x, y.y);
                goti(colour, i + 1, spot, networked);
            }
        }
        holders();
    }

    static void goti(string colour, int number, GameObject spot, bool networked)
    {
        GameObject go = Build.obj(colour + "_" + number, null, spot.transform.position.x, spot.transform.position.y);
        go.transform.localScale = new Vector3(0.4f, 0.4f, 1);
        go.AddComponent<SpriteRenderer>().sprite = Build.sprite(colour + "-goti");
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Animator>();
        if (networked)
        {
            GotiNetworked g = go.AddComponent<GotiNetworked>();
            g.color = colour;
            g.homeCube = spot;
            g.gotiRunClip = Build.clip("gotirun");
            g.gotiOpenClip = Build.clip("gotiopen");
            g.killedClip = Build.clip("killed");
        }
        else
        {
            Goti g = go.AddComponent<Goti>();
            g.color = colour;
            g.homeCube = spot;
            g.gotiRunClip = Build.clip("gotirun");
            g.gotiOpenClip = Build.clip("gotiopen");
            g.killedClip = Build.clip("killed");
        }
    }

    /// <summary>The sprites the scripts copy by name: dice faces, trophies, reached counts, won circles, reached holders.</summary>
    static void holders()
    {
        GameObject holder = Build.obj("sprites", null, 100, 100);
        for (int i = 1; i <= 6; i++) Build.spriteObj(i + "_" + i, holder, 100 + i, 100, i + "_" + i);
        for (int i = 1; i <= 4; i++)
        {
            Build.spriteObj("trophy" + i, holder, 100 + i, 102, "trophy" + i);
            Build.spriteObj("reached" + i, holder, 100 + i, 104, "reached" + i);
        }
        for (int c = 0; c < 4; c++)
        {
            Build.spriteObj(colours[c] + "-won-circle", holder, 100 + c, 106, colours[c] + "-won-circle");
            Build.spriteObj(colours[c] + "reachedholder", holder, 100 + c, 108, "reached0");
        }
    }
}
