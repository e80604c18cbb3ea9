/*
 * Builds scene objects and placeholder assets in code. Obj makes a named object, optionally
 * parented and positioned, and sets whether it is active. Add, Text, Image, Button and SpriteObj
 * all go through Obj. Every visual helper also calls Sprite, so each image or sprite renderer gets
 * a one-pixel sprite named after its object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// Small helpers for building scene objects in code, as a scene file would hold them.
static class Build
{
    public static GameObject Obj(string name, GameObject parent = null, bool active = true, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        // worldPositionStays is false, so the position set next is relative to the parent: x = 2
        // under a parent at x = 5 ends up at world x = 7 when the parent is unrotated and
        // unscaled.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    public static Text Text(string name, GameObject parent, string text = "", bool active = true)
    {
        Text t = Add<Text>(name, parent, active);
        t.text = text;
        return t;
    }

    public static Image Image(string name, GameObject parent, bool active = true)
    {
        Image image = Add<Image>(name, parent, active);
        image.sprite = Sprite(name);
        return image;
    }

    public static GameObject Button(string name, GameObject parent, Action onClick, bool active = true)
    {
        GameObject go = Obj(name, parent, active);
        go.AddComponent<Image>().sprite = Sprite(name);
        Button button = go.AddComponent<Button>();
        // The Action is wrapped in a lambda because onClick takes a UnityAction. A null onClick
        // leaves the button with no listener.
        if (onClick != null) button.onClick.AddListener(() => onClick());
        return go;
    }

    public static SpriteRenderer SpriteObj(string name, GameObject parent, bool active = true, float x = 0, float y = 0)
    {
        SpriteRenderer sr = Obj(name, parent, active, x, y).AddComponent<SpriteRenderer>();
        sr.sprite = Sprite(name);
        return sr;
    }

    // Missing art: a blank placeholder that carries a name only.
    public static Sprite Sprite(string name)
    {
        // A 1×1 texture, the whole texture as the rect, and the pivot at its centre.
        Sprite s = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    public static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        // The index is appended to the name, so Sprites("ball", 3) yields ball0, ball1 and ball2.
        // A count of 0 gives an empty array.
        for (int i = 0; i < count; i++) sprites[i] = Sprite(name + i);
        return sprites;
    }

    public static Material Material(string name, Color color)
    {
        Material m = new Material(Shader.Find("Sprites/Default"));
        m.name = name;
        m.color = color;
        return m;
    }

    public static AudioClip Clip(string name)
    {
        // One sample, one channel, 44100 Hz, not streamed: a clip that carries only its name.
        AudioClip clip = AudioClip.Create(name, 1, 1, 44100, false);
        return clip;
    }

    public static RuntimeAnimatorController Controller(string name)
    {
        RuntimeAnimatorController c = new RuntimeAnimatorController();
        c.name = name;
        return c;
    }
}
