/*
 * Keeps the menu's settings and the current car and obstacle sprites on an object that survives
 * scene loads. Awake copies the sprite arrays as the defaults. SaveData writes the settings to
 * PlayerPrefs, and LoadSaveData reads them back, then uses LoadPng to reload each custom picture
 * whose saved path still exists. LoadPng swaps a slot's sprite, marks it personalized and, when
 * asked, stores its path under a key built by SpriteKey. ResetDefaultTextures puts the copies back
 * and deletes those keys.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// The settings chosen in the menu and the car and obstacle sprites, kept across scenes on the
/// "Parameters" object and saved in PlayerPrefs, custom pictures included.
/// </summary>
public class Parameters : MonoBehaviour
{
    // Tablas de dificultad, indexadas por los valores del menú
    public float[] velocidades;
    /// <summary>
    /// The Ind defaults of 1 pick the middle entry of each three-entry table.
    /// </summary>
    public int velocidadInd = 1;
    public float[] obstaculosMin;
    public float[] obstaculosMax;
    public int obstaculosInd = 1;
    public float[] monedasMin;
    public float[] monedasMax;
    public int monedasInd = 1;
    public int[] vidas;
    public int vidasInd = 1;
    public int carriles;
    public int carrilesCopy;
    public int ia = 1;
    public bool autoWin;
    public MainMenu.GameMode gameMode;

    // Coches y fases
    public int car1SpriteId;
    public int car2SpriteId;
    public int roadSpriteId;
    public GameObject[] originalCars;
    public Sprite[] actualCarSprites;
    public bool[] carSpritePersonalized;
    public Sprite[] actualObstacleSprites;
    public bool[] obstacleSpritePersonalized;
    private Sprite[] defaultCarSprites;
    private Sprite[] defaultObstacleSprites;

    public string deviceId;
    public bool volumeOn = true;
    public bool musicOn = true;
    public bool imthefirst;

    private SpritePaths spritePaths;

    void Awake()
    {
        // The object is kept across scene loads, so the race scenes see the choices made in the
        // menu.
        DontDestroyOnLoad(this);
        spritePaths = GetComponent<SpritePaths>();
        // These are copies of the arrays, so later writes into actualCarSprites and
        // actualObstacleSprites leave the defaults intact; the sprites themselves are shared.
        defaultCarSprites = (Sprite[])actualCarSprites.Clone();
        defaultObstacleSprites = (Sprite[])actualObstacleSprites.Clone();
    }

    /// <summary>
    /// Only settings are written here. LoadPng stores picture paths when its save flag is set, and
    /// volumeOn, musicOn and deviceId are not saved.
    /// </summary>
    public void SaveData()
    {
        PlayerPrefs.SetInt("velocidadInd", velocidadInd);
        PlayerPrefs.SetInt("obstaculosInd", obstaculosInd);
        PlayerPrefs.SetInt("monedasInd", monedasInd);
        PlayerPrefs.SetInt("vidasInd", vidasInd);
        PlayerPrefs.SetInt("carriles", carriles);
        PlayerPrefs.SetInt("carrilesCopy", carrilesCopy);
        PlayerPrefs.SetInt("ia", ia);
        PlayerPrefs.SetInt("autoWin", autoWin ? 1 : 0);
        PlayerPrefs.SetInt("gameMode", (int)gameMode);
        PlayerPrefs.SetInt("car1SpriteId", car1SpriteId);
        PlayerPrefs.SetInt("car2SpriteId", car2SpriteId);
        PlayerPrefs.SetInt("roadSpriteId", roadSpriteId);
    }

    /// <summary>
    /// Reads back what SaveData and LoadPng saved; pictures whose file is gone stay default.
    /// </summary>
    public void LoadSaveData()
    {
        // Each read falls back to the field's current value, so a key that was never saved leaves
        // its field unchanged.
        velocidadInd = PlayerPrefs.GetInt("velocidadInd", velocidadInd);
        obstaculosInd = PlayerPrefs.GetInt("obstaculosInd", obstaculosInd);
        monedasInd = PlayerPrefs.GetInt("monedasInd", monedasInd);
        vidasInd = PlayerPrefs.GetInt("vidasInd", vidasInd);
        carriles = PlayerPrefs.GetInt("carriles", carriles);
        carrilesCopy = PlayerPrefs.GetInt("carrilesCopy", carrilesCopy);
        ia = PlayerPrefs.GetInt("ia", ia);
        // autoWin is stored as 1 or 0, and any other stored number reads back as false.
        autoWin = PlayerPrefs.GetInt("autoWin", autoWin ? 1 : 0) == 1;
        gameMode = (MainMenu.GameMode)PlayerPrefs.GetInt("gameMode", (int)gameMode);
        car1SpriteId = PlayerPrefs.GetInt("car1SpriteId", car1SpriteId);
        car2SpriteId = PlayerPrefs.GetInt("car2SpriteId", car2SpriteId);
        roadSpriteId = PlayerPrefs.GetInt("roadSpriteId", roadSpriteId);

        for (int i = 0; i < actualCarSprites.Length; i++)
        {
            // A slot with no saved path, or whose file is gone, keeps its default sprite. LoadPng
            // is called with save false because the path is already stored.
            string path = PlayerPrefs.GetString(SpriteKey(AndroidController.TypeOfObject.CAR, i));
            if (File.Exists(path))
                LoadPng(path, i, AndroidController.TypeOfObject.CAR, false);
        }
        for (int i = 0; i < actualObstacleSprites.Length; i++)
        {
            string path = PlayerPrefs.GetString(SpriteKey(AndroidController.TypeOfObject.OBSTACLE, i));
            if (File.Exists(path))
                LoadPng(path, i, AndroidController.TypeOfObject.OBSTACLE, false);
        }
    }

    /// <summary>
    /// Reads the picture into the car or obstacle slot; with save it is loaded again on the next start.
    /// </summary>
    public void LoadPng(string path, int index, AndroidController.TypeOfObject type, bool save)
    {
        // The 2 by 2 size is only a starting value; LoadImage resizes the texture to the image it
        // reads.
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(path));
        // The sprite spans the whole picture, with its pivot at the centre.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

        switch (type)
        {
            case AndroidController.TypeOfObject.CAR:
                actualCarSprites[index] = sprite;
                carSpritePersonalized[index] = true;
                // Only cars update carSpritePath, so it holds the path of the last car picture
                // loaded.
                spritePaths.carSpritePath = path;
                break;
            case AndroidController.TypeOfObject.OBSTACLE:
                actualObstacleSprites[index] = sprite;
                obstacleSpritePersonalized[index] = true;
                break;
        }

        // The path is stored under a key such as CARSpritePath2, where LoadSaveData looks for it
        // on the next start.
        if (save)
            PlayerPrefs.SetString(SpriteKey(type, index), path);
    }

    /// <summary>
    /// Default sprites back; no picture is personalized or remembered any more.
    /// </summary>
    public void ResetDefaultTextures()
    {
        for (int i = 0; i < actualCarSprites.Length; i++)
        {
            actualCarSprites[i] = defaultCarSprites[i];
            carSpritePersonalized[i] = false;
            // Deleting the keys stops LoadSaveData from bringing the pictures back.
            PlayerPrefs.DeleteKey(SpriteKey(AndroidController.TypeOfObject.CAR, i));
        }
        for (int i = 0; i < actualObstacleSprites.Length; i++)
        {
            actualObstacleSprites[i] = defaultObstacleSprites[i];
            obstacleSpritePersonalized[i] = false;
            PlayerPrefs.DeleteKey(SpriteKey(AndroidController.TypeOfObject.OBSTACLE, i));
        }
        spritePaths.carSpritePath = string.Empty;
    }

    private string SpriteKey(AndroidController.TypeOfObject type, int index)
    {
        // The key starts with the enum member's name: OBSTACLE and index 5 give
        // OBSTACLESpritePath5.
        return type + "SpritePath" + index;
    }
}
