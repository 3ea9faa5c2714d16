// The host's builders for the four race scenes: survival (Scene02), versus (Scene03), autowin
// championship (Scene04) and championship (Scene05), with the objects their scripts find by name
// and the Inspector values and prefabs they are handed.
using System;
using UnityEngine;
using UnityEngine.UI;

static class RaceScenes
{
    public static void BuildSurvival()
    {
        // Survival adds five hearts to its HUD and the direction arrow at (0, -3).
        var game = Race<GameControllerSurvival, UIControllerSurvival>(typeof(PlayerCarSurvival), typeof(AnimationsFinisher), out Transform ui);
        ((UIControllerSurvival)game.ingameHud).hearts = Hearts("Heart", ui);
        Scene.SpriteObject("DirectionArrow", null, Scene.Sprite("arrow"), 0, -3);
    }

    public static void BuildVersus()
    {
        var game = Race<GameControllerVersus, UIControllerVersus>(typeof(PlayerCarVersus), typeof(AnimationsFinisher), out Transform ui);
        var hud = (UIControllerVersus)game.ingameHud;
        // Each player has five hearts, named Heart0 to Heart4 and HeartP20 to HeartP24.
        hud.hearts = Hearts("Heart", ui);
        hud.hearts2 = Hearts("HeartP2", ui);
        // Player one moves to x -3, and the second car below starts at (1, -6).
        game.car.transform.position = new Vector3(-3, -6, 0);
        ((PlayerCarVersus)game.car).player1 = true;
        game.car2 = Scene.Car("PlayerCarP2", typeof(PlayerCarVersus), Scene.Sprite("car"), 1, -6).GetComponent<PlayerCar>();
        // The second car starts on rail 2, which is both its current and its initial rail.
        game.car2.rail = game.car2.initialRail = 2;
        game.android.car2 = game.car2;
        // FindChild relies on Scene.Car naming the body child Sprite; each body gets
        // AnimationDriftEnded.
        foreach (PlayerCar car in new[] { game.car, game.car2 })
            car.transform.FindChild("Sprite").gameObject.AddComponent<AnimationDriftEnded>();
    }

    public static void BuildChampionship()
    {
        var game = Race<GameControllerChampionship, UIControllerChampionship>(typeof(PlayerCarChampionship), typeof(AnimationsFinisherChampionship), out Transform ui);
        Scene.SpriteObject("DirectionArrow", null, Scene.Sprite("arrow"), 0, -3);
        // Enemies are built first because the spawn distances below are sized from them: three
        // rivals give three zeros.
        game.enemies = Enemies(game.road);
        ((UIControllerChampionship)game.ingameHud).positionText = Scene.Label("PositionText", ui, "4");
        game.enemiesSpawnDistance = new float[game.enemies.Length];
        game.championshipPrefab = ChampionshipPrefab();
        // CircuitResults needs game.android, which Race has already set, and the Canvas it finds
        // by name, which Race also made.
        game.circuitResults = CircuitResults(game, game.ButtonResultsCircuitContinuar, game.ButtonResultsCircuitSalir, game.ButtonConfirmationYes);
        game.circuitResultsTr = (RectTransform)game.circuitResults.transform;
    }

    public static void BuildAutowin()
    {
        // Autowin also gets rivals and a position label, but no direction arrow.
        var game = Race<GameControllerAutowin, UIControllerAutowin>(typeof(PlayerCarAutowin), typeof(AnimationsFinisher), out Transform ui);
        game.enemies = Enemies(game.road);
        ((UIControllerChampionship)game.ingameHud).positionText = Scene.Label("PositionText", ui, "4");
        // Where each rival waits, circuit after circuit
        game.enemiesSpawnDistance = new float[] { 6, 3, 0, 7, 4, 1, 8, 5, 2 };
        game.championshipPrefab = ChampionshipPrefab();
        game.circuitResults = CircuitResults(game, game.ButtonResultsCircuitContinuar, game.ButtonResultsCircuitSalir, game.ButtonConfirmationYes);
        game.circuitResultsTr = (RectTransform)game.circuitResults.transform;
        // Only Autowin gets an animator controller, named autowin.
        game.autowinCarAnimator = new RuntimeAnimatorController { name = "autowin" };
    }

