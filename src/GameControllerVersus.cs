/*
 * Runs a two-player race on one screen. Player one owns the left half of the screen and rails 0
 * and 1. Player two owns the right half and the rails from 2 up to the last. Awake and
 * LoadParametersFromMenu find or rebuild both cars and the versus HUD. In the NORMAL state, Update
 * routes taps, advances the scores and spawns obstacles and stars, either through the inherited
 * loop or with separate timers for each half. PlayerCarExplode counts down each player's lives,
 * and GameOver then stores the best time, names the winner and sends an analytics event.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class GameControllerVersus : GameController
{
    public float scoreP1;
    public float scoreP2;

    public int coinsCollectedP1;
    public int coinsCollectedP2;

    public PlayerCar car2;

    /// <summary>
    /// Player two's lives; the 3 holds only until LoadParametersFromMenu copies player one's count.
    /// </summary>
    private int carlifesP2 = 3;

    public bool spawnObstaclesAtTheSameTime;
    /// <summary>
    /// Countdown pairs for the separate-halves mode: the plain field holds the last random interval
    /// and the Aux field the time left. Both start at zero and only this class touches them, so the
    /// first NORMAL frame in that mode spawns an obstacle and a star in each half at once.
    /// </summary>
    float nextObstacleSpawnTime1, nextObstacleSpawnTime1Aux;
    float nextObstacleSpawnTime2, nextObstacleSpawnTime2Aux;
    float nextStarSpawnTime1, nextStarSpawnTime1Aux;
    float nextStarSpawnTime2, nextStarSpawnTime2Aux;

    private UIControllerVersus versusHud;

    public override void Awake()
    {
        base.Awake();
        if(!road)
            road = GameObject.Find("Road Manager").GetComponent<RoadController>();

        if(!car2)
            car2 = GameObject.Find("PlayerCarP2").GetComponent<PlayerCar>();


        if (!canvasAnimator)
        {
            Canvas c = GameObject.Find("Canvas").GetComponent<Canvas>();
            canvasAnimator = c.GetComponent<Animator>();
            if (!ui)
                ui = c.transform.FindChild("UI_versus").gameObject;
        }

        // Direct cast: the inherited HUD must be a UIControllerVersus, or Awake throws
        // InvalidCastException.
        versusHud = (UIControllerVersus)ingameHud;
    }

    public override void Start()
    {
        base.Start();
        versusHud.SetHearts(carlifes);

    }

    public override void Update()
    {
        // Taps are routed by screen half. A touch at exactly half the width goes to player two,
        // and every touch that begins in the frame counts, so both players can tap at once and a
        // finger held down does not press again.
        for (int i = 0; i < Input.touches.Length; ++i)
            if (Input.touches[i].phase == TouchPhase.Began)
            {
                if (Input.touches[i].position.x < Screen.width * 0.5f)
                {
                    car.BigButton1Preshed();
                }
                else if (Input.touches[i].position.x >= Screen.width * 0.5f)
                {
                    car2.BigButton2Preshed();
                }
            }


        switch (state)
        {
            case GameState.NORMAL:
                // Both scores and the match time grow by the same frame time in this state.
                scoreP1 += Time.deltaTime;
                scoreP2 += Time.deltaTime;
                time += Time.deltaTime;
                // When set, this state is handled entirely by the inherited Update; otherwise each
                // half keeps its own timers, so the two halves spawn independently of each other.
                if (spawnObstaclesAtTheSameTime)
                {
                    base.Update();
                }
                else
                {
                    nextObstacleSpawnTime1Aux -= Time.deltaTime;

                    if (nextObstacleSpawnTime1Aux <= 0)
                    {
                        // Integer Random.Range excludes the upper bound, so (0, 2) picks rail 0 or
                        // 1 in player one's half, and (2, railsX.Length) picks any rail from 2 to
                        // the last in player two's half.
                        SpawnObstacle(0, 2);
                        // The timer restarts at a fresh random interval; any overshoot past zero
                        // in this frame is dropped, not carried into the next wait.
                        nextObstacleSpawnTime1 = Random.Range(minObstacleSpawnTime, maxObstacleSpawnTime);
                        nextObstacleSpawnTime1Aux = nextObstacleSpawnTime1;
                    }

                    nextObstacleSpawnTime2Aux -= Time.deltaTime;
                    if (nextObstacleSpawnTime2Aux <= 0)
                    {
                        SpawnObstacle(2, road.railsX.Length);
                        nextObstacleSpawnTime2 = Random.Range(minObstacleSpawnTime, maxObstacleSpawnTime);
                        nextObstacleSpawnTime2Aux = nextObstacleSpawnTime2;
                    }
                    UpdateObstacles();

                    nextStarSpawnTime1Aux -= Time.deltaTime;

                    if (nextStarSpawnTime1Aux <= 0)
                    {
                        SpawnStar(0, 2);
                        nextStarSpawnTime1 = Random.Range(minStarSpawnTime, maxStarSpawnTime);
                        nextStarSpawnTime1Aux = nextStarSpawnTime1;
                    }

                    nextStarSpawnTime2Aux -= Time.deltaTime;
                    if (nextStarSpawnTime2Aux <= 0)
                    {
                        SpawnStar(2, road.railsX.Length);
                        nextStarSpawnTime2 = Random.Range(minStarSpawnTime, maxStarSpawnTime);
                        nextStarSpawnTime2Aux = nextStarSpawnTime2;
                    }
                    UpdateStars();
                }
                break;
            default:
                base.Update();
                break;
        }
    }

    /// <summary>
    /// Gives a freshly built car the versus behaviour and a back reference to this controller;
    /// LoadParametersFromMenu calls it after stripping the prefab's PlayerCar.
    /// </summary>
    protected override void AddComponentToCar(GameObject newCar)
    {
        newCar.AddComponent<PlayerCarVersus>();
        newCar.GetComponent<PlayerCarVersus>().gameVersus = this;
    }

    private void SpawnObstacle(int minRail, int maxRail)
    {
        GameObject go = Instantiate(obstaclesPrefabs[Random.Range(0, obstaclesPrefabs.Length)],
            new Vector3(road.railsX[Random.Range(minRail, maxRail)], obstaclesSpawnPointY, 0), new Quaternion()) as GameObject;
        obstacles.Add(go);
    }

    /// <summary>
    /// Places one obstacle in each half at once, using the same rail split as the per-half
    /// overload, then resets the inherited single timer.
    /// </summary>
    protected override void SpawnObstacle()
    {
        GameObject go = Instantiate(obstaclesPrefabs[Random.Range(0, obstaclesPrefabs.Length)], 
            new Vector3(road.railsX[Random.Range(0,2)], obstaclesSpawnPointY, 0), new Quaternion()) as GameObject;
        obstacles.Add(go);
        go = Instantiate(obstaclesPrefabs[Random.Range(0, obstaclesPrefabs.Length)],
            new Vector3(road.railsX[Random.Range(2,road.railsX.Length)], obstaclesSpawnPointY, 0), new Quaternion()) as GameObject;
        obstacles.Add(go);

        nextObstacleSpawnTime = Random.Range(minObstacleSpawnTime, maxObstacleSpawnTime);
        nextObstacleSpawnTimeAux = nextObstacleSpawnTime;
    }

    private void SpawnStar(int minRail, int maxRail)
    {
        GameObject go = Instantiate(starPrefab, new Vector3(road.railsX[Random.Range(minRail, maxRail)], obstaclesSpawnPointY, 0), new Quaternion()) as GameObject;
        stars.Add(go);
    }

    /// <summary>
    /// Same pattern as the obstacle override: one star per half, then a reset of the inherited star
    /// timer.
    /// </summary>
    protected override void SpawnStar()
    {

        GameObject go = Instantiate(starPrefab, new Vector3(road.railsX[Random.Range(0, 2)], obstaclesSpawnPointY, 0), new Quaternion()) as GameObject;
        stars.Add(go);
        go = Instantiate(starPrefab, new Vector3(road.railsX[Random.Range(2, road.railsX.Length)], obstaclesSpawnPointY, 0), new Quaternion()) as GameObject;
        stars.Add(go);


        nextStarSpawnTime = Random.Range(minStarSpawnTime, maxStarSpawnTime);
        nextStarSpawnTimeAux = nextStarSpawnTime;
    }

    /// <summary>
    /// carId 1, the default, means player one; any other value means player two. Each call removes
    /// one life and drops a heart while the count is still zero or more. The match ends exactly at
    /// zero, so 3 lives give game over on the third call, and the car loses control in every case.
    /// </summary>
    public void PlayerCarExplode(int carId = 1)
    {
        if (carId == 1)
        {
            carlifes--;

            if (carlifes >= 0)
            {
                versusHud.HeartLosed(carlifes);
            }

            if (carlifes == 0)
            {
                state = GameState.GAME_OVER;
                GameOver();
            }
            car.SetControlable(false);
        }
        else
        {
            carlifesP2--;

            if (carlifesP2 >= 0)
            {
                versusHud.HeartLosed2(carlifesP2);
            }

            if (carlifesP2 == 0)
            {
                state = GameState.GAME_OVER;
                GameOver();
            }
            car2.SetControlable(false);
        }
    }

    public void PlayerGetCoin(bool player1)
    {
        if (player1)
            coinsCollectedP1++;
        else
            coinsCollectedP2++;
    }

    public override void CountDownFinished()
    {
        base.CountDownFinished();
        car2.SetControlable();
    }

    protected override void ResetGame()
    {
        base.ResetGame();
        car2.ResetCar();
    }

    protected override void GameOver()
    {
        // On the first game the time is only stored, and neither ShowNewRecord nor HideNewRecord
        // is called; later, only a strictly longer time replaces the stored one.
        if (PlayerPrefs.HasKey("ScoreVersus"))
        {
            if (PlayerPrefs.GetFloat("ScoreVersus") < time)
            {
                PlayerPrefs.SetFloat("ScoreVersus", time);
                resultsMenu.ShowNewRecord();
            }
            else
            {
                resultsMenu.HideNewRecord();
            }
        }
        else
        {
            PlayerPrefs.SetFloat("ScoreVersus", time);
        }


        string winner = string.Empty;

        // Player one having no lives left means player two won; any other ending, including player
        // two running out, names player one.
        if(carlifes <= 0)
        {
            winner = "2";
        }
        else
        {
            winner = "1";
        }

        resultsMenu.SetParametersVersus("Jugador\n"+winner, time);
        base.GameOver();

        string eventName = "Versus";
        var eventParams = new System.Collections.Generic.Dictionary<string, object>();

        eventParams.Add("Dispositivo",parameters.deviceId);
        eventParams.Add("Dif_Velocidad",parameters.velocidadInd);
        eventParams.Add("Dif_Obstáculos",parameters.obstaculosInd);
        eventParams.Add("Dif_Vidas",parameters.vidasInd);
        eventParams.Add("Dif_Monedas",parameters.monedasInd);
        eventParams.Add("Tiempo de partida",time);
        eventParams.Add("Monedas P1",coinsCollectedP1);
        eventParams.Add("Monedas P2",coinsCollectedP2);
        eventParams.Add("Ganador",winner);

        UnityAnalytics.CustomEvent(eventName, eventParams);
    }

    protected override void LoadParametersFromMenu()
    {
        base.LoadParametersFromMenu();

        // A personalized sprite needs only a sprite swap; otherwise the car object is replaced by
        // a copy of the original prefab for that id.
        if (parameters.carSpritePersonalized[parameters.car2SpriteId])
        {
            car2.SetSprite(parameters.actualCarSprites[parameters.car2SpriteId]);
        }
        else
        {
            GameObject previousCar = car2.gameObject;
            GameObject newCar = Instantiate(parameters.originalCars[parameters.car2SpriteId], previousCar.transform.position, new Quaternion()) as GameObject;

            newCar.name = "PlayerCar P2";

            // The prefab's own PlayerCar is removed before AddComponentToCar attaches
            // PlayerCarVersus and its link to this controller.
            Destroy(newCar.GetComponent<PlayerCar>());
            AddComponentToCar(newCar);

            DestroyImmediate(previousCar);

            // SetCar2 finds the new car by the name set above after half a second, so until then
            // car2 still refers to the destroyed object.
            Invoke("SetCar2", 0.5f);
        }
        // Player two gets the same starting lives as player one.
        carlifesP2 = carlifes;

    }

    public override void SetCar()
    {

        // The PlayerCar found here must be a PlayerCarVersus; otherwise the cast below yields null
        // and its assignment throws.
        car = GameObject.Find("PlayerCar").GetComponent<PlayerCar>();
        android.car1 = car;
        car.road = road;
        car.gameController = this;
        car.latDispVel = 5;
        car.initialRail = car.rail = 0;
        (car as PlayerCarVersus).player1 = true;
    }

    public void SetCar2()
    {

        car2 = GameObject.Find("PlayerCar P2").GetComponent<PlayerCar>();

        android.car2 = car2;
        car2.road = road;
        car2.gameController = this;
        car2.latDispVel = 5;
        car2.initialRail = car2.rail = 2;



    }

    public override void ButtonPlayAgain()
    {
        Application.LoadLevel("Scene03");
    }
}
