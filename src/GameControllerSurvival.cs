/*
 * Runs an endless survival race: obstacles and collectible stars keep spawning until every life is
 * lost. A crash costs a heart and sets DYING, where the road slows to a halt. The car then either
 * respawns through RESTARTING or, with no lives left, ends the game. GameOver stores a best time
 * in PlayerPrefs, scores time × coins collected, and sends an analytics event.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using System.Collections.Generic;

public class GameControllerSurvival : GameController {

	public int coinsCollected;

	private UIControllerSurvival survivalHud;
	private PlayerCarSurvival carSurvival;

	public override void Awake () {
		base.Awake ();

		survivalHud = (UIControllerSurvival)ingameHud;

	}

	public override void Start () {
		base.Start ();

		gameMode = GameMode.SURVIVAL;

		// Overwritten below in both branches: two rails put the player on rail 1, otherwise the
		// middle rail.
		car.initialRail = road.railsX.Length / 2;

		survivalHud.SetHearts (carlifes);

		carSurvival = (PlayerCarSurvival)car;

		if (road.railsX.Length == 2)
		{
			if (car) {
				car.transform.position = new Vector3 (road.railsX[1], car.transform.position.y, car.transform.position.z);
				car.rail = car.initialRail = 1;
			}
		} else
	
			car.rail = car.initialRail = road.railsX.Length / 2;
	}

	public override void Update() {
		base.Update();

		switch (state) {
			
		case GameState.ON_COUNT_DOWN:
			break;
			
		case GameState.NORMAL:
			
			time += Time.deltaTime;
			
			//STONES
			nextObstacleSpawnTimeAux -= Time.deltaTime;
			if(nextObstacleSpawnTimeAux <= 0)
				SpawnObstacle();
			UpdateObstacles();

			//STARS
			nextStarSpawnTimeAux -= Time.deltaTime;
			if(nextStarSpawnTimeAux <= 0)
				SpawnStar();
			UpdateStars();

			
			break;
			
		case GameState.DYING:
		
			// Speed drops 0.1 per frame; once stopped, the car either ends the game or is moved to
			// modulePositionDestroy with the road cleared for the respawn.
			if(road.scrollVelocity <= 0.1f) { //In the moment when the scrollVelocity is going down
				road.scrollVelocity = 0f;
				
				if(carlifes == 0) { //GAME OVER
					GameOver();
				} else { //Restarting
					car.transform.position = new Vector3(car.transform.position.x, road.modulePositionDestroy, 0f);
					car.ResetCar();
					RemoveObstaclesAndStars();
					
					state = GameState.RESTARTING;
				}
			} else {
				road.scrollVelocity -= 0.1f;
				
				UpdateObstacles();
				UpdateStars();
			}
			break;
			
		case GameState.RESTARTING:
			// The lerp step grows as the start speed falls, e.g. 0.04 + 0.3 / 10 = 0.07, so slower
			// roads bring the car back sooner. At the end it snaps exactly to the start height.
			car.transform.position = Vector3.Lerp(car.transform.position, 
			                              new Vector3(car.transform.position.x, carInitialPositionY, car.transform.position.z), 0.04f + 0.3f / road.startScrollVelocity);
			road.scrollVelocity += 0.1f;

			if(road.scrollVelocity >= road.startScrollVelocity) {
				road.ResetScrollVelocity();
				car.SetControlable();
				car.SetInmortal(false);
				car.transform.position = new Vector3(car.transform.position.x, carInitialPositionY, car.transform.position.z);
				
				state = GameState.NORMAL;
			}
			break;
			
		case GameState.GAME_OVER:
			
			if(Input.anyKeyDown) {
			}
			break;
		}
	}

	protected override void AddComponentToCar (GameObject newCar) {
		newCar.AddComponent<PlayerCarSurvival> ();
		newCar.GetComponent<PlayerCarSurvival> ().gameSurvival = this;
	}
	
	/// <summary>
	/// Each crash costs one life; the heart HUD is updated only while the count is still zero or
	/// more.
	/// </summary>
	public void PlayerCarExplode(int carId = 1) {
		carlifes--;
		if(carlifes >= 0) {
			survivalHud.HeartLosed(carlifes);
		}
		state = GameState.DYING;
		car.SetControlable(false);
	}

	protected override void ResetGame () {
		base.ResetGame ();

		survivalHud.ResetHearts ();
	}
	
	protected override void GameOver () {
		// The best time is kept in whole seconds. The new-record banner appears only when an
		// existing record is beaten; the first game just stores its time.
		if(PlayerPrefs.HasKey("ScoreSurvival")) {
			if(PlayerPrefs.GetInt("ScoreSurvival") < (int)time) {
				PlayerPrefs.SetInt("ScoreSurvival", (int)time);
				resultsMenu.ShowNewRecord();
			} else {
				resultsMenu.HideNewRecord();
			}
		} else {
			PlayerPrefs.SetInt("ScoreSurvival", (int)time);
		}
		
		// For example 45 s with 3 coins scores 135; any run with no coins scores 0.
		int totalpoints = (int)time * coinsCollected;
		resultsMenu.SetParameters(totalpoints, coinsCollected, (int)time);
		
		base.GameOver ();
		
		//ANALYTICS SURVIVAL
		string key = "Survival";
		Dictionary<string,object> parameters = new Dictionary<string,object>();
		//Dispositivo
		parameters.Add("Dispositivo", this.parameters.deviceId);
		//Dificultad: carriles, velocidad, obstáculos, vidas, monedas
		parameters.Add("Dif_Carriles", this.parameters.carriles);
		parameters.Add("Dif_Velocidad", this.parameters.velocidadInd);
		parameters.Add("Dif_Obstáculos", this.parameters.obstaculosInd);
		parameters.Add("Dif_Vidas", this.parameters.vidasInd);
		parameters.Add("Dif_Monedas", this.parameters.monedasInd);
		//Resultados: tiempo partida, monedas recogidas
		parameters.Add("Tiempo de partida", time);
		parameters.Add("Monedas recogidas", coinsCollected);
		UnityAnalytics.CustomEvent(key, parameters);
	}

	public override void ButtonPlayAgain () {
		Application.LoadLevel("Scene02");
	}

	public override void BigButton2Preshed () {
		carSurvival.twoButtonsControl = true;
		directionArrow.gameObject.SetActive (false);
	}
}