    /// <summary>What every race holds: the game controller on GameManager, the player's car, road,
    /// camera, AndroidPlug, the canvas with the HUD, countdown and results, and the obstacle and
    /// star prefabs.</summary>
    static T Race<T, THud>(Type carScript, Type countDown, out Transform ui) where T : GameController where THud : UIController
    {
        // Builds everything the four modes share, and returns the controller typed as T so each
        // builder can fill its own fields.
        T game = Scene.Object("GameManager").AddComponent<T>();
        // The car script type is passed in, so each mode's car class sits on the same object
        // layout.
        game.car = Scene.Car("PlayerCar", carScript, Scene.Sprite("car"), 0, -6).GetComponent<PlayerCar>();
        game.road = Scene.Road();
        Scene.Camera();

        // Two obstacle prefabs, each tagged Obstacle, with no sprite and a 1.2 by 1.2 box.
        game.obstaclesPrefabs = new GameObject[2];
        for (int i = 0; i < game.obstaclesPrefabs.Length; i++)
        {
            SpriteRenderer obstacle = Scene.SpriteObject("Obstacle" + i, null, null);
            obstacle.tag = "Obstacle";
            obstacle.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
            game.obstaclesPrefabs[i] = Engine.MakePrefab(obstacle.gameObject);
        }
        // The star prefab carries StarController and a box of default size.
        SpriteRenderer star = Scene.SpriteObject("Star", null, Scene.Sprite("star"));
        star.gameObject.AddComponent<BoxCollider2D>();
        star.gameObject.AddComponent<StarController>();
        game.starPrefab = Engine.MakePrefab(star.gameObject);

        GameObject canvas = Scene.Ui("Canvas", null);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<Animator>();
        ui = Scene.Ui("UI", canvas.transform).transform;
        ui.gameObject.AddComponent<Animator>();
        game.ingameHud = ui.gameObject.AddComponent<THud>();
        // The countdown script and CountDownAnimation go on the same label because SendMessage
        // reaches only the components of the object it is called on.
        Text countDownText = Scene.Label("CountDown", ui, "3 2 1 ¡Ya!");
        countDownText.gameObject.AddComponent(countDown);
        countDownText.gameObject.AddComponent<CountDownAnimation>();
        // GameOver starts hidden.
        Scene.Label("GameOver", ui, "Game Over").gameObject.SetActive(false);

        RectTransform results = (RectTransform)Scene.Picture("Results", canvas.transform, Scene.Sprite("resultsPanel")).transform;
        ResultsMenu resultsMenu = results.gameObject.AddComponent<ResultsMenu>();
        // The results texts are in the order score, coins, time.
        resultsMenu.scoresText = new[] { Scene.Label("ScoreText", results, string.Empty), Scene.Label("CoinsText", results, string.Empty), Scene.Label("TimeText", results, string.Empty) };
        resultsMenu.newRecordTr = (RectTransform)Scene.Label("NewRecord", results, "¡Nuevo récord!").transform;
        resultsMenu.newRecordTr.gameObject.SetActive(false);
        resultsMenu.numberImage = Scene.Picture("PositionImage", results, null);
        resultsMenu.cupImage = Scene.Picture("CupImage", results, null);
        // Four position sprites and three cup sprites for the results pictures.
        resultsMenu.numberImages = Scene.Sprites("position", 4);
        resultsMenu.cupImages = Scene.Sprites("cup", 3);
        resultsMenu.buttons = new[]
        {
            Scene.Button("PlayAgainButton", results, "Jugar otra vez", game.ButtonPlayAgain),
            Scene.Button("ExitButton", results, "Salir", game.ButtonSalir),
        };

        // AndroidPlug is made last and linked to the game, the results menu and the first car;
        // BuildVersus and CircuitResults add further links later.
        game.android = Scene.AndroidPlug(AndroidController.SceneType.GAME, canvas.transform);
        game.android.game = game;
        game.android.results = resultsMenu;
        game.android.car1 = game.car;
        return game;
    }

    static Image[] Hearts(string name, Transform ui)
    {
        // Five hearts, named from the prefix, for example Heart0 to Heart4.
        var hearts = new Image[5];
        for (int i = 0; i < hearts.Length; i++)
            hearts[i] = Scene.Picture(name + i, ui, Scene.Sprite("heart"));
        return hearts;
    }

