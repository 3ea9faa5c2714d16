/*
 * Runs one championship race: it keeps the championship data object across races, sets the circuit
 * length and each enemy's speed and start distance from it, and tracks distance, race rank and
 * finishing in Update. While the state is NORMAL, distance builds up until the finish line shows
 * at 40 m left and the car crosses at 0.9 m, which switches to WINNING. When the car is far enough
 * up the screen, WINNING posts the points and calls GameOver, which opens the circuit results
 * panel. Its Continue button first shows the standings, then loads the next circuit or the final
 * results.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameControllerChampionship : GameController {

	/// <summary>
	/// Start overwrites this with enemies.Length + 1, so the Inspector value is never used.
	/// </summary>
	public int totalCars = 4;
	public int playerPosition;

	/// <summary>
	/// Distance scrolled since the start line, built up from road.scrollVelocity each frame;
	/// metersToFinish is circuitLength minus this value.
	/// </summary>
	public float metersAdvanced;
	public float circuitLength = 1000f;
	public float metersToFinish;

	private UIControllerChampionship championshipHud;
	private PlayerCarChampionship carChampionship;

	public EnemyController[] enemies;
	/// <summary>
	/// Filled in Start from the championship tables, one entry per enemy at the same index, and
	/// passed to RaceStart when the countdown ends.
	/// </summary>
	public float[] enemiesSpawnDistance;

	private bool startLineCrossed = false;

	/// <summary>
	/// Factor for the crash slowdown and the recovery afterwards: it falls from 1 while slowlyDown
	/// is true, then climbs from 0 while acceleration is true.
	/// </summary>
	private float slowSpeedMultiplication = 1f;
	private bool slowlyDown = false;
	private bool acceleration = false;
	private bool finishLineShowed = false;

	public RectTransform circuitResultsTr;
	public ResultsCircuit circuitResults;
	/// <summary>
	/// 0 until the first Continue press on the circuit results (which shows the standings), 1 after
	/// it (the next press moves on).
	/// </summary>
	private int resultsFase = 0;

	public GameObject championshipPrefab;
	public ChampionshipController championship;


	public override void Awake () {
		base.Awake ();

		championshipHud = (UIControllerChampionship)ingameHud;
	}

	public override void Start () {
		base.Start ();

		gameMode = GameMode.CHAMPIONSHIP;

		// Reuses an existing "Championship Manager" so its circuit index and scores carry over
		// between races. It is created only if absent, and the "(Clone)" suffix is stripped so the
		// next Find by name can locate it.
		GameObject championshipObject = GameObject.Find ("Championship Manager");
		if (championshipObject == null) {
			championshipObject = (GameObject)Instantiate (championshipPrefab);
			championship = championshipObject.GetComponent<ChampionshipController> ();
			championshipObject.name = championshipObject.name.Replace("(Clone)", string.Empty);
		}
		else 
			championship = championshipObject.GetComponent<ChampionshipController> ();


		// The player starts last; with 3 enemies both values become 4.
		playerPosition = totalCars = enemies.Length + 1;

		metersToFinish = circuitLength = championship.circuitsLenght [road.roadId][championship.actualCircuit];
	
		for (int i = 0; i < enemies.Length; i++) { 
			// The tables are read at a flat index of enemy + circuit × circuitsPerCup; for example
			// enemy 2 on circuit 1 with circuitsPerCup 3 reads entry 5. The result is then scaled
			// by the difficulty's velocity and AI multiplier.
			enemies [i].velocity = parameters.velocidades[parameters.velocidadInd] * 
			 	championship.enemiesSpeeds [road.roadId][i + championship.actualCircuit * championship.circuitsPerCup];
			enemies [i].velocity *= championship.iaMultiplier [parameters.ia];
			enemiesSpawnDistance [i] = championship.enemiesSpawnDist [road.roadId][i + championship.actualCircuit * championship.circuitsPerCup];
		}

		circuitResultsTr.gameObject.SetActive (false);

		carChampionship = (PlayerCarChampionship)car;
		
		// On a two-rail road the player takes rail 1 and every enemy rail 0. Otherwise the player
		// takes the middle rail, e.g. rail 2 of 5 or rail 2 of 4.
		if (road.railsX.Length == 2) {

			if (car) {
				car.transform.position = new Vector3 (road.railsX[1], car.transform.position.y, car.transform.position.z);
				car.rail = car.initialRail = 1;
			}
			
			foreach (EnemyController enemy in enemies)
				enemy.transform.position = new Vector3 (road.railsX[0], enemy.transform.position.y, enemy.transform.position.z);
			
		} else

			car.rail = car.initialRail = road.railsX.Length / 2;

		// The per-circuit value is subtracted from both spawn-time bounds, so positive values make
		// obstacles come more often. A roadId other than 0–2 leaves the bounds unchanged.
		float extraTime = 0f;
		switch (road.roadId) {
		case 0:
			extraTime = championship.cup0obstaclesSpawnTimeMultiplier [championship.actualCircuit];
			break;
		case 1:
			extraTime = championship.cup1obstaclesSpawnTimeMultiplier [championship.actualCircuit];
			break;
		case 2:
			extraTime = championship.cup2obstaclesSpawnTimeMultiplier [championship.actualCircuit];
			break;
		}
		minObstacleSpawnTime -= extraTime;
		maxObstacleSpawnTime -= extraTime;
	}

	public override void Update() {
		base.Update();

		switch (state) {
			
		case GameState.ON_COUNT_DOWN:
			// Distance counts during the countdown only after CountDownGo has set
			// startLineCrossed.
			if (startLineCrossed)
				metersAdvanced += road.scrollVelocity * Time.deltaTime;
			break;
		
		case GameState.NORMAL:
		
			time += Time.deltaTime;
			metersAdvanced += road.scrollVelocity * Time.deltaTime;
			metersToFinish = circuitLength - metersAdvanced;
			
			//STONES
			nextObstacleSpawnTimeAux -= Time.deltaTime;
			if (nextObstacleSpawnTimeAux <= 0)
				SpawnObstacle();
			UpdateObstacles();
			
			//Ranking
			if (playerPosition > 1 && enemies[playerPosition - 2].transform.position.y < car.transform.position.y) {
			    playerPosition--;
				championshipHud.PositionUpTrigger();
			} else if (playerPosition < enemies.Length + 1 && enemies[playerPosition - 1].transform.position.y > car.transform.position.y) { 
				playerPosition++;
				championshipHud.PositionDownTrigger();
			}


			//SE HA CHOCADO UN COCHE
			if (slowlyDown) {
				if (slowSpeedMultiplication >= 0.1f)
					slowSpeedMultiplication -= Time.deltaTime;
				road.scrollVelocity -= 0.5f * (slowSpeedMultiplication);
				if (road.scrollVelocity <= 3) {
					slowSpeedMultiplication = 0f;
					acceleration = true;
					slowlyDown = false;
				}
			} else if (acceleration) {
				slowSpeedMultiplication += Time.deltaTime;
				road.scrollVelocity += 0.08f * (slowSpeedMultiplication);
				if (road.scrollVelocity >= road.startScrollVelocity) {
					acceleration = false;
					road.ResetScrollVelocity();
				}
			}

			






			//FINISH LINE
			if (!finishLineShowed && metersToFinish <= 40) {
				road.SetFinishLine();
				finishLineShowed = true;
			}
			
			//FINISHING
			if (metersToFinish <= 0.9f) {
				((PlayerCarChampionship)car).winning = true;
				
				state = GameState.WINNING;
			}
			
			break;
			
		case GameState.DYING:
			
			// Speed drops by 0.1 per frame until it is nearly stopped. Then the car either ends
			// the game when it has no lives left, or is moved to modulePositionDestroy with the
			// road cleared, ready to drive back in.
			if (road.scrollVelocity <= 0.1f) { //In the moment when the scrollVelocity is going down
				road.scrollVelocity = 0f;
					
				if (carlifes == 0) { //GAME OVER
					GameOver ();
				} else { //Restarting
					car.transform.position = new Vector3 (car.transform.position.x, road.modulePositionDestroy, 0f);
					car.ResetCar ();
					RemoveObstaclesAndStars ();
					
					state = GameState.RESTARTING;
				}
			} else {
				road.scrollVelocity -= 0.1f;
				
				UpdateObstacles ();
				UpdateStars ();
			}
			break;
			
		case GameState.RESTARTING:
			// Each frame the car moves 4% of the remaining gap toward its start height while the
			// speed climbs back by 0.1 per frame. Control and mortality come back once the start
			// speed is reached.
			car.transform.position = Vector3.Lerp (car.transform.position, new Vector3 (car.transform.position.x, carInitialPositionY, car.transform.position.z), 0.04f);
			road.scrollVelocity += 0.1f;
			
			if (road.scrollVelocity >= road.startScrollVelocity) {
				road.ResetScrollVelocity ();
				car.SetControlable ();
				car.SetInmortal (false);
				
				state = GameState.NORMAL;
			}
			break;
			
		case GameState.GAME_OVER:
			
			// The branch is empty, so key presses in this state have no effect here.
			if (Input.anyKeyDown) {
			}
			break;
			
		case GameState.WINNING:
			UpdateObstacles ();
			
			// Waits until the finishing car has driven up to y 20. GameOver then sets GAME_OVER,
			// so this block runs only once.
			if (car.transform.position.y >= 20) {
				//Set new values in the championship score
				switch (playerPosition) {
				
				// Name index 3 is the player, so it is placed at the player's finishing slot with
				// the names 0, 1 and 2 in order around it. InsertNewScores gets the same order of
				// indices, matching pointsPerPosition[0..3].
				case 1:
					circuitResults.ShowCircuitPoints(championship.playerName[3], championship.playerName[0], championship.playerName[1], championship.playerName[2],
					                               championship.pointsPerPosition[0], championship.pointsPerPosition[1], championship.pointsPerPosition[2], 
					                               championship.pointsPerPosition[3]);
					championship.InsertNewScores(1, 2, 3, 0);
					
					break;
				case 2:
					circuitResults.ShowCircuitPoints(championship.playerName[0], championship.playerName[3], championship.playerName[1], championship.playerName[2],
					                               championship.pointsPerPosition[0], championship.pointsPerPosition[1], championship.pointsPerPosition[2], 
					                               championship.pointsPerPosition[3]);
					championship.InsertNewScores(0, 2, 3, 1);
					
					break;
				case 3:
					circuitResults.ShowCircuitPoints(championship.playerName[0], championship.playerName[1], championship.playerName[3], championship.playerName[2],
					                               championship.pointsPerPosition[0], championship.pointsPerPosition[1], championship.pointsPerPosition[2], 
					                               championship.pointsPerPosition[3]);
					championship.InsertNewScores(0, 1, 3, 2);
					
					break;
				case 4:
					circuitResults.ShowCircuitPoints(championship.playerName[0], championship.playerName[1], championship.playerName[2], championship.playerName[3],
					                               championship.pointsPerPosition[0], championship.pointsPerPosition[1], championship.pointsPerPosition[2], 
					                               championship.pointsPerPosition[3]);
					championship.InsertNewScores(0, 1, 2, 3);
					
					break;
					
				}

				circuitResultsTr.gameObject.SetActive (true);
				
				GameOver (); 
			}

			break;
		}
	}

	protected override void LoadParametersFromMenu () {
		base.LoadParametersFromMenu ();

		// Gives each enemy a sprite from actualCarSprites, skipping the player's id. For example,
		// with car1SpriteId 2 the enemies get sprites 0, 1 and 3; with id 0 they get 1, 2 and 3.
		int i = 0; //Id de los carros sprites
		if (parameters.car1SpriteId == 0)
			i = 1;
		foreach (EnemyController enemy in enemies) {
			enemy.GetComponent<SpriteRenderer>().sprite = parameters.actualCarSprites[i];
			i++;
			if (parameters.car1SpriteId == i)
				i++;
		}
	}

	protected override void AddComponentToCar (GameObject newCar) {
		// Gives the player car its championship behaviour and a reference back to this controller.
		newCar.AddComponent<PlayerCarChampionship> ();
		newCar.GetComponent<PlayerCarChampionship> ().gameChampionship = this;
	}

	protected override void SpawnObstacle() {
		// No obstacles spawn after the finish line appears or while any enemy is on screen (see
		// ThereIsCarInScreen).
		if(!finishLineShowed && !ThereIsCarInScreen())
			base.SpawnObstacle();
	}
	
	/// <summary>
	/// In a championship a crash costs speed, not a life: it only starts the slowdown handled in
	/// Update.
	/// </summary>
	public void PlayerCarExplode() {
		slowlyDown = true;
		slowSpeedMultiplication = 1f;
	}

	public override void CountDown1() {
		road.SetStartingLine ();
	}
	
	public override void CountDownGo() {
		startLineCrossed = true;
	}
	
	public override void CountDownFinished() {
		base.CountDownFinished ();
		
		// Enemies start at their configured distances on random rails; Random.Range with ints
		// excludes the upper bound, so the index stays within railsX.
		for (int i = 0; i < enemies.Length; i++) {
			enemies [i].RaceStart (enemiesSpawnDistance [i], false);
			enemies[i].transform.position = new Vector3(road.railsX[Random.Range(0, road.railsX.Length)], enemies[i].transform.position.y, enemies[i].transform.position.z);
		}
	}

	public void ButtonResultsCircuitContinuar() {
		// The first press swaps the per-circuit points for the overall standings, ordered by
		// playerIndices.
		if (resultsFase == 0) {
			
			circuitResults.ShowStandings (championship.playerName [championship.playerIndices [0]], 
			                                championship.playerName [championship.playerIndices [1]], 
			                                championship.playerName [championship.playerIndices [2]], 
			                                championship.playerName [championship.playerIndices [3]],
			                                championship.playerUpDown [championship.playerIndices [0]], 
			                                championship.playerUpDown [championship.playerIndices [1]], 
			                                championship.playerUpDown [championship.playerIndices [2]], 
			                                championship.playerUpDown [championship.playerIndices [3]],
			                                championship.playerScore [championship.playerIndices [0]], 
			                                championship.playerScore [championship.playerIndices [1]], 
			                                championship.playerScore [championship.playerIndices [2]], 
			                                championship.playerScore [championship.playerIndices [3]]);
			resultsFase = 1;
			
		} else {
		
			// Circuits 0 and 1 move on to the next circuit by reloading the race scene; after
			// circuit 2 the final results and the finish analytics event appear instead.
			if (championship.actualCircuit < 2) {
				championship.actualCircuit++;
				Application.LoadLevel ("Scene05");
			} else {

				android.sceneType = AndroidController.SceneType.SCORES;
				resultsMenu.SetParametersChampionship(PlayerPosition(), road.roadId);
				resultsTr.gameObject.SetActive(true);
				circuitResultsTr.gameObject.SetActive(false);
					
				//ANALYTICS CHAMPIONSHIP FINISH
				string key = "Championship_Finish";
				Dictionary<string,object> parameters = new Dictionary<string,object>();
				//Dispositivo
				parameters.Add("Dispositivo", this.parameters.deviceId);
				//Dificultad: velocidad, obstáculos, vidas, autoWin
				parameters.Add("Dif_Velocidad", this.parameters.velocidadInd);
				parameters.Add("Dif_Obstáculos", this.parameters.obstaculosInd);
				parameters.Add("Dif_Vidas", this.parameters.vidasInd);
				parameters.Add("Dif_Autowin", this.parameters.autoWin);
				//Copa
				parameters.Add("Copa", road.roadId);
				//Puntos
				parameters.Add("Puntos", championship.playerScore[championship.playerIndices [0]]);
				//Resultado
				parameters.Add("Posición_final", PlayerPosition());
				UnityAnalytics.CustomEvent(key, parameters);
			}
		}
	}

	private bool ThereIsCarInScreen() {
		bool screen = false;
		for (int i = 0; !screen && i < enemies.Length; i++) {
			// An enemy counts as on screen when its y lies between -15 and the obstacle spawn
			// height; the loop stops at the first match.
			if (enemies[i].transform.position.y > -15 && enemies[i].transform.position.y < obstaclesSpawnPointY) {
				screen = true;
			}
		}
		
		return screen;
	}

	/// <summary>
	/// Returns the player's zero-based place in the overall standings (index of id 3 in
	/// playerIndices). For example {1, 3, 0, 2} gives 1; if id 3 is absent it returns the array
	/// length. This differs from playerPosition, which is the 1-based race rank.
	/// </summary>
	private int PlayerPosition() {
		int i = 0;
		bool found = false;
		while (!found && i < championship.playerIndices.Length) {
			
			if (championship.playerIndices [i] == 3) // 3 is the id of the player
				found = true;
			else
				i++;
		}

		return i;
	}
	
	public void ButtonResultsCircuitSalir() {
		circuitResults.ShowOutConfirmation ();
	}

	public void ButtonConfirmationYes() {
		GameObject.Find("Music").GetComponent<MusicController> ().ChangeToMenu();
		
		Application.LoadLevel("MainMenu");
	}

	public override void ButtonPlayAgain () {
		Application.LoadLevel("Scene05");
	}
	
	/// <summary>
	/// Replaces the base game over with the circuit results panel. When reached from WINNING, the
	/// scores are already inserted; when reached through losing all lives, no points are added for
	/// this circuit.
	/// </summary>
	protected override void GameOver () {
		android.sceneType = AndroidController.SceneType.CIRCUIT_RESULTS;
		circuitResultsTr.gameObject.SetActive (true);

		state = GameState.GAME_OVER;

		//ANALYTICS CHAMPIONSHIP CIRCUIT
		string key = "Championship_Circuit";
		Dictionary<string,object> parameters = new Dictionary<string,object> ();
		//Dispositivo
		parameters.Add("Dispositivo", this.parameters.deviceId);
		//Dificultad: velocidad, obstáculos, vidas, autoWin
		parameters.Add("Dif_Velocidad", this.parameters.velocidadInd);
		parameters.Add("Dif_Obstáculos", this.parameters.obstaculosInd);
		parameters.Add("Dif_Vidas", this.parameters.vidasInd);
		parameters.Add("Dif_Autowin", this.parameters.autoWin);
		//Copa
		parameters.Add("Copa", road.roadId);
		//Circuito
		parameters.Add("Circuito", championship.actualCircuit);
		parameters.Add("Circuito_long", circuitLength);
		//Resultado
		parameters.Add("Posición", PlayerPosition());

		UnityAnalytics.CustomEvent(key, parameters);
	}
	
	/// <summary>
	/// Switches the car to two-button steering and hides the direction arrow.
	/// </summary>
	public override void BigButton2Preshed () {
		carChampionship.twoButtonsControl = true;
		directionArrow.gameObject.SetActive (false);
	}
}
