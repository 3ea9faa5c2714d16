/*
 * Runs the championship race mode on top of GameController. The player starts last, and Update
 * moves the place up or down by comparing the car's height with the enemy directly ahead or
 * behind, treating the enemies array as ordered by place. Win starts a timed finish line and
 * speeds up the road; when the car reaches y 24, the circuit points are shown and the scores are
 * written to the shared "Championship Manager". The results buttons then step through the
 * standings, the next circuit (up to index 2) and the final results.
 */
using UnityEngine;

public class GameControllerAutowin : GameController {
		public int totalCars = 4;
		public int playerPosition;
		public float metersToFinish = 1000;
		public float metersAdvanced;
		private UIControllerAutowin championshipHud;
		private PlayerCarAutowin carAutowin;
		public EnemyController[] enemies;
		public float[] enemiesSpawnDistance;
		private bool startLineCrossed = false;
		private bool finishLineShowed = false;
		public RectTransform circuitResultsTr;
		public ResultsCircuit circuitResults;
		/// <summary>
		/// 0 while circuit points are shown; the first Continue press shows the standings and
		/// raises it.
		/// </summary>
		private int resultsFase = 0;
		public GameObject championshipPrefab;
		public ChampionshipController championship;
		public RuntimeAnimatorController autowinCarAnimator;

		public override void Awake(){
				base.Awake();
				// The HUD must be a UIControllerAutowin, or this cast throws.
				championshipHud = (UIControllerAutowin)ingameHud;
		}

		// Use this for initialization
		override public void Start () {
				base.Start ();
				gameMode = GameController.GameMode.CHAMPIONSHIP;
				GameObject go = GameObject.Find("Championship Manager");
				if (!go){
						go = Instantiate (championshipPrefab) as GameObject;
						championship = go.GetComponent<ChampionshipController>();
						// Removes "(Clone)" so later scenes find this manager by name and reuse it
						// instead of creating another.
						go.name = go.name.Replace("(Clone)", string.Empty);
				} else {
						championship = go.GetComponent<ChampionshipController>();
				}
				// The player starts behind every enemy; with 3 enemies the place is 4.
				playerPosition = totalCars = enemies.Length+1;
				circuitResultsTr.gameObject.SetActive(false);
				carAutowin = (PlayerCarAutowin)car;
		}
	
