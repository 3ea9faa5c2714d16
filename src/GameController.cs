/*
 * Runs one road-racing scene, covering setup, spawning, scrolling and the end of a game. Awake
 * looks up any scene references not set in the Inspector, then Start caches the car's start
 * height, applies the optional "Parameters" object and draws the first spawn delays. Obstacles and
 * stars go into two lists; each frame that the Update methods run, they slide down at
 * road.scrollVelocity and are destroyed once they pass the bottom of the view.
 * lastObstacleSpawnTime counts down in Update and holds star spawns back just after an obstacle
 * spawn. Subclasses change the mode through the virtual hooks: countdown callbacks,
 * AddComponentToCar, GameOver and the button handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
		public enum GameMode{
				SURVIVAL,
				CHAMPIONSHIP,
				VERSUS
		}
		public float time;
		public float minObstacleSpawnTime;
		public float maxObstacleSpawnTime = 5.0f;
		protected float nextObstacleSpawnTime;
		protected float nextObstacleSpawnTimeAux;
		/// <summary>
		/// Compared with Random.value using &lt;=, so 0.1 makes about one spawn in ten a double,
		/// and only on roads with more than two rails.
		/// </summary>
		public float posibilityOfDoubleObstacle = 0.1f;
		public GameObject[] obstaclesPrefabs;
		protected List<GameObject> obstacles = new List<GameObject> ();
		public float minStarSpawnTime = 5.0f;
		public float maxStarSpawnTime = 15.0f;
		protected float nextStarSpawnTime;
		/// <summary>
		/// Starts out equal to nextStarSpawnTime; when SpawnStar defers a star it sets only this
		/// copy to 0.2 and leaves the drawn delay as it was.
		/// </summary>
		protected float nextStarSpawnTimeAux;
		public GameObject starPrefab;
		protected List<GameObject> stars = new List<GameObject> ();
		/// <summary>
		/// Set in Start to the camera's orthographic size plus 3, so objects appear above the view;
		/// its negative is the removal line. For example, size 5 spawns at y 8 and removes at y -8.
		/// </summary>
		protected float obstaclesSpawnPointY;
		public AndroidController android;
		public RoadController road;
		public PlayerCar car;
		public Transform directionArrow;
		/// <summary>
		/// Captured in Start after LoadParametersFromMenu may overwrite carlifes, so ResetGame
		/// restores the lives chosen in the menu.
		/// </summary>
		protected int carlifesMax;
		protected int carlifes = 3;
		protected float carInitialPositionY;
		protected enum GameState{
				ON_COUNT_DOWN,
				NORMAL,
				DYING,
				RESTARTING,
				GAME_OVER,
				WINNING
		};
		protected GameState state;
		/// <summary>
		/// SpawnObstacle sets lastObstacleSpawnTime to this value; Update counts it down, and
		/// SpawnStar only spawns a star once it is at or below zero, so a star comes at least 1.5 s
		/// after an obstacle.
		/// </summary>
		float obstacleVsStarThreshold = 1.5f;
		float lastObstacleSpawnTime;
		public GameMode gameMode;
		public Animator canvasAnimator;
		public GameObject ui;
		public UIController ingameHud;
		public Parameters parameters;
		public RectTransform resultsTr;
		public ResultsMenu resultsMenu;
		// Use this for initialization
		virtual public void Awake () {
				if (!android)
						android = GameObject.Find("AndroidPlug").GetComponent<AndroidController>();
				if (!road)
						road = GameObject.Find ("Road Manager").GetComponent<RoadController> ();
				if (!car) 
						car = GameObject.Find ("PlayerCar").GetComponent<PlayerCar> ();
				if (!canvasAnimator) {
						Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
						canvasAnimator = canvas.GetComponent<Animator>();
						if (!ui){
								Transform uiTr = canvas.transform.FindChild("UI");
								if (uiTr)
										ui = uiTr.gameObject;
						}
						if (!ingameHud){
								ingameHud = ui.GetComponent<UIController>();
						}
				}
				if (!resultsTr) {
						resultsTr = GameObject.Find("Results").GetComponent<RectTransform>();
				}
				if (!resultsMenu) {
						resultsMenu = resultsTr.GetComponent<ResultsMenu>();
				}
		}


		// Use this for initialization
		virtual public void Start () {
				carInitialPositionY = car.transform.position.y;
				GameObject parametersGo = GameObject.Find("Parameters");
				if (parametersGo){
						parameters = parametersGo.GetComponent<Parameters>();
						LoadParametersFromMenu();
				}
				nextObstacleSpawnTime = Random.Range (minObstacleSpawnTime, maxObstacleSpawnTime);
				nextObstacleSpawnTimeAux = nextObstacleSpawnTime;
				nextStarSpawnTime = Random.Range (minStarSpawnTime, maxStarSpawnTime);
				nextStarSpawnTimeAux = nextStarSpawnTime;
				obstaclesSpawnPointY = Camera.main.orthographicSize + 3;
				resultsTr.gameObject.SetActive(false);
				carlifesMax = carlifes;
				if (!directionArrow){
						GameObject go = GameObject.Find("DirectionArrow");
						if (go)
								directionArrow = go.transform;
				}
				car.SetDirectionArrow(directionArrow);
				// With fewer than three rails the direction arrow is hidden.
				if (road.railsX.Length<3)
						directionArrow.gameObject.SetActive(false);
		}
	
		// Update is called once per frame
		virtual public void Update () {
				if (Input.GetKeyDown(KeyCode.Escape)){
						GameObject.Find("Music").GetComponent<MusicController>().ChangeToMenu();
						Application.LoadLevel("MainMenu");
				}
				// Counts down from obstacleVsStarThreshold; SpawnStar only spawns once this
				// reaches zero or below.
				lastObstacleSpawnTime -= Time.deltaTime;
		}

		/// <summary>
		/// Each setting is read from a parameters array at its chosen index. A personalized car
		/// only gets a new sprite and a hidden trail. Otherwise a prefab instance replaces the car:
		/// its PlayerCar is destroyed, the subclass hook adds its own component, and the old car is
		/// destroyed at once so that SetCar, invoked 0.5 s later, finds only the new "PlayerCar" by
		/// name.
		/// </summary>
		virtual protected void LoadParametersFromMenu(){
				road.scrollVelocity = parameters.velocidades [parameters.velocidadInd];
				minObstacleSpawnTime = parameters.obstaculosMin [parameters.obstaculosInd];
				maxObstacleSpawnTime = parameters.obstaculosMax [parameters.obstaculosInd];
				minStarSpawnTime = parameters.monedasMin [parameters.monedasInd];
				maxStarSpawnTime = parameters.monedasMax [parameters.monedasInd];
				road.SetRoadType (parameters.carriles, parameters.roadSpriteId);
				carlifes = parameters.vidas [parameters.vidasInd];
				if (parameters.carSpritePersonalized [parameters.car1SpriteId]) {
						car.SetSprite(parameters.actualCarSprites[parameters.car1SpriteId]);
						car.HideTrail();
				} else {
						GameObject oldCar = car.gameObject;
						GameObject newCar = Instantiate (parameters.originalCars[parameters.car1SpriteId], oldCar.transform.position, new Quaternion()) as GameObject;
						newCar.name = "PlayerCar";
						Destroy (newCar.GetComponent<PlayerCar>());
						AddComponentToCar(newCar);
						if (road.railsX.Length==2){
								newCar.transform.position = new Vector3(road.railsX[1], newCar.transform.position.y, newCar.transform.position.z );
								newCar.GetComponent<PlayerCar>().rail = newCar.GetComponent<PlayerCar>().initialRail = 1;
						}
						DestroyImmediate (oldCar);
						Invoke ("SetCar", 0.5f);
				}
				// Sprites are grouped per road type in blocks as long as obstaclesPrefabs; with 3
				// prefabs and roadSpriteId 2, the prefabs get sprites 6, 7 and 8.
				for (int i=0; i<obstaclesPrefabs.Length; i++){
						obstaclesPrefabs [i].GetComponent<SpriteRenderer> ().sprite = parameters.actualObstacleSprites [i + obstaclesPrefabs.Length * parameters.roadSpriteId];
				}
		}

		/// <summary>
		/// Wires the replacement car to the Android plug, road and this controller and centres it
		/// on rail Length/2: 3 rails give rail 1, 4 rails give rail 2.
		/// </summary>
		public virtual void SetCar(){
				car = GameObject.Find ("PlayerCar").GetComponent<PlayerCar> ();
				android.car1 = car;
				car.road = road;
				car.gameController = this;
				car.latDispVel = 5.0f;
				car.initialRail = car.rail = road.railsX.Length / 2;
				car.SetDirectionArrow (directionArrow);
		}

		virtual protected void AddComponentToCar (GameObject newCar) { }

		/// <summary>
		/// A double spawn always uses two different rails. With 4 rails, random1 0 draws random2
		/// from 1..3, random1 3 draws from 0..2, and a middle rail picks a side at random; the int
		/// Random.Range excludes its upper bound. Every spawn then draws a new delay and restarts
		/// the star-blocking countdown.
		/// </summary>
		virtual protected void SpawnObstacle(){
				if (road.railsX.Length>2 && Random.value<=posibilityOfDoubleObstacle){ //se asegura de que no salga mas de 1 si los carriles son 2
						int random1 = Random.Range(0, road.railsX.Length);
						int random2 = 0;
						if (random1==0){
								random2 = Random.Range(1, road.railsX.Length);
						} else if (random1==road.railsX.Length-1){
								random2 = Random.Range(0, road.railsX.Length-1);
						} else if (Random.value<0.5f){
								random2 = Random.Range(0, random1);
						} else {
								random2 = Random.Range(random1+1, road.railsX.Length);
						}
						GameObject go1 = Instantiate (obstaclesPrefabs [Random.Range (0, obstaclesPrefabs.Length)], new Vector3 (road.railsX [random1], obstaclesSpawnPointY, 0), new Quaternion ()) as GameObject;
						GameObject go2 = Instantiate (obstaclesPrefabs [Random.Range (0, obstaclesPrefabs.Length)], new Vector3 (road.railsX [random2], obstaclesSpawnPointY, 0), new Quaternion ()) as GameObject;
						obstacles.Add (go1);
						obstacles.Add (go2);
				} else {
						GameObject go1 = Instantiate (obstaclesPrefabs [Random.Range (0, obstaclesPrefabs.Length)], new Vector3 (road.railsX [Random.Range(0, road.railsX.Length)], obstaclesSpawnPointY, 0), new Quaternion ()) as GameObject;
						obstacles.Add (go1);
				}
				nextObstacleSpawnTime = Random.Range (minObstacleSpawnTime, maxObstacleSpawnTime);
				nextObstacleSpawnTimeAux = nextObstacleSpawnTime;
				lastObstacleSpawnTime = obstacleVsStarThreshold;
		}

		protected void UpdateObstacles(){
				for (int i=0; i<obstacles.Count; i++){
						GameObject go = obstacles[i];
						go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y - road.scrollVelocity*Time.deltaTime, go.transform.position.z);
						// Anything at or below the negative spawn height has left the view and is
						// removed from the list and destroyed.
						if (go.transform.position.y<=-obstaclesSpawnPointY){
								// The index steps back so the next element is still moved this frame.
								obstacles.RemoveAt(i--);
								Destroy(go);
						}
				}
		}

		/// <summary>
		/// If an obstacle spawned less than obstacleVsStarThreshold seconds ago, the star is
		/// retried after 0.2 s instead of using a new random delay.
		/// </summary>
		virtual protected void SpawnStar(){
				//Evito dos spawns casi simultáneos de estrella y osbstáculo
				if (lastObstacleSpawnTime<=0){
						GameObject go = Instantiate (starPrefab, new Vector3 (road.railsX [Random.Range(0, road.railsX.Length)], obstaclesSpawnPointY, 0), new Quaternion ()) as GameObject;
						stars.Add (go);
						nextStarSpawnTime = Random.Range (minStarSpawnTime, maxStarSpawnTime);
						nextStarSpawnTimeAux = nextStarSpawnTime;	
				} else {
						nextStarSpawnTimeAux = 0.2f;
				}
		}

		protected void UpdateStars(){
				for (int i=0; i<stars.Count; i++){
						GameObject go = stars[i];
						go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y - road.scrollVelocity*Time.deltaTime, go.transform.position.z);
						if (go.transform.position.y<=-obstaclesSpawnPointY){
								stars.RemoveAt(i--);
								Destroy(go);
						}
				}
		}

		/// <summary>
		/// Takes the star out of the list before destroying it, so UpdateStars never moves a
		/// destroyed object.
		/// </summary>
		public void DestroyStar(GameObject star){
				stars.Remove (star);
				Destroy (star);
		}

		public virtual void CountDown1(){ }
		public virtual void CountDownGo(){ }
		/// <summary>
		/// Ends the countdown: hides its UI, switches to NORMAL and hands control to the car.
		/// </summary>
		public virtual void CountDownFinished(){
				ui.transform.FindChild ("CountDown").gameObject.SetActive (false);
				state = GameState.NORMAL;
				car.SetControlable ();
		}

		/// <summary>
		/// Returns to the countdown state, clears the road and restores the lives and car to their
		/// starting values.
		/// </summary>
		virtual protected void ResetGame(){
				state = GameState.ON_COUNT_DOWN;
				ui.transform.FindChild ("GameOver").gameObject.SetActive (false);
				ui.transform.FindChild ("CountDown").gameObject.SetActive (true);
				canvasAnimator.SetTrigger("Ready");
				RemoveObstaclesAndStars();
				road.ResetScrollVelocity();
				carlifes = carlifesMax;
				car.ResetCar();
				car.SetInmortal(false);
		}

		protected void RemoveObstaclesAndStars(){
				for (int i=0; i<obstacles.Count; i++){
						Destroy(obstacles[i]);
				}
				// The lists are cleared only after every entry is destroyed, so no object is left
				// in the scene without a reference.
				obstacles.Clear();
				for (int i=0; i<stars.Count; i++){
						Destroy(stars[i]);
				}
				stars.Clear();
		}

		/// <summary>
		/// Shows the results panel and switches the Android plug to score handling.
		/// </summary>
		virtual protected void GameOver(){
				resultsTr.gameObject.SetActive(true);
				state = GameState.GAME_OVER;
				android.sceneType = AndroidController.SceneType.SCORES;
		}

		virtual public void ButtonPlayAgain(){
				Application.LoadLevel ("Scene02");
		}

		public void ButtonSalir(){
				GameObject.Find("Music").GetComponent<MusicController>().ChangeToMenu();
				Application.LoadLevel("MainMenu");
		}
		public virtual void BigButton1Preshed(){

		}
		public virtual void BigButton1Click(){
				
		}
		public virtual void BigButton1Longclick(){
				
		}

		public virtual void BigButton2Preshed(){

		}
}
