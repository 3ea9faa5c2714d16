/*
 * Moves an enemy car vertically against the scrolling road: each frame its y drops by
 * road.scrollVelocity minus its own speed, times the frame time. RaceStart places it and selects
 * NORMAL or STAY, and Loose gives it a negative speed so it falls back faster.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public RoadController road;
    private int rail;

    public enum EnemyState : int { STARTING, NORMAL, STAY };
    public EnemyState currentState;

    public float velocity = 10.0f;

    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
        switch(currentState)
        {
            // STARTING uses a fixed speed of 40: with scrollVelocity 50 the car sinks 10 units per
            // second.
            case EnemyController.EnemyState.STARTING:
                transform.position = new Vector3(
                    transform.position.x,
                    transform.position.y - (road.scrollVelocity - 40)*Time.deltaTime,
                    transform.position.z
                );
                break;
            case EnemyController.EnemyState.NORMAL:
                transform.position = new Vector3(
                    transform.position.x,
                    transform.position.y - (road.scrollVelocity - velocity) * Time.deltaTime,
                    transform.position.z
                );
                break;
            // STAY keeps the car where RaceStart put it.
            case EnemyController.EnemyState.STAY:
                break;
        }
	}

    public void RaceStart(float startingPosition, bool stay = false)
    {
        transform.position = new Vector3(
            transform.position.x,
            startingPosition,
            transform.position.z
        );

        // Any stay value moves the car out of STARTING.
        if (stay)
        {
            currentState = EnemyController.EnemyState.STAY;
        }
        else
        {
            currentState = EnemyController.EnemyState.NORMAL;
        }
    }

    public void Loose()
    {
        // At -5 the car sinks at scrollVelocity + 5 per second, falling behind the player.
        velocity = -5.0f;
        currentState = EnemyController.EnemyState.NORMAL;
    }
}
