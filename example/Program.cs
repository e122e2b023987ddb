// The engine's part: registers how each scene is built, loads selectmode, runs the frames and
// reads a user's taps as typed commands, one a line on standard input.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the engine from text: each input line is one command, and frames advance after it.
/// </summary>
public static class Program
{
    /// <summary>Registers the scene builders and the online dice prefab.</summary>
    public static void register()
    {
        // Scene names map to their static builder methods.
        Engine.scenes["selectmode"] = MenuScenes.selectMode;
        Engine.scenes["selectplayer"] = MenuScenes.selectPlayer;
        Engine.scenes["game-offline"] = OfflineScene.build;
        Engine.scenes["game-online-new"] = OnlineScene.build;
        // The dice prefab is registered as a builder method, not as a built object.
        Engine.resources["dice"] = OnlineScene.dicePrefab;
    }

    /// <summary>Where the data lives: LUDO_DATA, else data/ beside the run.</summary>
    public static void start(string dataFolder)
    {
        // GetFullPath makes the folder absolute against the current directory, so a relative
        // folder such as data resolves there.
        Application.persistentDataPath = Path.GetFullPath(dataFolder);
        Engine.reset();
        PhotonServer.reset();
        register();
        // selectmode is loaded only after the resets and registration, and one frame runs before
        // the first command is read.
        Engine.loadScene("selectmode");
        Engine.frame();
    }

