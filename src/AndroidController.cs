/*
 * Routes input for up to two big buttons to the menu, game, car and results components, picking
 * the receiver by sceneType. Input arrives as short string messages through MessageFromJava, or
 * from keyboard keys in Update, which call the same handlers with an empty message. LoadPng
 * handles a picked image path: error codes are reported through the main menu, and any other path
 * is loaded by Parameters into the slot named by typeOfObject and nextObjectIndex, after which the
 * matching menu icon is refreshed. Awake fills in missing references by looking up scene objects
 * by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidController : MonoBehaviour
{
    /// <summary>
    /// Each button handler switches on this value to decide which component receives the event.
    /// </summary>
    public enum SceneType : int { MENU, GAME, SCORES, CIRCUIT_RESULTS};
    /// <summary>
    /// Defaults to MENU, the first enum value, until the inspector or other code changes it.
    /// </summary>
    public SceneType sceneType;
    public MainMenu menu;
    public GameController game;
    public ResultsMenu results;
    public ResultsCircuit circuitResults;

    /// <summary>
    /// Debug labels: javaText shows plain messages and the last image path, javaText2 shows the
    /// click kind, and javaText3 shows button 1 down and up, the last two only in the MENU scene.
    /// </summary>
    public Text javaText;
    public Text javaText2;
    public Text javaText3;

    /// <summary>
    /// In the GAME scene car1 receives presses of both buttons, while car2 is optional,
    /// null-checked and only receives button 2 presses.
    /// </summary>
    public PlayerCar car1;
    public PlayerCar car2;

    public SpritePaths spritePaths;
    public Parameters parameters;

    /// <summary>
    /// Together with nextObjectIndex, this tells LoadPng which slot a newly picked image fills and
    /// which menu icon to refresh.
    /// </summary>
    public enum TypeOfObject : int { CAR, ROAD, OBSTACLE, OBJECT };
    public TypeOfObject typeOfObject;
    /// <summary>
    /// Stays -1 until other code chooses a slot before LoadPng is called.
    /// </summary>
    public int nextObjectIndex = -1;

    /// <summary>
    /// Becomes true on the first button 2 event from either input path and is never reset in this
    /// class.
    /// </summary>
    private bool thereAre2Buttons = false;

    /// <summary>
    /// Each lookup runs only when the inspector left the reference empty, and parameters is filled
    /// only inside the spritePaths branch.
    /// </summary>
    private void Awake()
    {
        if (!spritePaths)
        {
            GameObject go = GameObject.Find("Parameters");
            if (go)
            {
                spritePaths = go.GetComponent<SpritePaths>();
                parameters = go.GetComponent<Parameters>();
            }
        }

        Application.targetFrameRate = 30;

        if (!menu)
        {
            GameObject canvasGO = GameObject.Find("Canvas");
            if (canvasGO)
            {
                // FindChild searches only the direct children of Canvas, so MainMenu must sit one
                // level below it.
                Transform menuTransform = canvasGO.transform.FindChild("MainMenu");
                if (menuTransform)
                {
                    menu = menuTransform.GetComponent<MainMenu>();
                }
            }
        }
    }

    private void Start()
    {
        // A non-empty car sprite path makes the next loaded image target a car.
        if (spritePaths && spritePaths.carSpritePath != string.Empty)
        {
            typeOfObject = TypeOfObject.CAR;
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
            car1.ResetOriginalSprite();

        if (Input.GetKeyDown(KeyCode.J))
        {
            BigButton1Preshed(string.Empty);
        }
        else if (Input.GetKeyUp(KeyCode.J))
        {
            BigButton1Up(string.Empty);
        }

        if (Input.GetKeyDown(KeyCode.K))
        {
            BigButton1Click(string.Empty);
        }

        if (Input.GetKeyDown(KeyCode.L))
        {
            BigButton1Longclick(string.Empty);
        }

        // Because of the else, C is ignored in any frame where Z also went down.
        if (Input.GetKeyDown(KeyCode.Z))
        {
            BigButton1Preshed(string.Empty);
        }
        else if (Input.GetKeyDown(KeyCode.C))
        {
            thereAre2Buttons = true;
            BigButton2Preshed(string.Empty);
        }

    }

    public void SetPlayerCar(PlayerCar car)
    {
        car1 = car;
        // Debug.Break pauses the editor's play mode, so each call stops play right after the car
        // is stored.
        Debug.Break();
    }

    /// <summary>
    /// Messages starting with 'b' are button events: the second character '1' selects button 1 and
    /// any other character selects button 2, and the third character is 's' short click, 'l' long
    /// click, 'd' down or anything else up. For example "b2d" reaches BigButton2Preshed. An empty
    /// message, or a "b" message shorter than three characters, throws IndexOutOfRangeException.
    /// </summary>
    public void MessageFromJava(string message)
    {
        if (message[0] == 'b')
        {
            //esto es un boton
            if (message[1] == '1')
            {
                //es el primer boton
                if (message[2] == 's')
                {
                    BigButton1Click(message);
                }
                else if (message[2] == 'l')
                {
                    BigButton1Longclick(message);
                }
                else if (message[2] == 'd')
                {
                    BigButton1Preshed(message);
                }
                else
                {
                    BigButton1Up(message);
                }
            }
            else
            {
                //es el segundo boton
                thereAre2Buttons = true;
                if (message[2] == 's')
                {
                    BigButton2Click(message);
                }
                else if (message[2] == 'l')
                {
                    BigButton2Longclick(message);
                }
                else if (message[2] == 'd')
                {
                    BigButton2Preshed(message);
                }
                else
                {
                    BigButton2Up(message);
                }
            }
        }
        else
        {
            //es un mensaje para cambiar el texto
            javaText.color = new Color(Random.value, Random.value, Random.value);
            // Any message not starting with 'b' is only displayed, with a random colour so that
            // repeated texts stay visible.
            javaText.text = "Java sais: " + message;
        }
    }

    public void LoadPng(string filePath)
    {
        javaText.color = Color.white;
        // The path is displayed before it is checked, so error codes appear on screen too.
        javaText.text = "Ruta img: " + filePath;

        // Any string longer than six characters that contains "_excp_" is treated as an error
        // report and nothing is loaded.
        if (filePath.Length > 6 && filePath.Contains("_excp_"))
        {
            Debug.Log("Unexpected error in java: " + filePath);
            menu.ShowMensajeError("Se ha producido un error inesperado al cargar el archivo (" + filePath + ")");
        }
        else
        {
            switch (filePath)
            {
                case "err_1":
                    Debug.Log("Unexpected error in java: requestCode != 1");
                    menu.ShowMensajeError("Se ha producido un error inesperado al cargar el archivo (requestCode != 1)");
                    return;
                case "err_2":
                    Debug.Log("Unexpected error in java: data == null");
                    menu.ShowMensajeError("Se ha producido un error inesperado al cargar el archivo (data == null)");
                    return;
                // err_3 returns without a message and without loading anything.
                case "err_3":
                    return;
            }

            // Example: a path "/sdcard/a.png" with typeOfObject CAR and nextObjectIndex 2 is
            // loaded into slot 2, and then UpdateCarIcon(2) refreshes the menu.
            parameters.LoadPng(filePath, nextObjectIndex, typeOfObject, true);

            // ROAD and OBJECT loads refresh no icon.
            switch (typeOfObject)
            {
                case TypeOfObject.CAR:
                    menu.UpdateCarIcon(nextObjectIndex);
                    break;
                case TypeOfObject.OBSTACLE:
                    menu.UpdateObstacleIcon(nextObjectIndex);
                    break;
            }
        }
    }

    /// <summary>
    /// The message argument is never read by this or the other handlers, so the receiver depends
    /// only on sceneType. In GAME both the game controller and car1 get the press.
    /// </summary>
    public void BigButton1Preshed(string message)
    {
        switch (sceneType)
        {
            case SceneType.MENU:
                javaText3.color = new Color(Random.value, Random.value, Random.value);
                javaText3.text = "Button1 Down!";
                menu.BigButton1Preshed();
                break;
            case SceneType.GAME:
                game.BigButton1Preshed();
                car1.BigButton1Preshed();
                break;
            case SceneType.SCORES:
                results.BigButton1Preshed();
                break;
            case SceneType.CIRCUIT_RESULTS:
                circuitResults.BigButton1Preshed();
                break;

        }
        
    }

    /// <summary>
    /// Release changes only the MENU debug text and is forwarded to no component.
    /// </summary>
    public void BigButton1Up(string message)
    {
        switch (sceneType)
        {
            case SceneType.MENU:
                javaText3.color = new Color(Random.value, Random.value, Random.value);
                javaText3.text = "Button1 Up!";
                break;
            case SceneType.GAME:
                break;
            case SceneType.SCORES:
                break;
            case SceneType.CIRCUIT_RESULTS:
                break;
        }
    }

    /// <summary>
    /// A short click does nothing in GAME and is forwarded elsewhere in the other scenes.
    /// </summary>
    public void BigButton1Click(string message)
    {
        switch (sceneType)
        {
            case SceneType.MENU:
                javaText2.color = new Color(Random.value, Random.value, Random.value);
                javaText2.text = "ShortClick!";
                menu.BigButton1Click();
                break;
            case SceneType.GAME:
                break;
            case SceneType.SCORES:
                results.BigButton1Click();
                break;
            case SceneType.CIRCUIT_RESULTS:
                circuitResults.BigButton1Click();
                break;
        }
    }

    /// <summary>
    /// Long click follows the same routing as short click.
    /// </summary>
    public void BigButton1Longclick(string message)
    {
        switch (sceneType)
        {
            case SceneType.MENU:
                javaText2.color = new Color(Random.value, Random.value, Random.value);
                javaText2.text = "LongClick!";
                menu.BigButton1Longclick();
                break;
            case SceneType.GAME:
                break;
            case SceneType.SCORES:
                results.BigButton1Longclick();
                break;
            case SceneType.CIRCUIT_RESULTS:
                circuitResults.BigButton1Longclick();
                break;
        }
    }

    /// <summary>
    /// In GAME the press goes to the game controller and car1, and to car2 when one is assigned.
    /// </summary>
    public void BigButton2Preshed(string message)
    {
        switch (sceneType)
        {
            case SceneType.MENU:
                menu.BigButton2Preshed();
                break;
            case SceneType.GAME:
                game.BigButton2Preshed();
                car1.BigButton2Preshed();
                if (car2) car2.BigButton2Preshed();
                break;
            case SceneType.SCORES:
                results.BigButton2Preshed();
                break;
            case SceneType.CIRCUIT_RESULTS:
                circuitResults.BigButton2Preshed();
                break;
        }
    }

    /// <summary>
    /// This handler and the two below do nothing in any scene.
    /// </summary>
    public void BigButton2Up(string message)
    {
        switch (sceneType)
        {
            case SceneType.MENU:
                break;
            case SceneType.GAME:
                break;
            case SceneType.SCORES:
                break;
            case SceneType.CIRCUIT_RESULTS:
                break;
        }
    }

    public void BigButton2Click(string message)
    {
        switch (sceneType)
        {
            case SceneType.MENU:
                break;
            case SceneType.GAME:
                break;
            case SceneType.SCORES:
                break;
            case SceneType.CIRCUIT_RESULTS:
                break;
        }
    }

    public void BigButton2Longclick(string message)
    {
        switch (sceneType)
        {
            case SceneType.MENU:
                break;
            case SceneType.GAME:
                break;
            case SceneType.SCORES:
                break;
            case SceneType.CIRCUIT_RESULTS:
                break;
        }
    }

}
