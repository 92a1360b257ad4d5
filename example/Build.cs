// Shared helpers for the example's scene builders (the part a Unity scene file does: make objects, wire fields).
// Inside a builder class whose method is named Build, call these as global::Build.Obj(...).
using UnityEngine;
using UnityEngine.UI;

public static class Build
{
    // A new empty GameObject under parent, at local position x, y.
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    // A new GameObject with component T.
    public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component
    {
        return Obj(name, parent, x, y).AddComponent<T>();
    }

    // A SpriteRenderer with a blank placeholder sprite of w x h world units; a BoxCollider2D of that size when collider.
    public static SpriteRenderer Sprite(string name, Transform parent, float x, float y, float w = 1, float h = 1, bool collider = false, int order = 0)
    {
        SpriteRenderer sr = Add<SpriteRenderer>(name, parent, x, y);
        sr.sprite = Host.Sprite(name, w, h);
        sr.sortingOrder = order;
        if (collider)
        {
            sr.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        }
        return sr;
    }

    // The main camera: tagged MainCamera, orthographic of that size.
    public static Camera Camera(float size, float x = 0, float y = 0)
    {
        GameObject go = Obj("Main Camera", null, x, y);
        go.tag = "MainCamera";
        go.transform.position = new Vector3(x, y, -10);
        Camera cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = size;
        return cam;
    }

    // A UI object: a RectTransform with component T.
    public static T UI<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
    {
        GameObject go = Obj(name, parent, x, y);
        go.AddComponent<RectTransform>();
        return go.AddComponent<T>();
    }

    // A UI Image (blank placeholder sprite).
    public static Image Image(string name, Transform parent, float x = 0, float y = 0)
    {
        Image image = UI<Image>(name, parent, x, y);
        image.sprite = Host.Sprite(name);
        return image;
    }

    // A UI Text.
    public static Text Text(string name, Transform parent, string text = "", float x = 0, float y = 0)
    {
        Text t = UI<Text>(name, parent, x, y);
        t.text = text;
        return t;
    }

    // A UI Button with its Image.
    public static Button Button(string name, Transform parent, float x = 0, float y = 0)
    {
        Image image = Image(name, parent, x, y);
        return image.gameObject.AddComponent<Button>();
    }

    // A clip by name: Resources gives every clip name a silent placeholder clip.
    public static AudioClip Clip(string name)
    {
        return Resources.Load<AudioClip>(name);
    }
}