		// Update is called once per frame
		override public void Update () {
				base.Update ();
				switch (state){
				case GameState.ON_COUNT_DOWN:
						if (startLineCrossed)
								metersAdvanced += road.scrollVelocity*Time.deltaTime;
						break;
				case GameState.NORMAL:
						time += Time.deltaTime;
						metersToFinish += road.scrollVelocity*Time.deltaTime;
						// The enemy directly ahead is enemies[playerPosition-2]; in 3rd place that
						// is enemies[1]. Passing it moves the player up one place, and the break
						// skips the check from behind for this frame.
						if (playerPosition>1){
								Vector3 positionAbove = enemies[playerPosition-2].transform.position;
								if (positionAbove.y < car.transform.position.y){
										playerPosition--;
										championshipHud.PositionUpTrigger();
										break;
								}
						}
						if (playerPosition<enemies.Length+1){
								// The enemy directly behind is enemies[playerPosition-1]; in 2nd
								// place that is enemies[1].
								Vector3 positionBelow = enemies[playerPosition-1].transform.position;
								if (positionBelow.y > car.transform.position.y){
										playerPosition++;
										championshipHud.PositionDownTrigger();
								}
						}
						break;
				case GameState.WINNING:
						metersToFinish += road.scrollVelocity*Time.deltaTime;
						// Speeds up by a fixed amount per frame, so the run-out is faster at
						// higher frame rates.
						road.scrollVelocity += 0.15f;
						if (playerPosition>1){
								Vector3 positionAbove = enemies[playerPosition-2].transform.position;
								if (positionAbove.y < car.transform.position.y){
										playerPosition--;
										championshipHud.PositionUpTrigger();
								}
						}
						if (car.transform.position.y>=24){
								// Names are passed in playerIndices order, then three points
								// entries for the other slots, with the player's slot last.
								// InsertNewScores gets the same slots: the last argument is
								// playerPosition-1 and the rest are the other values of 0..3 in
								// order, so 3rd place gives (0,1,3,2).
								switch (playerPosition){
								case 1:
										circuitResults.ShowCircuitPoints(championship.playerName[championship.playerIndices[0]], championship.playerName[championship.playerIndices[1]], championship.playerName[championship.playerIndices[2]], championship.playerName[championship.playerIndices[3]],
										                               championship.pointsPerPosition[championship.playerIndices[1]],championship.pointsPerPosition[championship.playerIndices[2]],championship.pointsPerPosition[championship.playerIndices[3]],
										                               championship.pointsPerPosition[championship.playerIndices[0]]);
										championship.InsertNewScores(1, 2, 3, 0);
										break;
								case 2:
										circuitResults.ShowCircuitPoints(championship.playerName[championship.playerIndices[0]], championship.playerName[championship.playerIndices[1]], championship.playerName[championship.playerIndices[2]], championship.playerName[championship.playerIndices[3]],
										                              championship.pointsPerPosition[championship.playerIndices[0]],championship.pointsPerPosition[championship.playerIndices[2]],championship.pointsPerPosition[championship.playerIndices[3]],
										                               championship.pointsPerPosition[championship.playerIndices[1]]);
										championship.InsertNewScores(0, 2, 3, 1);
										break;
								case 3:
										circuitResults.ShowCircuitPoints(championship.playerName[championship.playerIndices[0]], championship.playerName[championship.playerIndices[1]], championship.playerName[championship.playerIndices[2]], championship.playerName[championship.playerIndices[3]],
										                               championship.pointsPerPosition[championship.playerIndices[0]],championship.pointsPerPosition[championship.playerIndices[1]],championship.pointsPerPosition[championship.playerIndices[3]],
										                              championship.pointsPerPosition[championship.playerIndices[2]]);
										championship.InsertNewScores(0, 1, 3, 2);
										break;
								case 4	:
										circuitResults.ShowCircuitPoints(championship.playerName[championship.playerIndices[0]], championship.playerName[championship.playerIndices[1]], championship.playerName[championship.playerIndices[2]], championship.playerName[championship.playerIndices[3]],
										                               championship.pointsPerPosition[championship.playerIndices[0]],championship.pointsPerPosition[championship.playerIndices[1]],championship.pointsPerPosition[championship.playerIndices[2]],
										                               championship.pointsPerPosition[championship.playerIndices[3]]);
										championship.InsertNewScores(0, 1, 2, 3);
										break;
								}
								circuitResultsTr.gameObject.SetActive(true);
								GameOver();
						}
						break;
				}
		}

		override protected void AddComponentToCar(GameObject newCar){
				newCar.AddComponent<PlayerCarAutowin>();
				newCar.GetComponent<PlayerCarAutowin>().gameAutowin = this;
		}

		/// <summary>
		/// Does not call the base version, so speed, spawn ranges and lives keep their Inspector
		/// values, and the car is never replaced. Enemies take sprites in order, skipping the
		/// player's: with car1SpriteId 1, three enemies get sprites 0, 2 and 3; with 0 they get 1,
		/// 2 and 3.
		/// </summary>
		override protected void LoadParametersFromMenu(){
				road.SetRoadType (parameters.carriles, parameters.roadSpriteId);
				car.SetSprite(parameters.actualCarSprites[parameters.car1SpriteId]);
				int i=0;
				if (parameters.car1SpriteId==0){
						i++;
				}
				foreach (EnemyController enemy in enemies){
						enemy.GetComponent<SpriteRenderer>().sprite = parameters.actualCarSprites[i];
						i++;
						if (parameters.car1SpriteId==i)
								i++;
				}
		}

