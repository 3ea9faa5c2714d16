// The host's helpers for building scene objects as a Unity scene file would hold them: blank
// placeholder art and plain Inspector values.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static class Scene
{
    public static GameObject Object(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // The parent is set before the position, so x and y are local to the parent.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static GameObject Ui(string name, Transform parent)
    {
        // UI objects get a RectTransform and no position; Panel's cast depends on that.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.parent = parent;
        return go;
    }

    public static RectTransform Panel(string name, Transform parent)
    {
        return (RectTransform)Ui(name, parent).transform;
    }

    public static Text Label(string name, Transform parent, string text)
    {
        Text label = Ui(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static Image Picture(string name, Transform parent, Sprite sprite)
    {
        Image image = Ui(name, parent).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    /// <summary>A button with its Image, Animator and Text child; onClick as the Inspector's list.</summary>
    public static Button Button(string name, Transform parent, string label, UnityAction onClick)
    {
        // The button's own Image comes from Picture with no sprite, and its label is a child named
        // Text.
        GameObject go = Picture(name, parent, null).gameObject;
        go.AddComponent<Animator>();
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        Label("Text", go.transform, label);
        return button;
    }

    /// <summary>A blank placeholder sprite.</summary>
    public static Sprite Sprite(string name)
    {
        // A 64 by 64 texture used whole as the sprite, with the pivot at the centre. The name set
        // next is what Screen prints.
        Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    public static Sprite[] Sprites(string name, int count)
    {
        var sprites = new Sprite[count];
        // Names are the base name plus the index: Sprites("car", 4) gives car0 to car3.
        for (int i = 0; i < count; i++) sprites[i] = Sprite(name + i);
        return sprites;
    }

    public static SpriteRenderer SpriteObject(string name, Transform parent, Sprite sprite, float x = 0, float y = 0)
    {
        SpriteRenderer renderer = Object(name, parent, x, y).AddComponent<SpriteRenderer>();
        renderer.sprite = sprite;
        return renderer;
    }

    /// <summary>Silent placeholder music of the given length.</summary>
    public static AudioClip Clip(string name, float seconds)
    {
        // The sample count is seconds times 44100, in two channels, not streamed; 5 seconds gives
        // 220500 samples.
        return AudioClip.Create(name, (int)(seconds * 44100), 2, 44100, false);
    }

    public static void Camera()
    {
        GameObject camera = Object("Main Camera", null, 0, 0);
        // Tagged MainCamera. An orthographic size of 10 shows 10 units above and below the
        // camera's centre.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographicSize = 10;
    }

    /// <summary>The road: three tiles that wrap, and the start and finish lines.</summary>
    public static RoadController Road()
    {
        GameObject go = Object("Road Manager");
        RoadController road = go.AddComponent<RoadController>();
        road.roadSprites = Sprites("road", 3);
        road.modules = new Transform[3];
        for (int i = 0; i < road.modules.Length; i++)
            road.modules[i] = SpriteObject("Road" + i, go.transform, road.roadSprites[0], 0, -12 + 12 * i).transform;
        road.startingLine = SpriteObject("StartingLine", go.transform, Sprite("startingLine")).transform;
        road.finishLine = SpriteObject("FinishLine", go.transform, Sprite("finishLine")).transform;
        // The start and finish lines begin hidden.
        road.startingLine.gameObject.SetActive(false);
        road.finishLine.gameObject.SetActive(false);
        return road;
    }

    /// <summary>AndroidPlug, which the Java plugin's messages reach, and its three texts.</summary>
    public static AndroidController AndroidPlug(AndroidController.SceneType sceneType, Transform canvas)
    {
        // AndroidPlug is a root object, while its texts go under the canvas given.
        AndroidController android = Object("AndroidPlug").AddComponent<AndroidController>();
        android.sceneType = sceneType;
        android.javaText = Label("JavaText", canvas, string.Empty);
        android.javaText2 = Label("JavaText2", canvas, string.Empty);
        android.javaText3 = Label("JavaText3", canvas, string.Empty);
        return android;
    }

    /// <summary>A car: the script on the root with its box, the Sprite child (animator, engine
    /// vibration) and the Trail child.</summary>
    public static GameObject Car(string name, Type script, Sprite sprite, float x = 0, float y = 0)
    {
        GameObject car = Object(name, null, x, y);
        // The script goes on the root with a 1.2 by 2.0 box. The body and trail are children named
        // Sprite and Trail, with the trail one unit below the root.
        car.AddComponent(script);
        car.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 2.0f);
        SpriteRenderer body = SpriteObject("Sprite", car.transform, sprite);
        body.gameObject.AddComponent<Animator>();
        body.gameObject.AddComponent<EngineVibration>();
        GameObject trail = Object("Trail", car.transform, 0, -1);
        trail.AddComponent<LineRenderer>();
        trail.AddComponent<LineRendererTrail>();
        return car;
    }
}
