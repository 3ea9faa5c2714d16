// The host's builder for the MainMenu scene: the objects the menu's scripts find by name or get
// through the Inspector, and each button's OnClick as the scene would wire it.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class MenuScene
{
    /// <summary>
    /// The four car slots. The loop over this array fills personalizar buttons 0 to 3 and names
    /// each one Coche&lt;i&gt;Button; for example, i = 2 gives Coche2Button, labelled "Coche 3".
    /// </summary>
    static readonly string[] Cars = { "Coche0", "Coche1", "Coche2", "Coche3" };
    /// <summary>
    /// The six obstacle slots, placed after the cars at personalizar indices 4 to 9. Each button
    /// reads actualObstacleSprites[i], so this length must match the six obstacle sprites made in
    /// BuildParameters.
    /// </summary>
    static readonly string[] Obstacles = { "Obstaculo0", "Obstaculo1", "Obstaculo2", "Obstaculo3", "Obstaculo4", "Obstaculo5" };

    public static void Build()
    {
        // Parameters is built first because the menu car, menu.carSprites and the Personalizar
        // pictures below all read its actualCarSprites and actualObstacleSprites.
        Parameters parameters = BuildParameters();

        Scene.Camera();
        // The road is kept so it can be handed to the menu; Scene.Road also makes the three road
        // tiles and the hidden start and finish lines.
        RoadController road = Scene.Road();

        // The menu car starts at y -12, below the idle height of -2 given to CarMenu next. The in
        // and out heights of -14 and 14 are set as Inspector values.
        GameObject car = Scene.Object("Car", null, 0, -12);
        CarMenu carMenu = car.AddComponent<CarMenu>();
        carMenu.idlePositionY = -2;
        carMenu.outPositionY = 14;
        carMenu.inPositionY = -14;
        carMenu.inOutVelocity = 0.2f;
        // The menu car shows the first current car sprite, in a child named Sprite, the same
        // layout as the race cars.
        Scene.SpriteObject("Sprite", car.transform, parameters.actualCarSprites[0]);

        GameObject music = Scene.Object("Music");
        // Three silent clips in the order intro, menu, race, lasting 5, 90 and 120 seconds; Screen
        // prints the playing clip's name and time.
        music.AddComponent<MusicController>().musicClips = new[] { Scene.Clip("intro", 5), Scene.Clip("menu", 90), Scene.Clip("race", 120) };
        // The Music object becomes a prefab and is handed to MainMenu as musicPrefab below.
        Engine.MakePrefab(music);

        // Screen prints everything under this Canvas without positions, and hides any of it once
        // it is slid a screen width sideways.
        GameObject canvas = Scene.Ui("Canvas", null);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<Animator>();
        GameObject menuGo = Scene.Ui("MainMenu", canvas.transform);
        menuGo.AddComponent<Animator>();
        MainMenu menu = menuGo.AddComponent<MainMenu>();
        Transform m = menuGo.transform;
        menu.car = carMenu;
        menu.road = road;
        menu.musicPrefab = music;
        menu.inOutVelocity = 10;
        menu.carSprites = parameters.actualCarSprites;

        GameObject title = Scene.Picture("TitleScreen", m, Scene.Sprite("title")).gameObject;
        Scene.Picture("BgImage", title.transform, Scene.Sprite("titleBackground"));
        Scene.Label("PressText", title.transform, "Pulsa un botón");

        // mainMenuButtons keeps this order: the four mode and settings buttons, then the sound and
        // music toggles, which also carry on and off pictures.
        RectTransform main = Scene.Panel("MainMenuMain", m);
        menu.mainMenuButtons = new[]
        {
            Scene.Button("CampeonatoButton", main, "Campeonato", menu.CampeonatoButton),
            Scene.Button("SurvivalButton", main, "Survival", menu.SurvivalButton),
            Scene.Button("VersusButton", main, "Versus", menu.VersusButton),
            Scene.Button("AjustesButton", main, "Ajustes", menu.AjustesButton),
            OnOffButton("VolumenButton", main, "Sonido", menu.VolumeOnOff),
            OnOffButton("MusicButton", main, "Música", menu.MusicOnOff),
        };
        menu.deviceIdText = Scene.Label("DeviceIdText", main, string.Empty);

        // This panel gets no children and is not handed to MainMenu.
        Scene.Panel("AjustesPassMenu", m);

        RectTransform ajustes = Scene.Panel("AjustesMenu", m);
        menu.ajustesButtons = new[]
        {
            Scene.Button("PersonalizarButton", ajustes, "Personalizar", menu.AjustesPersonalizar),
            Scene.Button("DificultadButton", ajustes, "Dificultad", menu.AjustesDificultad),
            Scene.Button("AtrasButton", ajustes, "Atrás", menu.AjustesAtras),
        };
        // The settings panel has no selectors, so it is handed an empty array rather than null.
        menu.ajustesSelectors = new Button[0];

        RectTransform personalizar = Scene.Panel("PersonalizarMenu", m);
        // Twelve slots: 0 to 3 for cars, 4 to 9 for obstacles, 10 for Reset and 11 for Atrás.
        var personalizarButtons = new Button[12];
        for (int i = 0; i < Cars.Length; i++)
        {
            // A fresh copy is made on each pass, so each lambda keeps its own car index. Capturing
            // i itself would make every button call PersonalizarCoches(4), the loop's final value.
            int id = i;
            personalizarButtons[i] = Scene.Button(Cars[i] + "Button", personalizar, "Coche " + (i + 1), () => menu.PersonalizarCoches(id));
            Scene.Picture("Image", personalizarButtons[i].transform, parameters.actualCarSprites[i]);
        }
        for (int i = 0; i < Obstacles.Length; i++)
        {
            int id = i;
            // Obstacles are offset by the four cars: i = 2 fills slot 6 as Obstaculo2Button,
            // labelled "Obstáculo 3", and calls PersonalizarObstaculos(2).
            personalizarButtons[4 + i] = Scene.Button(Obstacles[i] + "Button", personalizar, "Obstáculo " + (i + 1), () => menu.PersonalizarObstaculos(id));
            Scene.Picture("Image", personalizarButtons[4 + i].transform, parameters.actualObstacleSprites[i]);
        }
        personalizarButtons[10] = Scene.Button("ResetButton", personalizar, "Reset", menu.PersonalizarReset);
        personalizarButtons[11] = Scene.Button("AtrasButton", personalizar, "Atrás", menu.PersonalizarAtras);
        menu.personalizarButtons = personalizarButtons;

        RectTransform loadError = Scene.Panel("TextureLoadError", m);
        menu.loadErrorText = Scene.Label("MensajeText", loadError, string.Empty);
        menu.loadErrorButtons = new[] { Scene.Button("OkButton", loadError, "OK", menu.MensajeErrorOk) };

        RectTransform dificultad = Scene.Panel("DificultadMenu", m);
        // The order matters for the two loops below: indices 0 and 1 get a ValueText label,
        // indices 2 to 6 get the three lights, and Atrás at index 7 gets neither.
        var dificultadButtons = new[]
        {
            Scene.Button("CarrilesButton", dificultad, "Carriles", menu.DificultadCarriles),
            Scene.Button("AutowinButton", dificultad, "Autowin", menu.DificultadAutowin),
            Scene.Button("VelocidadButton", dificultad, "Velocidad", menu.DificultadVelocidad),
            Scene.Button("ObstaculosButton", dificultad, "Obstáculos", menu.DificultadObstaculos),
            Scene.Button("IAButton", dificultad, "IA", menu.DificultadIA),
            Scene.Button("VidasButton", dificultad, "Vidas", menu.DificultadVidas),
            Scene.Button("MonedasButton", dificultad, "Monedas", menu.DificultadMonedas),
            Scene.Button("AtrasButton", dificultad, "Atrás", menu.DificultadAtras),
        };
        for (int i = 0; i < 2; i++)
            Scene.Label("ValueText", dificultadButtons[i].transform, string.Empty);
        for (int i = 2; i < 7; i++)
        {
            // Each light set is a Lights panel holding the RedOn, OrangeOn and GreenOn pictures.
            Transform lights = Scene.Panel("Lights", dificultadButtons[i].transform);
            Scene.Picture("RedOn", lights, Scene.Sprite("red"));
            Scene.Picture("OrangeOn", lights, Scene.Sprite("orange"));
            Scene.Picture("GreenOn", lights, Scene.Sprite("green"));
        }
        menu.dificultadButtons = dificultadButtons;

        // The out argument writes this panel's car picture straight into
        // menu.campeonatoCocheImage.
        menu.campeonatoCocheSelButtons = CarChoice("CampeonatoSeleccionVehiculo", m, menu, out menu.campeonatoCocheImage);
        // Tracing the ids: Copa0Button calls CampeonatoCopaEnter(0), Copa1Button (labelled "Copa
        // 2") calls it with 2, and Copa2Button calls it with 1.
        menu.campeonatoCopaSelButtons = TrackChoice("CampeonatoSeleccionCopa", m, "Copa", menu.SeleccionFaseAtras,
            // The scene wires the second and third cups the other way round; CampeonatoCopaEnter swaps them back
            new[] { 0, 2, 1 }, menu.CampeonatoCopaEnter);
        menu.survivalCocheSelButtons = CarChoice("SurvivalSeleccionVehiculo", m, menu, out menu.survivalCocheImage);
        // Only the survival track buttons get a hover: pointing at Fase1Button calls
        // SurvivalFaseHover(1).
        menu.survivalFaseSelButtons = TrackChoice("SurvivalSeleccionFase", m, "Fase", menu.SeleccionFaseAtras, new[] { 0, 1, 2 }, menu.SurvivalFaseEnter, menu.SurvivalFaseHover);
        // Versus has one car panel per player, each with its own picture field.
        menu.versusCoche1SelButtons = CarChoice("VersusSeleccionVehiculo1", m, menu, out menu.versusCoche1Image);
        menu.versusCoche2SelButtons = CarChoice("VersusSeleccionVehiculo2", m, menu, out menu.versusCoche2Image);
        menu.versusFaseSelButtons = TrackChoice("VersusSeleccionFase", m, "Fase", menu.SeleccionFaseAtras, new[] { 0, 1, 2 }, menu.VersusFaseEnter);

        RectTransform confirmacion = Scene.Panel("Confirmacion", m);
        Scene.Label("Text", confirmacion, "¿Borrar las imágenes personalizadas?");
        menu.confirmacionButtons = new[]
        {
            Scene.Button("SiButton", confirmacion, "Sí", menu.ConfirmacionSi),
            Scene.Button("NoButton", confirmacion, "No", menu.ConfirmacionNo),
        };

        // AndroidPlug sits at the root, where the java and png commands find it by name, while its
        // three texts go under the canvas.
        AndroidController android = Scene.AndroidPlug(AndroidController.SceneType.MENU, canvas.transform);
        menu.androidController = android;
    }

    /// <summary>
    /// Builds the Parameters object, tagged Parameters, with the difficulty tables, the current
    /// sprite arrays and the car prefabs.
    /// </summary>
    static Parameters BuildParameters()
    {
        GameObject go = Scene.Object("Parameters");
        go.tag = "Parameters";
        Parameters parameters = go.AddComponent<Parameters>();
        // SpritePaths is added beside Parameters because Parameters.Awake fetches it with
        // GetComponent, and LoadPng and ResetDefaultTextures write through that reference.
        go.AddComponent<SpritePaths>();
        // Each table has three entries, picked by the Ind fields. Their default of 1 selects the
        // middle entry: speed 12, obstaculos 2 to 3.5, monedas 6 to 10 and 3 vidas.
        parameters.velocidades = new[] { 8f, 12f, 16f };
        parameters.obstaculosMin = new[] { 3f, 2f, 1f };
        parameters.obstaculosMax = new[] { 5f, 3.5f, 2f };
        parameters.monedasMin = new[] { 10f, 6f, 3f };
        parameters.monedasMax = new[] { 15f, 10f, 6f };
        parameters.vidas = new[] { 1, 3, 5 };
        parameters.actualCarSprites = Scene.Sprites("car", 4);
        // The personalized flags must be as long as the sprite arrays, since Parameters indexes
        // both while walking the sprite array's length.
        parameters.carSpritePersonalized = new bool[4];
        parameters.actualObstacleSprites = Scene.Sprites("obstacle", 6);
        parameters.obstacleSpritePersonalized = new bool[6];
        parameters.originalCars = new GameObject[4];
        // One prefab per car sprite, named Car0 to Car3, each carrying PlayerCar.
        for (int i = 0; i < 4; i++)
            parameters.originalCars[i] = Engine.MakePrefab(Scene.Car("Car" + i, typeof(PlayerCar), parameters.actualCarSprites[i]));
        return parameters;
    }

    /// <summary>
    /// The on and off sprites are named from the label; for example, the Sonido button uses "Sonido
    /// on" and "Sonido off".
    /// </summary>
    static Button OnOffButton(string name, Transform parent, string label, UnityEngine.Events.UnityAction onClick)
    {
        Button button = Scene.Button(name, parent, label, onClick);
        Scene.Picture("OnImage", button.transform, Scene.Sprite(label + " on"));
        Scene.Picture("OffImage", button.transform, Scene.Sprite(label + " off"));
        return button;
    }

    /// <summary>A car choice panel: the arrow to the next car, ready and back, and the car's picture.</summary>
    static Button[] CarChoice(string name, Transform parent, MainMenu menu, out Image carImage)
    {
        // The array order is arrow, Listo, Atrás, so index 0 is always the arrow.
        RectTransform panel = Scene.Panel(name, parent);
        carImage = Scene.Picture("CocheImage", panel, null);
        return new[]
        {
            Scene.Button("FlechaButton", panel, ">", menu.SeleccionCocheArrow),
            Scene.Button("ListoButton", panel, "Listo", menu.SeleccionCocheListo),
            Scene.Button("AtrasButton", panel, "Atrás", menu.SeleccionCocheAtras),
        };
    }

    /// <summary>A cup or track panel: one button per road id, and back; hover, where given, is each
    /// track button's PointerEnter entry in its EventTrigger.</summary>
    static Button[] TrackChoice(string name, Transform parent, string label, UnityEngine.Events.UnityAction back, int[] ids, System.Action<int> enter,
        System.Action<int> hover = null)
    {
        RectTransform panel = Scene.Panel(name, parent);
        // The array has one more slot than ids, and the last slot holds Atrás. Button names and
        // labels follow the position i, while the call uses ids[i].
        var buttons = new Button[ids.Length + 1];
        for (int i = 0; i < ids.Length; i++)
        {
            // The id is copied on each pass, so enter and hover see this button's id rather than
            // the loop's last one.
            int id = ids[i];
            buttons[i] = Scene.Button(label + i + "Button", panel, label + " " + (i + 1), () => enter(id));
            // A button with no hover gets no EventTrigger at all.
            if (hover == null) continue;
            var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
            entry.callback.AddListener(data => hover(id));
            buttons[i].gameObject.AddComponent<EventTrigger>().triggers.Add(entry);
        }
        buttons[ids.Length] = Scene.Button("AtrasButton", panel, "Atrás", back);
        return buttons;
    }
}
