/*
 * Runs a Unity menu screen as a state machine. Each frame, Update reads the current MenuState,
 * polls the keyboard and animates panel transitions. Public handlers wired to UI buttons set the
 * incoming and outgoing panels (trIn, trOut), the button list that navigation walks
 * (currentButtons) and the state to enter once a transition ends (nextState). Settings are copied
 * from a shared Parameters object in LoadParameters during Start and written back by
 * SaveParameters just before a game scene is loaded. Car previews take their sprites from
 * parameters.actualCarSprites, so those sprites must be loaded before any selection handler runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Start and the handlers use car, road, androidController, musicPrefab, deviceIdText and the
/// button arrays directly, so all of them must be assigned in the inspector. The object also needs
/// an Animator and the named child panels that Awake looks up.
/// </summary>
public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// SaveParameters stores this in parameters.gameMode and LoadParameters reads it back. The car
    /// and road selection handlers branch on it, and none of their switches has a case for
    /// COOPERATIVO.
    /// </summary>
    public enum GameMode
    {
        CAMPEONATO,
        SURVIVAL,
        VERSUS,
        COOPERATIVO

    }

    /// <summary>
    /// SELECT_CAR, SELECT_FASE, DIFICULTAD, AJUSTES, AJUSTES_PERSONALIZAR and AJUSTES_DIFICULTAD
    /// all fall to Update's default branch, where Space moves the highlight and Return clicks.
    /// TITLE, SELECT_CAR_ARROW, AJUSTES_SELECTOR and the two transition states each have their own
    /// branch.
    /// </summary>
    private enum MenuState
    {
        TITLE,
        MAIN,
        SELECT_CAR,
        SELECT_CAR_ARROW,
        SELECT_FASE,
        DIFICULTAD,
        AJUSTES,
        AJUSTES_SELECTOR,
        AJUSTES_PERSONALIZAR,
        AJUSTES_DIFICULTAD,
		/// <summary>
		/// Slide transition: trOut moves toward currentOutPosition while trIn moves toward the
		/// centre.
		/// </summary>
		TRANSITION_DESP,
        /// <summary>
        /// Fade transition: trOut grows and loses alpha until it is deactivated, and trIn is not
        /// animated.
        /// </summary>
        TRANSITION_FADE,
    }

    // Constantes
    private const int numberOfCarsImages = 4;

    // Otros scripts
    public CarMenu car;
    /// <summary>
    /// Only SetRoadType is called on it here. Survival passes 2 as the first argument and versus
    /// passes 4.
    /// </summary>
    public RoadController road;
    /// <summary>
    /// ChangeCarSprite and ChangeObstacleSprite tell it the kind of object and the index that the
    /// next picked image is for.
    /// </summary>
    public AndroidController androidController;

    // Animaciones
    private Animator animator;

    // Music
    public GameObject musicPrefab;
    /// <summary>
    /// Awake finds an existing object named Music or makes one from musicPrefab. MusicOnOff writes
    /// its volume, and the road handlers call ChangeToInGame before loading a scene.
    /// </summary>
    private MusicController music;

    // Main Menu
    public int musicaValue = 5;
    public int sonidoValue = 5;
    /// <summary>
    /// Start reads this from the Text child of the first main menu button. PutButtonOpaque(Button)
    /// restores a label to this colour.
    /// </summary>
    private Color originalButtonsTextColor;

    // Menues, pantallas, botones...
    public RectTransform titleTr;
    public RectTransform mainMenuTr;
    /// <summary>
    /// Their order is the order in which Space and the big buttons step through them. When a fade
    /// ends, currentButtons is reset to this array.
    /// </summary>
    public Button[] mainMenuButtons;
    /// <summary>
    /// Only one image of each On/Off pair is active at a time. LoadParameters sets them from the
    /// saved flags, and VolumeOnOff and MusicOnOff swap them.
    /// </summary>
    public Image volumeOnImage;
    public Image volumeOffImage;
    public Image musicOnImage;
    public Image musicOffImage;
    // Ajustes pass menu
    public RectTransform ajustesPassTr;
    /// <summary>
    /// AjustesPassAceptar compares its text with a fixed string. The text is cleared after a match
    /// and when going back.
    /// </summary>
    public InputField ajustesPassInput;
    public Button[] ajustesPassButtons;
    // Ajustes menu
    public RectTransform ajustesTr;
    public Button[] ajustesButtons;
    public Button[] ajustesSelectors;
    private Text[] ajustesSelectorsText;
    public bool ayudaValue;
    // Personalizar menu
    public RectTransform personalizarTr;
    public Button[] personalizarButtons;
    /// <summary>
    /// Holds the default icons of the first ten customise buttons. Start reads them before
    /// LoadParameters puts custom sprites on those buttons, so ConfirmacionSi can restore the
    /// defaults.
    /// </summary>
    private Sprite[] personalizarIconsSprites;
    // No texturas menu
    public RectTransform loadErrorTr;
    public Button[] loadErrorButtons;
    /// <summary>
    /// ShowMensajeError writes the message text here.
    /// </summary>
    public Text loadErrorText;
    // Dificultad menu
    public RectTransform dificultadTr;
    public Button[] dificultadButtons;
    /// <summary>
    /// Holds the value labels of dificultadButtons[0] (carrilesValue) and dificultadButtons[1]
    /// (autowin). Start fills the array.
    /// </summary>
    private Text[] dificultadButtonsText;
    /// <summary>
    /// These fields start with defaults that LoadParameters overwrites. Velocidad, obstaculos, ia,
    /// vidas and monedas each cycle 0, 1, 2 and are shown by a row of three lights.
    /// </summary>
    private int velocidadValue = 1;
    /// <summary>
    /// DificultadCarriles sets this to 2, 3 or 5. VersusFaseEnter sets it to 4 just before saving,
    /// after copying the player's choice into carrilesValueCopy.
    /// </summary>
    private int carrilesValue = 3;
    private int obstaculosValue = 1;
    private int iaValue = 1;
    private int vidasValue = 1;
    private int monedasValue = 1;
    /// <summary>
    /// Keeps the lane choice while carrilesValue holds 4 for versus. LoadParameters puts it back
    /// when the saved value is 4, and sets both fields to 3 when the saved value is 0.
    /// </summary>
    private int carrilesValueCopy = 3;
    /// <summary>
    /// Holds five rows, one for each light button starting at dificultadButtons[2]. Each row has
    /// the red, orange and green On images in that order.
    /// </summary>
    private Image[][] dificultadLights;
    // Seleccion coche campeonato
    public RectTransform campeonatoCocheSelTr;
    public Button[] campeonatoCocheSelButtons;
    /// <summary>
    /// The entry handler, SeleccionCocheArrow and UpdateCarIcon set this preview to player one's
    /// sprite while the mode is CAMPEONATO.
    /// </summary>
    public Image campeonatoCocheImage;
    // Seleccion copa campeonato
    public RectTransform campeonatoCopaSelTr;
    public Button[] campeonatoCopaSelButtons;
    // Seleccion coche survival
    public RectTransform survivalCocheSelTr;
    public Button[] survivalCocheSelButtons;
    public Image survivalCocheImage;
    // Seleccion fase survival
    public RectTransform survivalFaseSelTr;
    public Button[] survivalFaseSelButtons;
    // Seleccion coche versus
    public RectTransform versusCoche1SelTr;
    public RectTransform versusCoche2SelTr;
    public Button[] versusCoche1SelButtons;
    public Button[] versusCoche2SelButtons;
    public Image versusCoche1Image;
    public Image versusCoche2Image;
    // Seleccion fase versus
    public RectTransform versusFaseSelTr;
    public Button[] versusFaseSelButtons;
    // Confirmación reset personalizar...
    public RectTransform confirmacionTr;
    public Button[] confirmacionButtons;
    // Seleccion coche
    public Image cocheImage;
    /// <summary>
    /// Index of player one's car in parameters.actualCarSprites. SeleccionCocheArrow keeps
    /// parameters.car1SpriteId equal to it.
    /// </summary>
    private int car1SpriteId;
    /// <summary>
    /// Index of player two's car for versus. SeleccionCocheArrow changes it only while player two's
    /// panel is shown.
    /// </summary>
    private int car2SpriteId;
    public Sprite[] carSprites;
    // Seleccion fase
    public int roadTypeId;

    // Controla los botones
    public Text deviceIdText;
    /// <summary>
    /// When true, CampeonatoCopaEnter loads Scene04 instead of Scene05.
    /// </summary>
    private bool autowinValue;
    /// <summary>
    /// A value of -1 means nothing is highlighted. The next Space or BigButton1Click then moves to
    /// index 0, because (-1 + 1) % Length is 0. The panel handlers reset it to -1.
    /// </summary>
    private int buttonSelected = -1;
    /// <summary>
    /// The AJUSTES_SELECTOR branch of Update indexes currentSelectors with it. In the DIFICULTAD
    /// state it follows buttonSelected.
    /// </summary>
    private int selectorSelected = -1;
    /// <summary>
    /// Keyboard and big-button navigation index into this array. Each handler that opens a panel or
    /// dialog swaps it.
    /// </summary>
    private Button[] currentButtons;
    private Button[] currentSelectors;
    private Text[] currentSelectorsText;
    private Text[] currentDificultadButtonsText;
    private RectTransform currentCocheSelTr;
    private Button[] currentCocheSelButtons;
    /// <summary>
    /// In the SELECT_CAR_ARROW state, Space clicks this button.
    /// </summary>
    private Button currentCocheSelArrow;

    // Transiciones
    private RectTransform trIn;
    /// <summary>
    /// Lerp factor per second. Each frame a panel moves inOutVelocity * deltaTime of its remaining
    /// distance. With 1 at 60 fps, about 1/60 of the gap closes each frame, so the motion slows as
    /// it nears the target.
    /// </summary>
    public float inOutVelocity = 1;
    private RectTransform trOut;
    /// <summary>
    /// Off-screen local positions 720 units to either side of the centre, set in Start.
    /// </summary>
    private Vector3 outPositionLeft;
    private Vector3 outPositionRight;
    /// <summary>
    /// Where trOut is sent during a slide: left when moving forward through the menus, right when
    /// going back.
    /// </summary>
    private Vector3 currentOutPosition;

    // Varios
    private PointerEventData pointer;
    /// <summary>
    /// Awake clears this when it destroys a duplicate Parameters object. Start calls
    /// LoadTexturesFromPaths only while it is still true.
    /// </summary>
    private bool firstLoad = true;
    private Parameters parameters;
    // States
    private MenuState state;
    /// <summary>
    /// The state entered once a transition finishes.
    /// </summary>
    private MenuState nextState;
    private GameMode gameModeSelected;

    /// <summary>
    /// Runs before Start, so the parameters, music and panel references resolved here are ready
    /// when Start hides the panels and loads the settings.
    /// </summary>
    void Awake()
    {
        // Make sure there is only one parameters script
        // Destroy parameters prefab
        GameObject[] parms = GameObject.FindGameObjectsWithTag("Parameters");
        // With two or more tagged objects, each one whose imthefirst is false is destroyed.
        // SaveParameters sets imthefirst on the object it writes to, which marks that object to be
        // kept here.
        if (parms.Length > 1)
        {
            foreach (GameObject go in parms)
            {
                if (!go.GetComponent<Parameters>().imthefirst)
                {
                    // Destroying any duplicate makes Start skip LoadTexturesFromPaths.
                    firstLoad = false;
                    DestroyImmediate(go);
                }
            }
        }
        // Looked up by name after the duplicates were destroyed at once, so only the kept object
        // is found. It must be named exactly "Parameters".
        parameters = GameObject.Find("Parameters").GetComponent<Parameters>();

        // Animation stuff
        animator = GetComponent<Animator>();

        // MUSIC
        if (!music)
        {
            // An existing object named Music is reused so there is one music player. Otherwise one
            // is made from musicPrefab and given that name, so later lookups find it.
            GameObject musicGO = GameObject.Find("Music");
            if (!musicGO)
            {
                musicGO = Instantiate(musicPrefab) as GameObject;
                musicGO.name = "Music";
            }
            music = musicGO.GetComponent<MusicController>();
        }

        // Initilize transforms
        if (!titleTr)
        {
            // A panel reference left empty in the inspector falls back to a child of this
            // transform with a fixed name. FindChild gives null for a missing child, and calling
            // GetComponent on that throws, so the child names must stay as written.
            titleTr = transform.FindChild("TitleScreen").GetComponent<RectTransform>();
        }
        if (!mainMenuTr)
        {
            mainMenuTr = transform.FindChild("MainMenuMain").GetComponent<RectTransform>();
        }
        if (!ajustesPassTr)
        {
            ajustesPassTr = transform.FindChild("AjustesPassMenu").GetComponent<RectTransform>();
        }
        if (!ajustesTr)
        {
            ajustesTr = transform.FindChild("AjustesMenu").GetComponent<RectTransform>();
        }
        if (!personalizarTr)
        {
            personalizarTr = transform.FindChild("PersonalizarMenu").GetComponent<RectTransform>();
        }
        if (!loadErrorTr)
        {
            loadErrorTr = transform.FindChild("TextureLoadError").GetComponent<RectTransform>();
        }
        if (!dificultadTr)
        {
            dificultadTr = transform.FindChild("DificultadMenu").GetComponent<RectTransform>();
        }
        if (!campeonatoCocheSelTr)
        {
            campeonatoCocheSelTr = transform.FindChild("CampeonatoSeleccionVehiculo").GetComponent<RectTransform>();
        }
        if (!campeonatoCopaSelTr)
        {
            campeonatoCopaSelTr = transform.FindChild("CampeonatoSeleccionCopa").GetComponent<RectTransform>();
        }
        if (!survivalCocheSelTr)
        {
            survivalCocheSelTr = transform.FindChild("SurvivalSeleccionVehiculo").GetComponent<RectTransform>();
        }
        if (!survivalFaseSelTr)
        {
            survivalFaseSelTr = transform.FindChild("SurvivalSeleccionFase").GetComponent<RectTransform>();
        }
        if (!versusCoche1SelTr)
        {
            versusCoche1SelTr = transform.FindChild("VersusSeleccionVehiculo1").GetComponent<RectTransform>();
        }
        if (!versusCoche2SelTr)
        {
            versusCoche2SelTr = transform.FindChild("VersusSeleccionVehiculo2").GetComponent<RectTransform>();
        }
        if (!versusFaseSelTr)
        {
            versusFaseSelTr = transform.FindChild("VersusSeleccionFase").GetComponent<RectTransform>();
        }
        if (!confirmacionTr)
        {
            confirmacionTr = transform.FindChild("Confirmacion").GetComponent<RectTransform>();
        }

        // Set each volume and music on/off button scripts (optimizing pursuits)
        if (!volumeOnImage)
        {
            // These paths are relative to mainMenuTr, so mainMenuTr must be resolved before this
            // point.
            volumeOnImage = mainMenuTr.FindChild("VolumenButton/OnImage").GetComponent<Image>();
        }
        if (!volumeOffImage)
        {
            volumeOffImage = mainMenuTr.FindChild("VolumenButton/OffImage").GetComponent<Image>();
        }
        if (!musicOnImage)
        {
            musicOnImage = mainMenuTr.FindChild("MusicButton/OnImage").GetComponent<Image>();
        }
        if (!musicOffImage)
        {
            musicOffImage = mainMenuTr.FindChild("MusicButton/OffImage").GetComponent<Image>();
        }
    }

    /// <summary>
    /// Runs after Awake, so parameters and the panel references are set. Order matters here: the
    /// default icons and the button text colour are read before LoadParameters replaces customised
    /// icons, and the light images are gathered before StartDificultadLightButtons switches them.
    /// </summary>
    void Start()
    {
        // Initilize public vars
        outPositionLeft = new Vector3(-720, 0, 0);
        outPositionRight = new Vector3(720, 0, 0);
        pointer = new PointerEventData(EventSystem.current);
        // Puts the preview car at the resting height given by car.inPositionY.
        car.transform.position = new Vector3(0, car.inPositionY, 0);
        // Navigation starts on the main menu buttons, although the title panel is the one shown.
        currentButtons = mainMenuButtons;

        // Hide all UI transforms except title
        titleTr.gameObject.SetActive(true);
        // Every panel except the title starts inactive. The handlers activate the incoming panel
        // before a slide begins.
        mainMenuTr.gameObject.SetActive(false);
        ajustesPassTr.gameObject.SetActive(false);
        ajustesTr.gameObject.SetActive(false);
        personalizarTr.gameObject.SetActive(false);
        loadErrorTr.gameObject.SetActive(false);
        dificultadTr.gameObject.SetActive(false);
        confirmacionTr.gameObject.SetActive(false);
        campeonatoCocheSelTr.gameObject.SetActive(false);
        campeonatoCopaSelTr.gameObject.SetActive(false);
        survivalCocheSelTr.gameObject.SetActive(false);
        survivalFaseSelTr.gameObject.SetActive(false);
        versusCoche1SelTr.gameObject.SetActive(false);
        versusCoche2SelTr.gameObject.SetActive(false);
        versusFaseSelTr.gameObject.SetActive(false);

        // Initize gameObjects background arrays
        personalizarIconsSprites = new Sprite[10];
        // Needs at least ten customise buttons, each with an Image child. Cars take indices 0 to
        // numberOfCarsImages - 1 and obstacles follow.
        for (int i = 0; i < personalizarIconsSprites.Length; i++)
        {
            personalizarIconsSprites[i] = personalizarButtons[i].transform.FindChild("Image").GetComponent<Image>().sprite;
        }
        originalButtonsTextColor = mainMenuButtons[0].transform.FindChild("Text").GetComponent<Text>().color;

        // Load car and road sprites
        LoadParameters();
        if (firstLoad)
        {
            LoadTexturesFromPaths();
        }

        // Only the first two dificultad buttons have a ValueText label; the others carry lights.
        dificultadButtonsText = new Text[2];
        for (int i = 0; i < dificultadButtonsText.Length; i++)
        {
            dificultadButtonsText[i] = dificultadButtons[i].transform.FindChild("ValueText").GetComponent<Text>();
        }
        // LoadParameters has already run at this point, so the label shows the corrected lane
        // count.
        dificultadButtonsText[0].text = carrilesValue.ToString();
        dificultadButtonsText[1].text = GetAutoWinValueString();

        // Initializa dificutad lights buttons
        dificultadLights = new Image[5][];
        for (int i = 0; i < dificultadLights.Length; i++)
        {
            dificultadLights[i] = new Image[3];
            // Row i uses dificultadButtons[2 + i], skipping the two text buttons. Row 0 comes from
            // button 2 and row 4 from button 6, so at least seven buttons are needed.
            Transform lightTr = dificultadButtons[dificultadButtonsText.Length + i].transform.FindChild("Lights");
            dificultadLights[i][0] = lightTr.FindChild("RedOn").GetComponent<Image>();
            dificultadLights[i][1] = lightTr.FindChild("OrangeOn").GetComponent<Image>();
            dificultadLights[i][2] = lightTr.FindChild("GreenOn").GetComponent<Image>();
        }
		// These row numbers match the ones the Dificultad handlers pass: 0 velocidad, 1
		// obstaculos, 2 ia, 3 vidas, 4 monedas.
		StartDificultadLightButtons(velocidadValue, 0);
		StartDificultadLightButtons(obstaculosValue, 1);
		StartDificultadLightButtons(iaValue, 2);
		StartDificultadLightButtons(vidasValue, 3);
		StartDificultadLightButtons(monedasValue, 4);

        // Si existe un campeonato comenzado destruye la instancia de los datos del campeonato
        GameObject champ = GameObject.Find("Championship Manager");
        if (champ)
        {
            Destroy(champ);
        }

        // Set device id and write it on panel
        parameters.deviceId = ShortDeviceId(SystemInfo.deviceUniqueIdentifier);
        deviceIdText.text = "ID dispositivo: " + parameters.deviceId;
    }

    /// <summary>
    /// Escape quits from any state. After that, exactly one branch runs each frame, chosen by
    /// state.
    /// </summary>
    void Update()
    {
        // Close app
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        // States
        switch (state)
        {
			case MenuState.TITLE:
				
				// Any key starts a fade from the title to the main menu. BigButton1Preshed does
				// the same for the on-screen button.
				if(Input.anyKeyDown)
				{
					// Set out and in transforms
					trOut = titleTr;
					state = MenuState.TRANSITION_FADE;
					nextState = MenuState.MAIN;
					trIn = mainMenuTr;
					// The main menu is activated now so it shows beneath the fading title.
					trIn.gameObject.SetActive(true);
				}
				
                break;
            case MenuState.SELECT_CAR_ARROW:
                // Space clicks the car arrow and Return clicks currentButtons[0].
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    ExecuteEvents.Execute(currentCocheSelArrow.gameObject, pointer, ExecuteEvents.pointerClickHandler);
                }
                if (Input.GetKeyDown(KeyCode.Return))
                {
                    ExecuteEvents.Execute(currentButtons[0].gameObject, pointer, ExecuteEvents.pointerClickHandler);
                }
                break;
            case MenuState.TRANSITION_DESP:
                // Lerp transforms in and out
                trOut.localPosition = Vector3.Lerp(trOut.localPosition, currentOutPosition, inOutVelocity * Time.deltaTime);
                trIn.localPosition = Vector3.Lerp(trIn.localPosition, Vector3.zero, inOutVelocity * Time.deltaTime);
                if (Mathf.Abs(trOut.localPosition.x - currentOutPosition.x) <= 1)
                {
                    trOut.localPosition = currentOutPosition;
                    trIn.localPosition = Vector3.zero;
                    state = nextState;

                    // Movimiento del coche
                    if (trOut == versusCoche1SelTr && trIn == versusCoche2SelTr)
                    {
                        car.SetSprite(parameters.actualCarSprites[parameters.car2SpriteId]);
                        car.ComeInFromDown();
                        versusCoche2Image.sprite = parameters.actualCarSprites[parameters.car2SpriteId];
                    }
                    else if (trOut == versusCoche2SelTr && trIn == versusCoche1SelTr)
                    {
                        car.SetSprite(parameters.actualCarSprites[parameters.car1SpriteId]);
                        car.ComeInFromUp();
                        versusCoche1Image.sprite = parameters.actualCarSprites[parameters.car1SpriteId];
                    }

					// Cuando entre el selector
					BigButton1Preshed();
					// These calls do nothing until the state is no longer a transition. On the
					// frame the slide ends, BigButton1Click moves buttonSelected from -1 to 0, so
					// the incoming panel starts with its first button highlighted.
					BigButton1Click();
                }
                break;
            case MenuState.TRANSITION_FADE:
                // Animación de los botones
                trOut.localScale *= 1.2f;
                CanvasRenderer cr = trOut.GetComponent<CanvasRenderer>();
                cr.SetAlpha(cr.GetAlpha() - 0.05f);
                // The background child gets the same alpha so it fades together with the panel.
                CanvasRenderer bgCr = trOut.FindChild("BgImage").GetComponent<CanvasRenderer>();
                bgCr.SetAlpha(cr.GetAlpha());
                // Comprueba si el alpha del menú actual es igual a 0 y si lo es desactiva el gameObject de ese menú
                if (cr.GetAlpha() <= 0.01f)
                {
                    // The title keeps its enlarged scale and zero alpha; deactivating it is what
                    // hides it.
                    trOut.gameObject.SetActive(false);
                    state = nextState;
                    currentButtons = mainMenuButtons;
                }
				
				// Cuando entre el selector
				BigButton1Preshed();
				// During the fade these calls do nothing. On the frame the state switches, they
				// highlight the first main menu button.
				BigButton1Click();
                break;
            case MenuState.AJUSTES_SELECTOR:
                // Space plays the Arrow child's Pressed animation and clicks the arrow. Return
                // clicks the selector itself.
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    Transform arrowTr = currentSelectors[selectorSelected].transform.FindChild("Arrow");
                    arrowTr.GetComponent<Animator>().SetTrigger("Pressed");
                    ExecuteEvents.Execute(arrowTr.GetComponent<Button>().gameObject, pointer, ExecuteEvents.pointerClickHandler);
                }
                if (Input.GetKeyDown(KeyCode.Return))
                {
                    ExecuteEvents.Execute(currentSelectors[selectorSelected].gameObject, pointer, ExecuteEvents.pointerClickHandler);
                }
                break;
            default:
                // Space takes hover off the old button and puts it on the next one, wrapping
                // around. With three buttons the index runs -1, 0, 1, 2, 0.
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    // Previous pressed
                    if (buttonSelected != -1)
                    {
                        ExecuteEvents.Execute(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerExitHandler);
                    }
                    buttonSelected = (buttonSelected + 1) % currentButtons.Length;
                    // Si el state es dificultad los botones y los selectores han de estar en la misma posición
                    if (state == MenuState.DIFICULTAD)
                    {
                        selectorSelected = buttonSelected;
                    }
                    // Selected button
                    ExecuteEvents.Execute(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerEnterHandler);
                }
                // Return needs a highlighted button. Exit is sent before the click so the button
                // leaves its hover look.
                if (buttonSelected != -1 && Input.GetKeyDown(KeyCode.Return))
                {
                    // Button click
                    ExecuteEvents.Execute(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerExitHandler);
                    ExecuteEvents.Execute(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerClickHandler);
                }
                break;
        }
    }

	/// <summary>
	/// Loads Scene02 without calling SaveParameters, unlike the road handlers.
	/// </summary>
	public void NewGamePlay()
    {
        Application.LoadLevel("Scene02");
    }

    /// <summary>
    /// Tells androidController that the next picked image is for a car and for which car. On
    /// Android it also gets the plugin's static instance through JNI and asks it for an image path.
    /// </summary>
    public void ChangeCarSprite(int carId)
    {
        androidController.typeOfObject = AndroidController.TypeOfObject.CAR;
        androidController.nextObjectIndex = carId;
        string path = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass JC = new AndroidJavaClass("com.lanrevex.speedstar.PushButtonPlugin");
            AndroidJavaObject JO = JC.GetStatic<AndroidJavaObject>("instance");
            path = JO.Call<string>("getImagePath");
        }
    }

    /// <summary>
    /// Same as ChangeCarSprite, with the obstacle type and index.
    /// </summary>
    public void ChangeObstacleSprite(int obsId)
    {
        androidController.typeOfObject = AndroidController.TypeOfObject.OBSTACLE;
        androidController.nextObjectIndex = obsId;
        string path = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass JC = new AndroidJavaClass("com.lanrevex.speedstar.PushButtonPlugin");
            AndroidJavaObject JO = JC.GetStatic<AndroidJavaObject>("instance");
            path = JO.Call<string>("getImagePath");
        }
    }

    // ************************************************ MAIN MENU BUTTONS **************************************************
    // Campeonato
    public void CampeonatoButton()
    {
        // Sets up a slide from the main menu to the championship car panel. The panel is activated
        // and placed off to the right, the main menu leaves to the left, and the preview car comes
        // in with player one's sprite.
        trIn = campeonatoCocheSelTr;
        trOut = mainMenuTr;

        trIn.gameObject.SetActive(true);

        trIn.localPosition = outPositionRight;
        currentOutPosition = outPositionLeft;

        currentButtons = campeonatoCocheSelButtons;
        buttonSelected = -1;

        currentCocheSelTr = campeonatoCocheSelTr;
        currentCocheSelButtons = campeonatoCocheSelButtons;

        // Uses the menu's own car1SpriteId, which LoadParameters set from Parameters during Start.
        car.SetSprite(parameters.actualCarSprites[car1SpriteId]);
        car.ComeInFromDown();
        campeonatoCocheImage.sprite = parameters.actualCarSprites[car1SpriteId];
        // The state is set last. Update moves the panels on the following frames and enters
        // SELECT_CAR when the slide ends.
        state = MenuState.TRANSITION_DESP;
        nextState = MenuState.SELECT_CAR;
        gameModeSelected = GameMode.CAMPEONATO;
    }
    // Survival
    public void SurvivalButton()
    {
        // Same setup as CampeonatoButton, with the survival panel. The mode chosen here decides
        // which preview the later car handlers update.
        trIn = survivalCocheSelTr;
        trOut = mainMenuTr;

        trIn.gameObject.SetActive(true);

        trIn.localPosition = outPositionRight;
        currentOutPosition = outPositionLeft;

        currentButtons = survivalCocheSelButtons;
        buttonSelected = -1;

        currentCocheSelTr = survivalCocheSelTr;
        currentCocheSelButtons = survivalCocheSelButtons;

        car.SetSprite(parameters.actualCarSprites[car1SpriteId]);
        car.ComeInFromDown();
        survivalCocheImage.sprite = parameters.actualCarSprites[car1SpriteId];
        state = MenuState.TRANSITION_DESP;
        nextState = MenuState.SELECT_CAR;
        gameModeSelected = GameMode.SURVIVAL;
    }
    // Versus
    public void VersusButton()
    {
        // Opens player one's panel, the first step of the versus car choice. SeleccionCocheListo
        // then moves on to player two.
        trIn = versusCoche1SelTr;
        trOut = mainMenuTr;

        trIn.gameObject.SetActive(true);

        trIn.localPosition = outPositionRight;
        currentOutPosition = outPositionLeft;

        currentButtons = versusCoche1SelButtons;
        buttonSelected = -1;

        currentCocheSelTr = versusCoche1SelTr;
        currentCocheSelButtons = versusCoche1SelButtons;

        car.SetSprite(parameters.actualCarSprites[car1SpriteId]);
        car.ComeInFromDown();
        versusCoche1Image.sprite = parameters.actualCarSprites[car1SpriteId];
        state = MenuState.TRANSITION_DESP;
        nextState = MenuState.SELECT_CAR;
        gameModeSelected = GameMode.VERSUS;
    }
    // Coop
    public void CoopButton()
    {
    }
    // Personalizar
    public void PersonalizarButton()
    {
    }
    // Change the volumen in all applicaction on and off
    public void VolumeOnOff()
    {
        // The flag is read before it is flipped. When volume was on, the off icon shows and
        // AudioListener.pause becomes true, which pauses all audio.
        if (parameters.volumeOn)
        {
            volumeOnImage.gameObject.SetActive(false);
            volumeOffImage.gameObject.SetActive(true);
        }
        else
        {
            volumeOnImage.gameObject.SetActive(true);
            volumeOffImage.gameObject.SetActive(false);
        }
        AudioListener.pause = parameters.volumeOn;

        parameters.volumeOn = !parameters.volumeOn;
    }
    // Change the music in this instance on and off
    public void MusicOnOff()
    {
        // Only the music player's volume changes, between 0 and 1; other sounds keep playing.
        if (parameters.musicOn)
        {
            musicOnImage.gameObject.SetActive(false);
            musicOffImage.gameObject.SetActive(true);
            music.audio.volume = 0f;
        }
        else
        {
            musicOnImage.gameObject.SetActive(true);
            musicOffImage.gameObject.SetActive(false);
            music.audio.volume = 1f;
        }
        parameters.musicOn = !parameters.musicOn;
    }

    // ************************************************ AJUSTES BUTTONS ****************************************************
    // Ajustes
    public void AjustesButton()
    {
        // Resetea el menu
        if (trOut)
        {
            // Snaps the panel that was last sliding out to its target, in case a slide was still
            // running when this button was pressed.
            trOut.localPosition = currentOutPosition;
        }

        trOut = mainMenuTr;
        currentOutPosition = outPositionLeft;

        trIn = ajustesTr;
        trIn.localPosition = outPositionRight;
        
        // Move buttons
        trIn.gameObject.SetActive(true);
        trIn.localPosition = outPositionRight;
        currentOutPosition = outPositionLeft;

        // Navigation moves to the settings buttons, and currentSelectors and currentSelectorsText
        // switch to the settings selectors.
        currentButtons = ajustesButtons;
        buttonSelected = -1;
        currentSelectors = ajustesSelectors;
        currentSelectorsText = ajustesSelectorsText;

        state = MenuState.TRANSITION_DESP;
        nextState = MenuState.AJUSTES;
    }
    // Ajustes pass aceptar
    public void AjustesPassAceptar()
    {
        // The typed text must match exactly. On a match, the password panel slides out and
        // settings slides in. Otherwise the input's Animator plays WrongPass and the text stays.
        bool correct = ajustesPassInput.text == "1234";
        if (correct)
        {
            // Set ajustes in
            trIn = ajustesTr;
            trIn.localPosition = outPositionRight;
            // Set ajustes pass out
            trOut = ajustesPassTr;

            // Move buttons
            ajustesTr.gameObject.SetActive(true);
            ajustesTr.localPosition = outPositionRight;
            currentOutPosition = outPositionLeft;

            currentButtons = ajustesButtons;
            buttonSelected = -1;
            currentSelectors = ajustesSelectors;
            currentSelectorsText = ajustesSelectorsText;

            state = MenuState.TRANSITION_DESP;
            nextState = MenuState.AJUSTES;

            // Reset pass slider
            ajustesPassInput.text = string.Empty;
        }
        else
        {
            ajustesPassInput.GetComponent<Animator>().SetTrigger("WrongPass");
        }
    }
    // Ajustes pass atras
    public void AjustesPassAtras()
    {
        // AjustesAtras sets trOut to the settings panel. It is then replaced with the password
        // panel, so that panel slides out to the right instead.
        AjustesAtras();
        trOut = ajustesPassTr;
        ajustesPassInput.text = string.Empty;
    }
    // Personalizar submenu
    public void AjustesPersonalizar()
    {
        // Snaps the previous outgoing panel to its target before trOut is reused, so a panel left
        // mid-slide is not stranded on screen. Then settings leaves to the left and personalizar
        // comes in from the right.
        trIn = personalizarTr;
        trIn.localPosition = outPositionRight;
        trOut.localPosition = currentOutPosition;
        trOut = ajustesTr;
        personalizarTr.gameObject.SetActive(true);
        currentOutPosition = outPositionLeft;

        currentButtons = personalizarButtons;
        buttonSelected = -1;

        state = MenuState.TRANSITION_DESP;
        nextState = MenuState.AJUSTES_PERSONALIZAR;
    }
    // Dificutad submenu
    public void AjustesDificultad()
    {
        // Same pattern as AjustesPersonalizar, for the dificultad panel.
        trIn = dificultadTr;
        trIn.localPosition = outPositionRight;
        trOut.localPosition = currentOutPosition;
        trOut = ajustesTr;
        dificultadTr.gameObject.SetActive(true);
        currentOutPosition = outPositionLeft;

        currentButtons = dificultadButtons;
        buttonSelected = -1;

        state = MenuState.TRANSITION_DESP;
        nextState = MenuState.AJUSTES_DIFICULTAD;
    }
	// Ajustes atras, back to Main Menu
	public void AjustesAtras()
    {
        // Backward slide: settings leaves to the right and the main menu, still waiting at
        // outPositionLeft, moves back to the centre.
        trIn = mainMenuTr;
        trOut.localPosition = currentOutPosition;
        trOut = ajustesTr;
        currentOutPosition = outPositionRight;

        currentButtons = mainMenuButtons;
        buttonSelected = -1;

        state = MenuState.TRANSITION_DESP;
        nextState = MenuState.MAIN;
    }
    // Personalizar coches
    public void PersonalizarCoches(int carId)
    {
        // The car is marked as customised right away, before any image arrives. LoadParameters
        // uses these flags to show custom icons.
        ChangeCarSprite(carId);
        parameters.carSpritePersonalized[carId] = true;
    }
    // Update car image icon for custom car (with default, path or external path)
    public void UpdateCarIcon(int carId)
    {
        // Change each icon when pass the car to each game mode
        Image pImage = personalizarButtons[carId].transform.FindChild("Image").GetComponent<Image>();
        // White leaves the icon sprite in its own colours.
        pImage.color = Color.white;
        pImage.sprite = parameters.actualCarSprites[carId];
        // Only the preview for the current mode is refreshed, always with player one's car,
        // whichever carId changed.
        switch (gameModeSelected)
        {
            case GameMode.CAMPEONATO:
                campeonatoCocheImage.sprite = parameters.actualCarSprites[car1SpriteId];
                break;
            case GameMode.SURVIVAL:
                survivalCocheImage.sprite = parameters.actualCarSprites[car1SpriteId];
                break;
            case GameMode.VERSUS:
                versusCoche1Image.sprite = parameters.actualCarSprites[car1SpriteId];
                break;
        }
    }

    // Personalizar obstaculos
    public void PersonalizarObstaculos(int obsId)
    {
        // Marks the obstacle as customised, the same way PersonalizarCoches does for cars.
        ChangeObstacleSprite(obsId);
        parameters.obstacleSpritePersonalized[obsId] = true;
    }
    // Update obstacle image icon for custom obstacle (with default, path or external path)
    public void UpdateObstacleIcon(int obsId)
    {
        // Obstacle icons come after the car icons in personalizarButtons, so obstacle 0 is button
        // 4.
        Image pImage = personalizarButtons[obsId + numberOfCarsImages].transform.FindChild("Image").GetComponent<Image>();
        pImage.sprite = parameters.actualObstacleSprites[obsId];
    }
    // Reset personalizar
    public void PersonalizarReset()
    {
        // Opens the confirmation dialog over the customise panel without changing state, so
        // ConfirmacionSi and ConfirmacionNo still see AJUSTES_PERSONALIZAR.
        confirmacionTr.gameObject.SetActive(true);
        buttonSelected = -1;
        currentButtons = confirmacionButtons;
    }
    // Personalizar atras
    public void PersonalizarAtras()
    {
        // Settings was left at outPositionLeft when personalizar opened. It is placed there again
        // and slides back in while personalizar leaves to the right.
        trIn = ajustesTr;
        trIn.localPosition = outPositionLeft;
        trOut.localPosition = currentOutPosition;
        trOut = personalizarTr;
        currentOutPosition = outPositionRight;

        currentButtons = ajustesButtons;
        buttonSelected = -1;

        state = MenuState.TRANSITION_DESP;
        nextState = MenuState.AJUSTES;
    }

    // ********************************************** DIFICULTAD BUTTONS **************************************
    // Dificultad carriles
    public void DificultadCarriles()
    {
        // Cycle through the allowed lane counts
        switch (carrilesValue)
        {
            // The order is 2 → 3 → 5 → 2. Any other value, such as a leftover 4 from versus, goes
            // to 3.
            case 2: carrilesValue = 3; break;
            case 3: carrilesValue = 5; break;
            case 5: carrilesValue = 2; break;
            default:
                carrilesValue = 3;
                break;
        }
        // Update text
        dificultadButtonsText[0].text = (carrilesValue).ToString();
    }
    // Dificultad autowin
    public void DificultadAutowin()
    {
        // The label is rebuilt from the new value, showing Si or No.
        autowinValue = !autowinValue;
        // Update text
        dificultadButtonsText[1].text = GetAutoWinValueString();
    }
    // Dificultad velocidad
    public void DificultadVelocidad()
    {
        // Wraps 0, 1, 2, 0: from 2 the next press gives (2 + 1) % 3 = 0.
        velocidadValue = (velocidadValue + 1) % 3;
        // Read configuration value as integer for in game use
        UpdateDificultadLightButtons(velocidadValue, 0);
    }
    // Dificultad obstaculos
    public void DificultadObstaculos()
    {
        // Same 0 to 2 cycle as velocidad, shown on light row 1.
        obstaculosValue = (obstaculosValue + 1) % 3;
        // Read configuration value as integer for in game use
        UpdateDificultadLightButtons(obstaculosValue, 1);
    }
    // Dificultad ia
    public void DificultadIA()
    {
        // Same cycle, shown on light row 2.
        iaValue = (iaValue + 1) % 3;
        // Read configuration value as integer for in game use
        UpdateDificultadLightButtons(iaValue, 2);
    }
	// Dificultad vidas
	public void DificultadVidas()
	{
        // Same cycle, shown on light row 3.
        vidasValue = (vidasValue + 1) % 3;
        // Read configuration value as integer for in game use
        UpdateDificultadLightButtons(vidasValue, 3);
	}
    // Dificultad monedas
    public void DificultadMonedas()
    {
        // Same cycle, shown on light row 4.
        monedasValue = (monedasValue + 1) % 3;
        // Read configuration value as integer for in game use
        UpdateDificultadLightButtons(monedasValue, 4);
    }
    // Start the dificutad light buttons
    private void StartDificultadLightButtons(int value, int i)
    {
        // Starts from the images as the scene has them. Value 0 turns red and orange off, 1 turns
        // only red off, and 2 changes nothing. Green is never switched.
        switch (value)
        {
            case 0: 
                dificultadLights[i][0].gameObject.SetActive(false);
                dificultadLights[i][1].gameObject.SetActive(false);
                break;
            case 1:
                dificultadLights[i][0].gameObject.SetActive(false);
                break;
        }
    }
    // Update Dificutad light button
    private void UpdateDificultadLightButtons(int value, int i)
    {
        // Depends on the cycle order 0 → 1 → 2 → 0. Reaching 1 only turns orange on, reaching 2
        // only turns red on, and 0 turns both off, so values must arrive in that order.
        switch (value)
        {
            case 0:
                dificultadLights[i][0].gameObject.SetActive(false);
                dificultadLights[i][1].gameObject.SetActive(false);
                break;
            case 1:
                dificultadLights[i][1].gameObject.SetActive(true);
                break;
            case 2:
                dificultadLights[i][0].gameObject.SetActive(true);
                break;
        }
    }
    // Dificultad atras
    public void DificultadAtras()
    {
        // Same as PersonalizarAtras, with dificultad as the outgoing panel.
        trIn = ajustesTr;
        trIn.localPosition = outPositionLeft;
        trOut.localPosition = currentOutPosition;
        trOut = dificultadTr;
        currentOutPosition = outPositionRight;

        currentButtons = ajustesButtons;
        buttonSelected = -1;

        state = MenuState.TRANSITION_DESP;
        nextState = MenuState.AJUSTES;
    }

    // **************************************** SELECCION COCHE BUTTONS *****************************************
    // Seleccion coche arrows selector
    public void SeleccionCocheArrow()
    {
        // trIn is the panel on screen, so it tells which versus player is choosing. Every other
        // case changes player one.
        if (trIn != versusCoche2SelTr)
        {
            // Advances and wraps around: with 4 sprites, id 3 becomes 0.
            car1SpriteId = (car1SpriteId + 1) % parameters.actualCarSprites.Length;
            // Cuando llega al coche 0, si este no existe el sprite es null y entonces volvemos a colocarlo en 0
            if (!parameters.actualCarSprites[car1SpriteId])
            {
                car1SpriteId = 0;
            }
            // Written to Parameters straight away, because the versus slide in Update reads
            // parameters.car1SpriteId and car2SpriteId.
            parameters.car1SpriteId = car1SpriteId;
            car.SetSprite(parameters.actualCarSprites[car1SpriteId]);
            switch (gameModeSelected)
            {
                case GameMode.CAMPEONATO:
                    campeonatoCocheImage.sprite = parameters.actualCarSprites[car1SpriteId];
                    break;
                case GameMode.SURVIVAL:
                    survivalCocheImage.sprite = parameters.actualCarSprites[car1SpriteId];
                    break;
                case GameMode.VERSUS:
                    versusCoche1Image.sprite = parameters.actualCarSprites[car1SpriteId];
                    break;
            }
        }
        else
        {
            car2SpriteId = (car2SpriteId + 1) % parameters.actualCarSprites.Length;
            // Cuando llega al coche 0, si este no existe el sprite es null y entonces volvemos a colocarlo en 0
            if (!parameters.actualCarSprites[car2SpriteId])
            {
                car2SpriteId = 0;
            }
            parameters.car2SpriteId = car2SpriteId;
            car.SetSprite(parameters.actualCarSprites[car2SpriteId]);
            versusCoche2Image.sprite = parameters.actualCarSprites[car2SpriteId];
        }
    }
    // Seleccion coche ready
    public void SeleccionCocheListo()
    {
        // Picks the next panel by mode. In versus, the panel on screen decides whether player two
        // picks a car next or the road choice follows. After the switch, the old panel leaves to
        // the left and the car leaves through the top.
        switch (gameModeSelected)
        {
            case GameMode.CAMPEONATO:
                trIn = campeonatoCopaSelTr;
                trOut = campeonatoCocheSelTr;
                campeonatoCopaSelTr.gameObject.SetActive(true);
                campeonatoCopaSelTr.localPosition = outPositionRight;
                currentButtons = campeonatoCopaSelButtons;
                nextState = MenuState.SELECT_FASE;
                break;
            case GameMode.SURVIVAL:
                trIn = survivalFaseSelTr;
                trOut = survivalCocheSelTr;
                survivalFaseSelTr.gameObject.SetActive(true);
                survivalFaseSelTr.localPosition = outPositionRight;
                currentButtons = survivalFaseSelButtons;
                nextState = MenuState.SELECT_FASE;
                break;
            case GameMode.VERSUS:
                if (trIn == versusCoche1SelTr)
                {
                    trIn = versusCoche2SelTr;
                    trOut = versusCoche1SelTr;
                    versusCoche2SelTr.gameObject.SetActive(true);
                    versusCoche2SelTr.localPosition = outPositionRight;
                    currentButtons = versusCoche2SelButtons;
                    nextState = MenuState.SELECT_CAR;
                }
                else
                {
                    trIn = versusFaseSelTr;
                    trOut = versusCoche2SelTr;
                    versusFaseSelTr.gameObject.SetActive(true);
                    versusFaseSelTr.localPosition = outPositionRight;
                    currentButtons = versusFaseSelButtons;
                    nextState = MenuState.SELECT_FASE;
                }
                break;
            default:
                break;
        }
        currentOutPosition = outPositionLeft;
        buttonSelected = -1;

        car.GoOutUp();
        state = MenuState.TRANSITION_DESP;
    }
    // Seleccion coche atras
    public void SeleccionCocheAtras()
    {
        // Mirror of SeleccionCocheListo: panels leave to the right and the car leaves downward.
        switch (gameModeSelected)
        {
            case GameMode.CAMPEONATO:
                trIn = mainMenuTr;
                trOut = campeonatoCocheSelTr;
                currentButtons = mainMenuButtons;
                nextState = MenuState.MAIN;
                break;
            case GameMode.SURVIVAL:
                trIn = mainMenuTr;
                trOut = survivalCocheSelTr;
                currentButtons = mainMenuButtons;
                nextState = MenuState.MAIN;
                break;
            case GameMode.VERSUS:
                if (trIn == versusCoche1SelTr)
                {
                    trOut = versusCoche1SelTr;
                    trIn = mainMenuTr;
                    currentButtons = mainMenuButtons;
                    nextState = MenuState.MAIN;
                }
                else
                {
                    // Going back from player two's panel returns to player one's. nextState keeps
                    // its earlier value, SELECT_CAR, set when player two's panel was opened.
                    trOut = versusCoche2SelTr;
                    trIn = versusCoche1SelTr;
                    currentButtons = versusCoche1SelButtons;
                }
                break;
            default:
                break;
        }
        currentOutPosition = outPositionRight;
        buttonSelected = -1;

        car.GoOutDown();
        state = MenuState.TRANSITION_DESP;
    }

    // **************************************************** SELECCION FASE BUTTONS ********************************************
    // Selecccion Fase survival
    public void SurvivalFaseHover(int roadId)
    {
        // Previews the road while hovering, without saving. It passes the same first argument, 2,
        // as SurvivalFaseEnter.
        roadTypeId = roadId;
        road.SetRoadType(2, roadTypeId);
    }
    // Selección copa campeonato
    public void CampeonatoCopaEnter(int copaId)
    {
        roadTypeId = copaId;
        // Patch para las dos primeras copas que se han invertido en Unity
        if (copaId == 1)
        {
            // Swaps ids 1 and 2, so cup 1 saves road 2 and cup 2 saves road 1. Other ids pass
            // through unchanged.
            roadTypeId = copaId = 2;
        }
        else if (copaId == 2)
        {
            roadTypeId = copaId = 1;
        }
        // The settings are saved and the music switched before the scene is loaded.
        SaveParameters();
        music.ChangeToInGame();
        if (autowinValue)
        {
            Application.LoadLevel("Scene04");
        }
        else
        {
            Application.LoadLevel("Scene05");
        }
    }
    // Selección fase survival
    public void SurvivalFaseEnter(int roadId)
    {
        // Sets the road, saves, switches the music and loads Scene02.
        roadTypeId = roadId;
        road.SetRoadType(2, roadTypeId);
        SaveParameters();
        music.ChangeToInGame();
        Application.LoadLevel("Scene02");
    }
    // Selección fase versus
    public void VersusFaseEnter(int roadId)
    {
        roadTypeId = roadId;
        road.SetRoadType(4, roadTypeId);
        // The player's lane choice is kept in carrilesValueCopy while 4 is saved as carriles.
        // LoadParameters puts the choice back the next time the menu starts.
        carrilesValueCopy = carrilesValue;
        carrilesValue = 4;
        SaveParameters();
        music.ChangeToInGame();
        Application.LoadLevel("Scene03");
    }
    // Selección fase atrás
    public void SeleccionFaseAtras()
    {
        // Returns to the mode's last car panel, which for versus is player two's. The car comes
        // back in from above, reversing the GoOutUp done when the road panel opened.
        switch (gameModeSelected)
        {
            case GameMode.CAMPEONATO:
                trOut = campeonatoCopaSelTr;
                trIn = campeonatoCocheSelTr;
                currentButtons = campeonatoCocheSelButtons;
                break;
            case GameMode.SURVIVAL:
                trOut = survivalFaseSelTr;
                trIn = survivalCocheSelTr;
                currentButtons = survivalCocheSelButtons;
                break;
            case GameMode.VERSUS:
                trOut = versusFaseSelTr;
                trIn = versusCoche2SelTr;
                currentButtons = versusCoche2SelButtons;
                break;
        }
        currentOutPosition = outPositionRight;
        buttonSelected = -1;

        car.ComeInFromUp();
        state = MenuState.TRANSITION_DESP;
        nextState = MenuState.SELECT_CAR;
    }

    // **************************************** CONFIRMACION BUTTONS **********************************
    // Confirmacion sí
    public void ConfirmacionSi()
    {
        // Acts only while the state is AJUSTES_PERSONALIZAR.
        switch (state)
        {
            // AJUSTES_PERSONALIZAR
            case MenuState.AJUSTES_PERSONALIZAR:
                // Reset icons
                for (int i = 0; i < personalizarIconsSprites.Length; i++)
                {
                    // Puts back the default sprites read in Start.
                    personalizarButtons[i].transform.FindChild("Image").GetComponent<Image>().sprite = personalizarIconsSprites[i];
                }
                // Icons are reset before the default textures are restored in Parameters.
                // Afterwards the dialog closes and control goes back to the customise buttons.
                parameters.ResetDefaultTextures();
                confirmacionTr.gameObject.SetActive(false);
                currentButtons = personalizarButtons;
                buttonSelected = -1;
                break;
        }
    }
    // Confirmacion no
    public void ConfirmacionNo()
    {
        // Hides the dialog in any state. The customise buttons get navigation back only in
        // AJUSTES_PERSONALIZAR.
        confirmacionTr.gameObject.SetActive(false);
        switch (state)
        {
            case MenuState.AJUSTES_PERSONALIZAR:
                currentButtons = personalizarButtons;
                break;
        }
        buttonSelected = -1;
    }

    // **************************************** TEXTURE LOAD ERROR **********************************
    public void ShowMensajeError(string cad)
    {
        // Shows the error panel over the current one and moves navigation to its buttons.
        loadErrorTr.gameObject.SetActive(true);
        loadErrorText.text = cad;
        currentButtons = loadErrorButtons;
        buttonSelected = -1;
    }
    public void MensajeErrorOk()
    {
        // Navigation returns to the customise buttons before the panel is hidden.
        currentButtons = personalizarButtons;
        buttonSelected = -1;
        loadErrorTr.gameObject.SetActive(false);
    }

    // ***************************************************************** OTHER THINGS ************************************
    // Large big buttons
    public void BigButton1Preshed()
    {
        // First half of a press on the on-screen button. It is ignored during transitions, starts
        // the title fade like any key does in Update, and otherwise sends pointer-down to the
        // highlighted button.
        switch (state)
        {
            case MenuState.TRANSITION_DESP:
                break;
            case MenuState.TRANSITION_FADE:
                break;
            default:
                if(state == MenuState.TITLE)
                {
                    // Set out and in transforms
                    trOut = titleTr;
                    state = MenuState.TRANSITION_FADE;
                    nextState = MenuState.MAIN;
                    trIn = mainMenuTr;
                    trIn.gameObject.SetActive(true);
                }
                else
                {
                    // Previous pressed
                    if (currentButtons != null && buttonSelected != -1)
                    {
                        // Pointer-down only gives the button its pressed look. The click is sent
                        // by BigButton1Longclick.
                        ExecuteEvents.Execute(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerDownHandler);
                    }
                }
                break;
        }
    }

    public void BigButton1Click()
    {
        // Release half of a press. The highlighted button gets pointer-up and exit, then the
        // highlight moves to the next button with wrap-around, so a short press steps through the
        // list without activating anything.
        switch (state)
        {
            case MenuState.TRANSITION_DESP:
                break;
            case MenuState.TRANSITION_FADE:
                break;
            default:
                if (state == MenuState.TITLE)
                {
                }
                else
                {
                    // Previous pressed
                    if (buttonSelected != -1)
                    {
                        ExecuteEvents.Execute(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerUpHandler);
                        ExecuteEvents.Execute(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerExitHandler);
                        // The button is stored so its Animator can be set back to Normal after
                        // 0.05 s.
                        releasedButton = currentButtons[buttonSelected];
                        // Invoke finds the method by its name as a string, so renaming
                        // SetReleasedButtonNormal would stop it from running.
                        Invoke("SetReleasedButtonNormal", 0.05f);
                    }
                    buttonSelected = (buttonSelected + 1) % currentButtons.Length;
                    // Selected button
                    ExecuteEvents.Execute(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerEnterHandler);
                }
                
                break;
        }
    }
    /// <summary>
    /// SetReleasedButtonNormal reads this field when the delayed call runs, not when it was
    /// scheduled.
    /// </summary>
    private Button releasedButton;
    /// <summary>
    /// Needs the button to have an Animator with a Normal trigger.
    /// </summary>
    public void SetReleasedButtonNormal()
    {
        releasedButton.GetComponent<Animator>().SetTrigger("Normal");
    }

    /// <summary>
    /// The second on-screen button activates, doing the same as a long press on the first.
    /// </summary>
    public void BigButton2Preshed()
    {
        BigButton1Longclick();
    }

    public void BigButton1Longclick()
    {
        // Activates the highlighted button with click, then exit. Return in Update sends exit
        // first.
        switch (state)
        {
            case MenuState.TRANSITION_DESP:
                break;
            case MenuState.TRANSITION_FADE:
                break;
            default:
                if (state == MenuState.TITLE)
                {
                }
                else
                {
                    if (buttonSelected != -1)
                    {
                        GameObject gmb = currentButtons[buttonSelected].gameObject;
                        ExecuteEvents.Execute(gmb, pointer, ExecuteEvents.pointerClickHandler);
                        ExecuteEvents.Execute(gmb, pointer, ExecuteEvents.pointerExitHandler);
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Halves the alpha of the button background and label, and disables the button.
    /// PutButtonOpaque undoes this and resets the background to white.
    /// </summary>
    private void PutButtonSemiTransparent(Button button)
    {
        button.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        Color textColor = button.transform.FindChild("Text").GetComponent<Text>().color;
        button.transform.FindChild("Text").GetComponent<Text>().color = new Color(textColor.r, textColor.g, textColor.b, 0.5f);
        button.interactable = false;
    }

    /// <summary>
    /// Restores the label to the colour read from the first main menu button in Start. The other
    /// overload takes the label colour as an argument.
    /// </summary>
    private void PutButtonOpaque(Button button)
    {
        button.interactable = true;
        button.GetComponent<Image>().color = Color.white;
        button.transform.FindChild("Text").GetComponent<Text>().color = this.originalButtonsTextColor;
    }
    private void PutButtonOpaque(Button button, Color color)
    {
        button.interactable = true;
        button.GetComponent<Image>().color = Color.white;
        button.transform.FindChild("Text").GetComponent<Text>().color = color;
    }

    /// <summary>
    /// Maps obstaculosValue 0 to 4 to a label. Any other value gives an empty string.
    /// </summary>
    private string GetObstaculosValueString()
    {
        string cad = string.Empty;
        switch (obstaculosValue)
        {
            case 0: cad = "ninguno"; break;
            case 1: cad = "pocos"; break;
            case 2: cad = "normal"; break;
            case 3: cad = "muchos"; break;
            case 4: cad = "muchísimos"; break;
        }
        return cad;
    }

    /// <summary>
    /// Maps iaValue 0 to 4 to a label. Any other value gives an empty string.
    /// </summary>
    private string GetCpuValueString()
    {
        string cad = string.Empty;
        switch (iaValue)
        {
            case 0: cad = "mala"; break;
            case 1: cad = "normal"; break;
            case 2: cad = "buena"; break;
            case 3: cad = "buenísima"; break;
            case 4: cad = "pro"; break;
        }
        return cad;
    }

    private string GetAutoWinValueString()
    {
        return (!autowinValue) ? "No" : "Si";
    }

    /// <summary>
    /// Makes the highlighted button and its Text child invisible by setting their CanvasRenderer
    /// alpha to 0. The button stays active and clickable. buttonSelected must be a valid index.
    /// </summary>
    private void HideButton()
    {
        currentButtons[buttonSelected].transform.GetComponent<CanvasRenderer>().SetAlpha(0);
        currentButtons[buttonSelected].transform.FindChild("Text").GetComponent<CanvasRenderer>().SetAlpha(0);
    }

    /// <summary>
    /// Same as the other overload, for any button transform.
    /// </summary>
    private void HideButton(Transform buttonTr)
    {
        buttonTr.GetComponent<CanvasRenderer>().SetAlpha(0);
        buttonTr.FindChild("Text").GetComponent<CanvasRenderer>().SetAlpha(0);
    }

    /// <summary>
    /// Counterpart of HideButton: sets the alpha back to 1 on the button and its Text child.
    /// </summary>
    private void ShowButton(Transform buttonTr)
    {
        buttonTr.GetComponent<CanvasRenderer>().SetAlpha(1);
        buttonTr.FindChild("Text").GetComponent<CanvasRenderer>().SetAlpha(1);
    }

    /// <summary>
    /// Loads the saved settings into the menu, the car previews included.
    /// </summary>
    private void LoadParameters()
    {
        // LoadSaveData must run first, because everything below reads the loaded fields and
        // sprites.
        parameters.LoadSaveData();
        // Personalizar
        for (int i = 0; i < parameters.carSpritePersonalized.Length; i++)
        {
            // Only customised cars get a new icon. The others keep the defaults read in Start.
            if (parameters.carSpritePersonalized[i])
            {
                Image pImage = personalizarButtons[i].transform.FindChild("Image").GetComponent<Image>();
                pImage.color = Color.white;
                pImage.sprite = parameters.actualCarSprites[i];
            }
        }
        // The previews show the saved car, read before the menu's own ids are set below.
        campeonatoCocheImage.sprite = parameters.actualCarSprites[parameters.car1SpriteId];
        survivalCocheImage.sprite = parameters.actualCarSprites[parameters.car1SpriteId];
        versusCoche1Image.sprite = parameters.actualCarSprites[parameters.car1SpriteId];
        for (int i = 0; i < parameters.obstacleSpritePersonalized.Length; i++)
        {
            if (parameters.obstacleSpritePersonalized[i])
            {
                // Obstacle icons start after the numberOfCarsImages car icons.
                Image pImage = personalizarButtons[numberOfCarsImages + i].transform.FindChild("Image").GetComponent<Image>();
                pImage.color = Color.white;
                pImage.sprite = parameters.actualObstacleSprites[i];
            }
        }
        // Copies each saved setting into the menu fields. SaveParameters writes the same set back.
        velocidadValue = parameters.velocidadInd;
        carrilesValue = parameters.carriles;
        carrilesValueCopy = parameters.carrilesCopy;
        obstaculosValue = parameters.obstaculosInd;
        monedasValue = parameters.monedasInd;
        autowinValue = parameters.autoWin;
        iaValue = parameters.ia;
		vidasValue = parameters.vidasInd;
        gameModeSelected = parameters.gameMode;
        car1SpriteId = parameters.car1SpriteId;
        car2SpriteId = parameters.car2SpriteId;
        roadTypeId = parameters.roadSpriteId;

        // Set volume and music on/off button scripts
        if (parameters.volumeOn)
        {
            volumeOnImage.gameObject.SetActive(true);
            volumeOffImage.gameObject.SetActive(false);
        }
        else
        {
            volumeOnImage.gameObject.SetActive(false);
            volumeOffImage.gameObject.SetActive(true);
        }
        if (parameters.musicOn)
        {
            musicOnImage.gameObject.SetActive(true);
            musicOffImage.gameObject.SetActive(false);
        }
        else
        {
            musicOnImage.gameObject.SetActive(false);
            musicOffImage.gameObject.SetActive(true);
        }
        
        // A saved 4 means versus was played, so the choice kept in carrilesValueCopy is restored.
        // A saved 0 becomes 3 in both fields.
        if (carrilesValue == 4)
        {
            carrilesValue = carrilesValueCopy;
        }
        if (carrilesValue == 0)
        {
            carrilesValue = carrilesValueCopy = 3;
        }
    }

    private void LoadTexturesFromPaths()
    {
    }

	/// <summary>
	/// Writes the menu fields back and sets imthefirst, which makes Awake keep this Parameters
	/// object over other copies. It then calls SaveData.
	/// </summary>
	private void SaveParameters()
	{
        parameters.velocidadInd = velocidadValue;
        parameters.carriles = carrilesValue;
        parameters.carrilesCopy = carrilesValueCopy;
        parameters.obstaculosInd = obstaculosValue;
        parameters.monedasInd = monedasValue;
        parameters.autoWin = autowinValue;
        parameters.ia = iaValue;
		parameters.vidasInd = vidasValue;
        parameters.gameMode = gameModeSelected;
        parameters.car1SpriteId = car1SpriteId;
        parameters.car2SpriteId = car2SpriteId;
        parameters.roadSpriteId = roadTypeId;
        parameters.imthefirst = true;
        parameters.SaveData();
	}

    // Android generated plugin action delegates
    public void PlaySfx()
    {
    }

    /// <summary>
    /// Builds a short display id. With 12 or more characters, it takes the characters at even
    /// indices 0 to 10 and appends the sum of the character codes from index 6 onward, mod 100. For
    /// example, "ABCDEFGHIJKL" gives "ACEGIK" plus (71+72+73+74+75+76) % 100 = 41, so "ACEGIK41".
    /// Ids of 6 characters or fewer come back unchanged.
    /// </summary>
    private string ShortDeviceId(string id)
    {
        string newid = string.Empty;
        if (id.Length >= 12)
        {
            // Coger los caracteres pares hasta el 12
            for (int i = 0; i < 12; i = i + 2)
            {
                newid += id[i];
            }
            // Suma de los caracteres desde el 6, en dos cifras
            int number = 0;
            for (int i = 6; i < id.Length; i++)
            {
                number = number + (int)id[i];
            }
            // The number is appended without padding, so a sum of 441 adds "41" and a sum of 405
            // adds "5".
            number = number % 100;
            newid += number;
        }
        else if (id.Length > 6)
        {
            // With 7 to 11 characters, the first six characters are kept as they are.
            for (int i = 0; i < 6; i++)
            {
                newid += id[i];
            }
            int number = 0;
            if (id.Length > 7)
            {
                for (int i = 6; i < id.Length; i++)
                {
                    number = number + (int)id[i];
                }
                // With 8 to 11 characters, one digit is added: for "ABCDEFGH", (71 + 72) % 10 = 3
                // gives "ABCDEF3".
                number = number % 10;
            }
            else
            {
                // With exactly seven characters, the character's code is appended instead of a
                // digit: a final 'G' adds 71.
                number = (int)id[6];
            }
            newid += number;
        }
        else
        {
            newid = id;
        }
        return newid;
    }
}
