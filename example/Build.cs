// Helpers for the scene builders: objects, sprites, buttons, texts, input fields and panels,
// named as the README's naming rule says.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
    public static GameObject obj(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    public static GameObject inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    public static Sprite sprite(string name) { return new Sprite(name); }

    /// <summary>An object showing a sprite, as the sprite holders the scripts copy from.</summary>
    public static SpriteRenderer spriteObj(string name, GameObject parent, float x, float y, string spriteName)
    {
        SpriteRenderer sr = obj(name, parent, x, y).AddComponent<SpriteRenderer>();
        sr.sprite = sprite(spriteName);
        return sr;
    }

    public static Button button(string name, GameObject parent, UnityAction onClick)
    {
        GameObject go = obj(name, parent);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    public static Text text(string name, GameObject parent, string value = "")
    {
        Text t = obj(name, parent).AddComponent<Text>();
        t.text = value;
        return t;
    }

    public static InputField input(string name, GameObject parent)
    {
        GameObject go = obj(name, parent);
        go.AddComponent<Image>();
        InputField field = go.AddComponent<InputField>();
        field.textComponent = text("Text", go);
        return field;
    }

    /// <summary>A popup panel with the Animator its close routine sets; hidden until opened.</summary>
    public static GameObject panel(string name, GameObject parent, bool active = false)
    {
        GameObject go = obj(name, parent);
        go.AddComponent<Animator>();
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The results panel, hidden until the board is over: the trophies (with their Text) and names
    /// that the scripts find by path in it are active within it; the four place images, held in
    /// fields, are hidden and returned.
    /// </summary>
    public static GameObject[] resultsPanel(GameObject canvas)
    {
        string[] places = { "first", "second", "third", "fourth" };
        GameObject panel = inactive(obj("BoardOverPanel", canvas));
        GameObject[] images = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            text("Text", obj(places[i] + "place-trophy", panel));
            text(places[i] + "place-name", panel);
            images[i] = inactive(obj(places[i] + (i == 3 ? "PlaceImage" : "placeImage"), panel));
            images[i].AddComponent<Image>();
        }
        return images;
    }

    public static AudioClip clip(string name) { return new AudioClip(name); }
}