    public static void Main(string[] args)
    {
        // When LUDO_DATA is unset, the relative folder data is used.
        start(Environment.GetEnvironmentVariable("LUDO_DATA") ?? "data");
        string line;
        // The loop ends at end of input, when ReadLine gives null, or once a command sets
        // Engine.quit.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            run(line);
        }
        // The app is closed: preferences are written, as Unity does on quit.
        PlayerPrefs.Save();
    }

    /// <summary>Finds an object by name or path, active or not.</summary>
    public static GameObject find(string path)
    {
        // An active match by name or path is returned at once. Otherwise every object Engine.all
        // yields is scanned, inactive ones included.
        GameObject go = GameObject.Find(path);
        if (go != null) return go;
        string[] parts = path.Split('/');
        foreach (GameObject candidate in Engine.all())
        {
            // Only candidates whose own name equals the last path part are checked. Their parents
            // are then walked upward while each parent's name matches the part before it.
            if (candidate.name != parts[parts.Length - 1]) continue;
            Transform t = candidate.transform;
            int i = parts.Length - 1;
            while (i > 0 && t.parent != null && t.parent.name == parts[i - 1]) { t = t.parent; i--; }
            // i reaches 0 only when every part has matched. For
            // Canvas/BoardOverPanel/firstplaceImage, the parent must be BoardOverPanel (i = 1) and
            // its parent Canvas (i = 0). The top part need not be a root, and when names repeat
            // the first match in Engine.all order is returned.
            if (i == 0) return candidate;
        }
        return null;
    }

    /// <summary>Runs one command, then at least one frame.</summary>
    public static void run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // A blank line is not an error; it just advances one frame.
        if (words.Length == 0) { Engine.frame(); return; }
        // rest is the trimmed text after the command word, with inner spaces kept. So "type
        // yellowInputField Ann Lee" sets the field yellowInputField to "Ann Lee".
        string rest = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "tap": tap(rest); break;
            case "type":
                {
                    int space = rest.IndexOf(' ');
                    string name = space < 0 ? rest : rest.Substring(0, space);
                    GameObject go = find(name);
                    // A name with no text after it clears the field. A missing object, or one
                    // without an InputField, is reported rather than thrown.
                    InputField field = go == null ? null : go.GetComponent<InputField>();
                    if (field == null) Engine.print("no input field " + name);
                    else field.text = space < 0 ? "" : rest.Substring(space + 1);
                    break;
                }
            case "back": Input.pressBack(); break;
            case "wait":
                {
                    float seconds = float.Parse(rest, CultureInfo.InvariantCulture);
                    // wait advances whole frames. With a frame time of 0.1, wait 0.3 runs frames
                    // at t = 0, 0.1 and 0.2, and the half-frame margin keeps float drift from
                    // adding a fourth. It stops early on quit and returns before the trailing
                    // frame below, so wait 0 runs no frame.
                    for (float t = 0; t < seconds - Engine.frameTime / 2 && !Engine.quit; t += Engine.frameTime) Engine.frame();
                    return;
                }
            case "seed": UnityEngine.Random.InitState(int.Parse(rest)); break;
            case "show": show(rest); break;
            // Any value other than on turns the network off.
            case "network": Application.networkOn = rest == "on"; break;
            // The same rule applies here: on pauses, and anything else sends false.
            case "pause": Engine.sendToAll("OnApplicationPause", rest == "on"); break;
            case "remote": remote(words); break;
            default: Engine.print("unknown command " + words[0]); break;
        }
        // Engine.loads counts scene loads, so a change across the frame shows that a load happened
        // during it.
        int loads = Engine.loads;
        Engine.frame();
        // A scene loaded at the end of that frame starts (Start) before the next command, as a
        // user can only tap what is shown.
        if (Engine.loads != loads) Engine.frame();
    }

    static void tap(string name)
    {
        // Unlike show, tap finds only active objects. A Button is clicked directly, and any other
        // object, such as a goti or dice with a collider, is tapped at its world position.
        GameObject go = GameObject.Find(name);
        if (go == null) { Engine.print("no active " + name); return; }
        Button button = go.GetComponent<Button>();
        if (button != null) button.click();
        else Input.tap(go.transform.position);
    }

    static void show(string name)
    {
        GameObject go = find(name);
        if (go == null) { Engine.print(name + ": none"); return; }
        // Builds one line per show: the active state, then the text (an InputField's text wins
        // over a Text), then the sprite (an Image's override sprite before its sprite, else a
        // SpriteRenderer's). Interactable, the audio clip and mute follow, and a position only for
        // objects with a Rigidbody or a 2D collider.
        string s = name + ": " + (go.activeInHierarchy ? "active" : "inactive");
        Text text = go.GetComponent<Text>();
        InputField field = go.GetComponent<InputField>();
        if (field != null) s += ", text '" + field.text + "'";
        else if (text != null) s += ", text '" + text.text + "'";
        Image image = go.GetComponent<Image>();
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        if (image != null) s += ", sprite " + spriteName(image.overrideSprite ?? image.sprite);
        else if (sr != null) s += ", sprite " + spriteName(sr.sprite);
        Selectable sel = go.GetComponent<Selectable>();
        if (sel != null) s += ", interactable " + sel.interactable.ToString().ToLower();
        AudioSource source = go.GetComponent<AudioSource>();
        if (source != null) s += ", clip " + (source.clip == null ? "none" : source.clip.name) + ", mute " + source.mute.ToString().ToLower();
        if (go.GetComponent<Rigidbody>() != null || go.GetComponent<Collider2D>() != null) s += ", at " + go.transform.position;
        Engine.print(s);
    }

    static string spriteName(Sprite sprite) { return sprite == null ? "none" : sprite.name; }

    static void remote(string[] w)
    {
        // A command that is too short indexes past the end of w, and that IndexOutOfRangeException
        // is caught and reported as missing arguments.
        try
        {
            switch (w[1])
            {
                // The colour argument (w[4] for create, w[3] for join) also picks where that
                // remote player's dice spawns.
                case "create": PhotonServer.remoteCreate(w[2], w[3], w[4], int.Parse(w[5]), OnlineScene.spawn(w[4])); break;
                case "join": PhotonServer.remoteJoin(w[2], w[3], int.Parse(w[4]), OnlineScene.spawn(w[3])); break;
                case "roll":
                case "move":
                    {
                        // That device rolls only on its turn, and moves a goti only after its roll.
                        GameObject go = PhotonServer.remoteDice(w[2]);
                        DiceNetworked dice = go == null ? null : go.GetComponent<DiceNetworked>();
                        // A roll or move is refused with a printed reason unless currentPlayer
                        // equals this dice's turnNumber. A move also needs a roll first (a
                        // dicevalue other than 0) and no goti moved yet (gotiTouched), and it
                        // moves by the rolled value rather than a typed one.
                        if (dice == null) Engine.print("no dice of " + w[2]);
                        else if (dice.networkManager.currentPlayer != dice.turnNumber) Engine.print("not " + w[2] + "'s turn");
                        else if (w[1] == "roll")
                        {
                            // As that device's own roll does before it sends the number.
                            DiceNetworked.gotiTouched = false;
                            // The typed number is sent as that device's rolled value.
                            PhotonServer.remoteRoll(w[2], int.Parse(w[3]));
                        }
                        else if (dice.player.dicevalue == 0) Engine.print(w[2] + " has not rolled");
                        else if (DiceNetworked.gotiTouched) Engine.print(w[2] + " has already moved");
                        else PhotonServer.remoteMove(w[2], w[3], dice.player.dicevalue);
                        break;
                    }
                // start passes straight to PhotonServer, and leave does too with w[2].
                case "start": PhotonServer.remoteStart(); break;
                case "leave": PhotonServer.remoteLeave(w[2]); break;
                default: Engine.print("unknown remote command " + w[1]); break;
            }
        }
        catch (IndexOutOfRangeException)
        {
            Engine.print("remote: missing arguments");
        }
    }
}