		/// <summary>
		/// Uses carAutowin, which Start sets from the car present at that time.
		/// </summary>
		public override void SetCar(){
				base.SetCar();
				carAutowin.SetAnimator(autowinCarAnimator);
		}

		override public void CountDown1(){
				road.SetStartingLine();
		}
		
		override public void CountDownGo(){
				startLineCrossed = true;
		}

		override public void CountDownFinished(){
				base.CountDownFinished();
				for (int i=0; i<enemies.Length; i++){
						// enemiesSpawnDistance holds one row per circuit; with 3 enemies, circuit
						// 2 reads entries 6 to 8.
						enemies[i].RaceStart(enemiesSpawnDistance[i + enemies.Length*championship.actualCircuit], true);
				}
		}

		public void ButtonResultsCircuitContinuar(){
				if (resultsFase == 0){
						circuitResults.ShowStandings(championship.playerName[championship.playerIndices[0]], championship.playerName[championship.playerIndices[1]], championship.playerName[championship.playerIndices[2]], championship.playerName[championship.playerIndices[3]],
						                               championship.playerUpDown [championship.playerIndices [0]], championship.playerUpDown [championship.playerIndices [1]], championship.playerUpDown [championship.playerIndices [2]], championship.playerUpDown [championship.playerIndices [3]],
						                               championship.playerScore [championship.playerIndices [0]], championship.playerScore [championship.playerIndices [1]], championship.playerScore [championship.playerIndices [2]], championship.playerScore [championship.playerIndices [3]]);
						resultsFase++;
				}
				else if (championship.actualCircuit<2){
						championship.actualCircuit++;
						Application.LoadLevel("Scene04");
				}
				else {
						android.sceneType = AndroidController.SceneType.SCORES;
						resultsMenu.SetParametersChampionship(PlayerPosition(), road.roadId);
						resultsTr.gameObject.SetActive(true);
						circuitResultsTr.gameObject.SetActive(false);
				}
		}

		/// <summary>
		/// Returns the index in playerIndices that holds the value 3, or its length if no entry
		/// holds 3; for {2,0,3,1} it returns 2.
		/// </summary>
		private int PlayerPosition(){
				int pos = 0;
				bool found = false;
				while (!found && pos < championship.playerIndices.Length){
						if (championship.playerIndices[pos]==3){
								found = true;
						} else {
								pos++;
						}
				}
				return pos;
		}

		public void ButtonResultsCircuitSalir(){
				circuitResults.ShowOutConfirmation();
		}

		public void ButtonConfirmationYes(){
				GameObject.Find("Music").GetComponent<MusicController>().ChangeToMenu();
				Application.LoadLevel("MainMenu");
		}

		override public void ButtonPlayAgain(){
				Application.LoadLevel ("Scene04");
		}

		/// <summary>
		/// Replaces the base panel with the circuit results and routes Android input to them.
		/// </summary>
		override protected void GameOver(){
				android.sceneType = AndroidController.SceneType.CIRCUIT_RESULTS;
				circuitResultsTr.gameObject.SetActive(true);
				state = GameState.GAME_OVER;
		}

		/// <summary>
		/// The finish line appears 3, 5 or 7 seconds later depending on the circuit; any other
		/// circuit value sets no finish line. The enemies are told to lose at once.
		/// </summary>
		public void Win(){
				switch (championship.actualCircuit){
				case 0:
						Invoke("SetFinishLine", 3);
						break;
				case 1:
						Invoke("SetFinishLine", 5);
						break;
				case 2:
						Invoke("SetFinishLine", 7);
						break;
				}
				for (int i=0; i<enemies.Length; i++){
						enemies[i].Loose();
				}
				state = GameState.WINNING;
		}

		private void SetFinishLine(){
				road.SetFinishLine();
				finishLineShowed = true;
		}
}
