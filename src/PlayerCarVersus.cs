/*
 * Drives one of two cars that share a four-rail road in versus mode. player1 decides which button
 * the car answers, which pair of rails it toggles between, which sprite choice it checks and which
 * player number it reports. Update does not call the base update: it steps the post-crash blink
 * and drift itself, then lerps the car sideways toward nextPosition and returns to Idle on
 * arrival. Crashes report the player number to GameControllerVersus and start the blink and drift;
 * stars are destroyed and credited to this player.
 */
using UnityEngine;

public class PlayerCarVersus : PlayerCar
{
    /// <summary>
    /// True for the car on rails 0 and 1 driven by button 1; false for the car on rails 2 and 3
    /// driven by button 2.
    /// </summary>
    public bool player1;
    public GameControllerVersus gameVersus;
    public float inmortalTime = 3.0f;
    private float inmortalTimeAux;
    private bool fading_out = true;
    private float fading_vel;

    public override void Awake()
    {
        base.Awake();
        // GetComponent returns null when the controller object has no GameControllerVersus, unlike
        // the casts the other car modes use.
        gameVersus = gameController.GetComponent<GameControllerVersus>();
    }

    public override void Start()
    {
        base.Start();

        inmortalTimeAux = inmortalTime;
        // Per-frame Lerp factor; with the 3 s default it is about 0.167.
        fading_vel = 0.5f / inmortalTime;

        // Each car checks the personalised flag for its own sprite id.
        if (player1)
        {
            if (gameController.parameters.carSpritePersonalized[gameController.parameters.car1SpriteId])
            {
                HideTrail();
            }
        }
        else
        {
            if (gameController.parameters.carSpritePersonalized[gameController.parameters.car2SpriteId])
            {
                HideTrail();
            }
        }

    }

    public override void Update()
    {

        if (inmortal)
        {
            inmortalTimeAux -= Time.deltaTime;

            if (inmortalTimeAux <= 0.0f)
            {
                // When the countdown ends, the sprite is forced opaque and the timer is refilled
                // for the next crash.
                spriteChildrenRenderer.color = Color.white;
                fading_out = true;
                inmortalTimeAux = inmortalTime;
                inmortal = false;
            }
            else
            {
                if (fading_out)
                {
                    spriteChildrenRenderer.color = Color.Lerp(spriteChildrenRenderer.color, new Color(1.0f, 1.0f, 1.0f, 0.2f), fading_vel);

                    if (Mathf.Abs(spriteChildrenRenderer.color.a - 0.2f) <= 0.05f)
                    {
                        spriteChildrenRenderer.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
                        fading_out = false;
                    }
                }
                else
                {
                    spriteChildrenRenderer.color = Color.Lerp(spriteChildrenRenderer.color, Color.white, fading_vel);

                    if (Mathf.Abs(spriteChildrenRenderer.color.a - 1.0f) <= 0.05f)
                    {
                        spriteChildrenRenderer.color = Color.white;
                        fading_out = true;

                    }
                }

            }


        }

        //DRIFTING
        if (drifting)
        {
            // Lerps the roll 6% of the way to 360 degrees each frame; from 0 it comes within 4
            // degrees after about 73 frames, then the local roll is zeroed and control is
            // restored.
            spriteChildren.localEulerAngles = Vector3.Lerp(spriteChildren.localEulerAngles, new Vector3(0.0f, 0.0f, 360.0f), 0.06f);
            if (Mathf.Abs(spriteChildren.localEulerAngles.z - 360.0f) <= 4.0f)
            {
                spriteChildren.localEulerAngles = Vector3.zero;
                drifting = false;
                SetControlable();
            }
        }

        switch (state)
        {
            case State.Idle:
                break;
            case State.TurningLeft:
                // Closes a latDispVel * Time.deltaTime share of the remaining gap each frame, for
                // example 0.2 of it if latDispVel were 10 at 50 fps, and snaps once the car is
                // within 0.01 on x.
                transform.position = Vector3.Lerp(transform.position, nextPosition, latDispVel * Time.deltaTime);
                if (Mathf.Abs(transform.position.x - nextPosition.x) <= 0.01f)
                {
                    transform.position = nextPosition;
                    state = State.Idle;
                    // The idle trigger fires only when the move completes.
                    animator.SetTrigger("SetIdle");
                }
                break;
            case State.TurningRight:
                transform.position = Vector3.Lerp(transform.position, nextPosition, latDispVel * Time.deltaTime);
                if (Mathf.Abs(transform.position.x - nextPosition.x) <= 0.01f)
                {
                    transform.position = nextPosition;
                    state = State.Idle;
                    animator.SetTrigger("SetIdle");
                }
                break;
        }
    }

    protected override void CollisionWithObstacle()
    {
        // Tells the controller which player crashed: 1 for player1, 2 otherwise. Control is not
        // revoked here, but the end of the drift still calls SetControlable().
        if (player1)
            gameVersus.PlayerCarExplode(1);
        else
            gameVersus.PlayerCarExplode(2);

        drifting = true;
        inmortal = true;
    }

    protected override void CollisionWithStar(StarController star)
    {
        gameController.DestroyStar(star.gameObject);
        // The star goes to DestroyStar first, and then this player's coin is reported.
        gameVersus.PlayerGetCoin(player1);
    }

    public override void BigButton1Preshed()
    {
        // Player 1 toggles only between rails 0 and 1; any rail other than 0 is treated as rail 1
        // and leads back to rail 0.
        if (player1 && controlable)
        {
            if (rail == 0)
            {
                animator.SetTrigger("TurnRight");
                state = State.TurningRight;
                nextPosition = new Vector3(road.railsX[1], transform.position.y, transform.position.z);
                rail++;
                movingLeft = false;
            }
            else
            {


                animator.SetTrigger("TurnLeft");
                state = State.TurningLeft;
                nextPosition = new Vector3(road.railsX[0], transform.position.y, transform.position.z);
                rail--;
                movingLeft = true;
            }
        }
    }

    public override void BigButton2Preshed()
    {
        if (!player1 && controlable)
        {
            // Player 2 toggles between rails 2 and 3; any rail other than 2 leads to rail 2, so
            // rail stays in step only if the car starts on rail 2 or 3.
            if (rail == 2)
            {
                animator.SetTrigger("TurnRight");
                state = State.TurningRight;
                nextPosition = new Vector3(road.railsX[3], transform.position.y, transform.position.z);
                rail++;
                movingLeft = false;
            }
            else
            {
                animator.SetTrigger("TurnLeft");
                state = State.TurningLeft;
                nextPosition = new Vector3(road.railsX[2], transform.position.y, transform.position.z);
                rail--;
                movingLeft = true;
            }

        }
    }



}
