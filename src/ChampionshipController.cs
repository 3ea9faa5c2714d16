/*
 * Keeps championship data alive across scene loads. For each of three cups it groups per-circuit
 * lengths, enemy speeds and spawn distances into jagged arrays indexed by cup. It also holds a
 * four-player standings table: InsertNewScores adds the points for each finishing position,
 * re-sorts playerIndices by descending score and marks in playerUpDown who moved.
 */
using UnityEngine;

public class ChampionshipController : MonoBehaviour {

    public int circuitsPerCup = 3;
    public int[] pointsPerPosition;
    public string[] playerName;
    public int[] playerScore;
    public int[] playerIndices;
    public int[] playerUpDown;
    public int actualCircuit;

    public int[]    cup0CircuitsLength;
    public int[]    cup1CircuitsLenght;
    public int[]    cup2CircuitsLenght;

    public float[]  cup0EnemiesSpeeds;
    public float[]  cup1EnemiesSpeeds;
    public float[]  cup2EnemiesSpeeds;

    public float[]  cup0EnemiesSpawnDistances;
    public float[]  cup1EnemiesSpawnDistances;
    public float[]  cup2EnemiesSpawnDistances;

    public int[][] circuitsLenght;
    public float[][] enemiesSpeeds;
    public float[][] enemiesSpawnDist;

    public float[]  cup0obstaclesSpawnTimeMultiplier;
    public float[]  cup1obstaclesSpawnTimeMultiplier;
    public float[]  cup2obstaclesSpawnTimeMultiplier;

    public float[]  iaMultiplier;

    void Awake()
    {
        // Without this the object, and the accumulated scores, would be destroyed on the next
        // scene load.
        DontDestroyOnLoad(this);
        // The rows allocated in this loop are replaced right away by the inspector arrays, so each
        // row is the same array as its cupN field and takes that array's length.
        circuitsLenght = new int[3][];
        for(int i = 0; i < circuitsLenght.Length; i++)
        {
            circuitsLenght[i] = new int[cup0CircuitsLength.Length];
        }
        circuitsLenght[0] = cup0CircuitsLength;
        circuitsLenght[1] = cup1CircuitsLenght;
        circuitsLenght[2] = cup2CircuitsLenght;

        enemiesSpeeds = new float[3][];
        for (int i = 0; i < enemiesSpeeds.Length; i++)
        {
            enemiesSpeeds[i] = new float[cup0EnemiesSpeeds.Length];
        }
        enemiesSpeeds[0] = cup0EnemiesSpeeds;
        enemiesSpeeds[1] = cup1EnemiesSpeeds;
        enemiesSpeeds[2] = cup2EnemiesSpeeds;

        enemiesSpawnDist = new float[3][];
        for (int i = 0; i < enemiesSpawnDist.Length; i++)
        {
            enemiesSpawnDist[i] = new float[cup0EnemiesSpawnDistances.Length];
        }
        enemiesSpawnDist[0] = cup0EnemiesSpawnDistances;
        enemiesSpawnDist[1] = cup1EnemiesSpawnDistances;
        enemiesSpawnDist[2] = cup2EnemiesSpawnDistances;
    }

    // Use this for initialization
    void Start ()
    {
        actualCircuit = 0;
        // A mark of 2 means unchanged; indices start in player order 0 to 3.
        playerUpDown = new int[4];
        for (int i = 0; i < playerUpDown.Length; i++)
        {
            playerUpDown[i] = 2;
        }

        playerIndices = new int[4];
        for (int i = 0; i < playerIndices.Length; i++)
        {
            playerIndices[i] = i;
        }
    }
	
	// Update is called once per frame
	void Update () {

	}

    /// <summary>
    /// Each argument is a finishing position used as an index into pointsPerPosition. For example,
    /// with points {10,6,3,1} and positions 0,2,1,3 the players gain 10, 3, 6 and 1.
    /// </summary>
    public void InsertNewScores(int scp1, int scp2, int scp3, int scp4)
    {
        playerScore[0] += pointsPerPosition[scp1];
        playerScore[1] += pointsPerPosition[scp2];
        playerScore[2] += pointsPerPosition[scp3];
        playerScore[3] += pointsPerPosition[scp4];

        for (int i = 0; i < playerUpDown.Length; i++)
        {
            playerUpDown[i] = 2;
        }

        // Adjacent-swap sort: after any swap, i is set to 0 and the loop's increment resumes at 1,
        // so scanning repeats until no pair is out of order, and ties keep their order. Example:
        // scores {10,3,6,1} with indices {0,1,2,3} swap at i=2 to {0,2,1,3}, and a rescan finds no
        // further swap.
        for (int i = 1; i < playerName.Length; i++)
        {
            if (playerScore[playerIndices[i-1]] < playerScore[playerIndices[i]])
            {
                int indexAux = playerIndices[i - 1];
                playerIndices[i-1] = playerIndices[i];
                playerIndices[i] = indexAux;
                // The player moved ahead gets 0 and the one pushed back 1; a later swap can
                // overwrite these marks.
                playerUpDown[playerIndices[i]] = 1;
                playerUpDown[playerIndices[i-1]] = 0;
                i = 0;
            }
        }
    }

    /// <summary>
    /// Has no body, so calling it changes nothing.
    /// </summary>
    public void UpdatePoints(int playerIndex)
    {

    }
}