    static EnemyController[] Enemies(RoadController road)
    {
        // Three rivals parked at y 20 with no sprite, each with the cars' 1.2 by 2.0 box and each
        // sharing the one road.
        var enemies = new EnemyController[3];
        for (int i = 0; i < enemies.Length; i++)
        {
            GameObject go = Scene.SpriteObject("Enemy" + i, null, null, 0, 20).gameObject;
            go.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 2.0f);
            enemies[i] = go.AddComponent<EnemyController>();
            enemies[i].road = road;
        }
        return enemies;
    }

    /// <summary>The standings kept across the cup's three circuits: per cup (road id) the circuits'
    /// lengths, and per circuit each rival's speed (times the chosen speed) and starting height.</summary>
    static GameObject ChampionshipPrefab()
    {
        ChampionshipController championship = Scene.Object("Championship Manager").AddComponent<ChampionshipController>();
        championship.circuitsPerCup = 3;
        // Points for first to fourth place are 10, 6, 3 and 1; the four names and scores end with
        // the player.
        championship.pointsPerPosition = new[] { 10, 6, 3, 1 };
        championship.playerName = new[] { "Rojo", "Azul", "Verde", "Jugador" };
        championship.playerScore = new int[4];
        // Circuit lengths grow by 50 per circuit and per cup: 300 to 400 in cup 0, 350 to 450 in
        // cup 1 and 400 to 500 in cup 2.
        championship.cup0CircuitsLength = new[] { 300, 350, 400 };
        championship.cup1CircuitsLenght = new[] { 350, 400, 450 };
        championship.cup2CircuitsLenght = new[] { 400, 450, 500 };
        // Nine speed factors per cup, for three circuits of three rivals; each factor is 0.02
        // higher than the matching one in the previous cup.
        championship.cup0EnemiesSpeeds = new[] { 0.90f, 0.88f, 0.86f, 0.92f, 0.90f, 0.88f, 0.94f, 0.92f, 0.90f };
        championship.cup1EnemiesSpeeds = new[] { 0.92f, 0.90f, 0.88f, 0.94f, 0.92f, 0.90f, 0.96f, 0.94f, 0.92f };
        championship.cup2EnemiesSpeeds = new[] { 0.94f, 0.92f, 0.90f, 0.96f, 0.94f, 0.92f, 0.98f, 0.96f, 0.94f };
        // One array is shared by all three cups, so a change made through any of the three fields
        // shows in the others.
        float[] spawn = { 12, 7, 2, 12, 7, 2, 12, 7, 2 };
        championship.cup0EnemiesSpawnDistances = spawn;
        championship.cup1EnemiesSpawnDistances = spawn;
        championship.cup2EnemiesSpawnDistances = spawn;
        // Three obstacle multipliers per cup, one per circuit, rising from 0 to 0.8 across the
        // cups.
        championship.cup0obstaclesSpawnTimeMultiplier = new[] { 0f, 0.2f, 0.4f };
        championship.cup1obstaclesSpawnTimeMultiplier = new[] { 0.2f, 0.4f, 0.6f };
        championship.cup2obstaclesSpawnTimeMultiplier = new[] { 0.4f, 0.6f, 0.8f };
        championship.iaMultiplier = new[] { 0.9f, 1.0f, 1.1f };
        return Engine.MakePrefab(championship.gameObject);
    }

    /// <summary>The circuit results panel: four rows of name, points and arrow, Continue and Exit, and
    /// the exit confirmation.</summary>
    static ResultsCircuit CircuitResults(GameController game, UnityEngine.Events.UnityAction next, UnityEngine.Events.UnityAction exit, UnityEngine.Events.UnityAction yes)
    {
        // The Canvas is found by name, so Race must have made it first.
        Transform canvas = GameObject.Find("Canvas").transform;
        GameObject panel = Scene.Picture("CircuitResults", canvas, Scene.Sprite("resultsPanel")).gameObject;
        ResultsCircuit results = panel.AddComponent<ResultsCircuit>();
        // InsertNewScores marks 0 for a player moved ahead, 1 for one pushed back and 2 for no change
        results.arrowsSprites = new[] { Scene.Sprite("arrowUp"), Scene.Sprite("arrowDown"), Scene.Sprite("arrowSame") };
        // Four rows, one per name in the standings.
        results.playerNameText = new Text[4];
        results.playerPointsText = new Text[4];
        results.playerArrow = new Image[4];
        for (int i = 0; i < 4; i++)
        {
            Transform row = Scene.Panel("Row" + i, panel.transform);
            results.playerNameText[i] = Scene.Label("Name", row, string.Empty);
            results.playerPointsText[i] = Scene.Label("Points", row, string.Empty);
            results.playerArrow[i] = Scene.Picture("Arrow", row, null);
        }
        results.buttons = new[]
        {
            Scene.Button("ContinuarButton", panel.transform, "Continuar", next),
            Scene.Button("SalirButton", panel.transform, "Salir", exit),
        };
        Transform confirmation = Scene.Panel("Confirmation", panel.transform);
        Scene.Label("Text", confirmation, "¿Abandonar el campeonato?");
        // Both fields hold the same array, so each sees the Sí button, which calls yes, and the No
        // button, which calls ConfirmationNo.
        results.confirmacionButtons = results.confimationButtons = new[]
        {
            Scene.Button("SiButton", confirmation, "Sí", yes),
            Scene.Button("NoButton", confirmation, "No", results.ConfirmationNo),
        };
        // This needs game.android, which is set in Race.
        game.android.circuitResults = results;
        return results;
    }
}
