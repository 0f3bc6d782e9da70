/*
 * Builds scene objects in code and returns what it makes, so calls can chain, as in
 * Object(...).Add<Text>(...). Object creates a named GameObject, optionally under a parent. The
 * extension methods Add, Inactive, Sprite, Box and Circle configure that object. Text, Button and
 * Opens are built on Object to make UI pieces. Blank and Blanks supply 1x1 placeholder sprites.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Small helpers the scenes are made with: objects under a parent, texts, buttons wired to the
/// script methods they are made for, and blank placeholder art.
/// </summary>
static class Build
{
    public static GameObject Object(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name);
        if (parent != null)
        {
            // Passing false keeps local values, so the localPosition set next is measured from the
            // parent; with no parent it is the world position.
            gameObject.transform.SetParent(parent, false);
        }
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    public static GameObject Prefab(string name) => Engine.Prefab(name);

    public static T Add<T>(this GameObject gameObject, Action<T> set = null) where T : Component
    {
        T component = gameObject.AddComponent<T>();
        // The callback runs right after AddComponent and before the component is returned, so
        // callers configure it inline; a null callback leaves the defaults.
        set?.Invoke(component);
        return component;
    }

    public static GameObject Inactive(this GameObject gameObject)
    {
        gameObject.SetActive(false);
        return gameObject;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        return Object(name, parent).Add<Text>(t => t.text = text);
    }

    public static Button Button(string name, Transform parent, params UnityAction[] onClick)
    {
        var button = Object(name, parent).Add<Button>();
        button.gameObject.Add<Image>();
        // Listeners are added in the order given; with no actions the button does nothing until a
        // caller adds one, as the help button does.
        foreach (UnityAction action in onClick)
        {
            button.onClick.AddListener(action);
        }
        return button;
    }

    /// <summary>A button that opens a panel, and one inside it that closes it.</summary>
    public static void Opens(string buttonName, GameObject panel, Transform parent)
    {
        Button(buttonName, parent, () => panel.SetActive(true));
        // The close button is named from the panel, e.g. "ShopPanel" gives "CloseShopPanelButton",
        // and sits inside the panel, so it hides along with it.
        Button("Close" + panel.name + "Button", panel.transform, () => panel.SetActive(false));
    }

    /// <summary>
    /// Every call makes a new 1x1 texture; the rect covers it whole and the pivot is its
    /// bottom-left corner.
    /// </summary>
    public static Sprite Blank() => UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

    public static UnityEngine.Sprite[] Blanks(int count)
    {
        var sprites = new UnityEngine.Sprite[count];
        // A count of 0 gives an empty array.
        for (int i = 0; i < count; i++)
        {
            sprites[i] = Blank();
        }
        return sprites;
    }

    public static SpriteRenderer Sprite(this GameObject gameObject) => gameObject.Add<SpriteRenderer>(r => r.sprite = Blank());

    public static BoxCollider2D Box(this GameObject gameObject, float width, float height, bool trigger = false) =>
        gameObject.Add<BoxCollider2D>(c => { c.size = new Vector2(width, height); c.isTrigger = trigger; });

    public static CircleCollider2D Circle(this GameObject gameObject, float radius, bool trigger = false) =>
        gameObject.Add<CircleCollider2D>(c => { c.radius = radius; c.isTrigger = trigger; });
}
