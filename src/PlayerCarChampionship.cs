/*
 * Drives the player car in championship races: it changes lanes with one or two buttons, blinks
 * and spins its sprite after a crash until control comes back, and only climbs upward once winning
 * is set. Awake binds the game controller as a GameControllerChampionship, and Start seeds the
 * invulnerability timer and the fade step. Update either runs the win climb or calls the base
 * update and then steps the blink and drift animations. The collision handlers start the blink and
 * drift by setting inmortal and drifting, and the end of the drift in Update restores control.
 */
using UnityEngine;

public class PlayerCarChampionship : PlayerCar
{
    public bool twoButtonsControl;//Controla si se usa un control con un botón o con dos botones, por defecto con uno
    public GameControllerChampionship gameChampionship;
    /// <summary>
    /// Seconds of invulnerable blinking after a crash; Start also derives the per-frame fade factor
    /// from it, so the 3 s default gives 0.5 / 3 ≈ 0.167.
    /// </summary>
    public float inmortalTime = 3.0f;
    /// <summary>
    /// Countdown for the current blink, refilled to inmortalTime when it runs out so the next crash
    /// starts from full length.
    /// </summary>
    private float inmortalTimeAux;
    /// <summary>
    /// True while the sprite fades toward alpha 0.2, false while it fades back to opaque.
    /// </summary>
    private bool fading_out = true;
    private float fading_vel;

    /// <summary>
    /// While set, Update skips all driving, blink and drift logic and only moves the car up at
    /// winningSpeed units per second.
    /// </summary>
    public bool winning;
    public float winningSpeed = 25.0f;

    public override void Awake()
    {
        base.Awake();
        // Direct cast, so an InvalidCastException is thrown unless the base gameController is a
        // GameControllerChampionship.
        gameChampionship = (GameControllerChampionship)gameController;
    }

    public override void Start()
    {
        base.Start();

        inmortalTimeAux = inmortalTime;
        // Fixed Lerp factor applied once per frame, not scaled by Time.deltaTime.
        fading_vel = 0.5f / inmortalTime;

        // Only player 1's sprite choice is checked: the personalised flag array is indexed by
        // car1SpriteId.
        if (gameController.parameters.carSpritePersonalized[gameController.parameters.car1SpriteId])
        {
            HideTrail();
        }
    }

    public override void Update()
    {
        if (winning)
        {
            // Example: at 50 fps, 25 * 0.02 lifts the car 0.5 units per frame.
            transform.position = new Vector3(transform.position.x, transform.position.y + winningSpeed * Time.deltaTime, transform.position.z);
        }
        else
        {
            base.Update();

            if (inmortal)
            {
                // The blink length is counted in real seconds, while the fades below advance per
                // frame.
                inmortalTimeAux -= Time.deltaTime;

                if (inmortalTimeAux <= 0.0f)
                {
                    spriteChildrenRenderer.color = Color.white;
                    fading_out = true;
                    inmortalTimeAux = inmortalTime;
                    inmortal = false;
                }
                else
                {
                    if (fading_out)
                    {
                        // Each frame closes about a sixth of the gap to alpha 0.2 with the default
                        // timing, so from opaque it takes about 16 frames to enter the 0.05 snap
                        // band.
                        spriteChildrenRenderer.color = Color.Lerp(spriteChildrenRenderer.color, new Color(1.0f, 1.0f, 1.0f, 0.2f),fading_vel);

                        if (Mathf.Abs(spriteChildrenRenderer.color.a - 0.2f) <= 0.05f)
                        {
                            spriteChildrenRenderer.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
                            fading_out = false;
                        }
                    }
                    else
                    {
                        spriteChildrenRenderer.color = Color.Lerp(spriteChildrenRenderer.color, Color.white, fading_vel);

                        // Snapping inside a 0.05 band around full alpha stops the Lerp from
                        // approaching the target forever.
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
                // Lerps the sprite roll 6% of the way toward 360 degrees each frame; from 0 the
                // 360 degree gap drops under 4 after about 73 frames, and then the roll is zeroed,
                // the drift ends and control returns.
                spriteChildren.localEulerAngles = Vector3.Lerp(spriteChildren.localEulerAngles, new Vector3(0.0f, 0.0f, 360.0f), 0.06f);
                if (Mathf.Abs(spriteChildren.localEulerAngles.z - 360.0f) <= 4.0f)
                {
                    // Sets world euler angles here, so the sprite's world rotation is zeroed.
                    spriteChildren.eulerAngles = Vector3.zero;
                    drifting = false;
                    SetControlable();
                }
            }
        }
    }

    public override void BigButton1Preshed()
    {
        // Presses are ignored while the car is not controlable, for example during the crash
        // drift.
        if (controlable)
        {
            //Aquí haremos que el coche se mueva a la izquierda, o en caso de estar en la primera barrera proceder con la funcion
            //TurnRight
            if (twoButtonsControl)
            {
                // In two-button mode this button only steps left, and it stops at rail 0.
                if (rail > 0)
                {
                    animator.SetTrigger("TurnLeft");
                    state = State.TurningLeft;
                    nextPosition = new Vector3(road.railsX[rail - 1], transform.position.y, transform.position.z);
                    rail--;
                }
            }
            else
            {
                // In one-button mode the single button alternates direction and movingLeft flips
                // at each edge. The rail - 1 and rail + 1 indexes stay in range only while
                // movingLeft is false on rail 0 and true on the last rail, which each press keeps
                // once it holds.
                if (movingLeft)
                {
                    animator.SetTrigger("TurnLeft");
                    state = State.TurningLeft;
                    nextPosition = new Vector3(road.railsX[rail - 1], transform.position.y, transform.position.z);
                    rail--;

                    movingLeft = !(rail == 0);

                    // The arrow marks the rail the next press will reach. Example with four rails:
                    // from rail 1 moving left, the car reaches rail 0, movingLeft turns false and
                    // the arrow turns to -90 degrees over rail 1.
                    if (directionArrow)
                    {
                        if (rail == 0)
                        {
                            directionArrow.localEulerAngles = new Vector3(0.0f, 0.0f, -90.0f);
                            directionArrow.position = new Vector3(road.railsX[1], directionArrow.position.y, directionArrow.position.z);
                        }
                        else
                        {
                            directionArrow.position = new Vector3(road.railsX[rail - 1], directionArrow.position.y, directionArrow.position.z);
                        }
                    }
                }
                else
                {
                    animator.SetTrigger("TurnRight");
                    state = State.TurningRight;
                    nextPosition = new Vector3(road.railsX[rail + 1], transform.position.y, transform.position.z);
                    rail++;

                    // Direction flips only on the last rail; from rail 2 of four, rail becomes 3
                    // and movingLeft becomes true.
                    movingLeft = (rail == road.railsX.Length - 1);

                    if (directionArrow)
                    {
                        if (rail == road.railsX.Length - 1)
                        {
                            directionArrow.localEulerAngles = new Vector3(0.0f, 0.0f, 90.0f);
                            directionArrow.position = new Vector3(road.railsX[road.railsX.Length - 2], directionArrow.position.y, directionArrow.position.z);
                        }
                        else
                        {
                            directionArrow.position = new Vector3(road.railsX[rail + 1], directionArrow.position.y, directionArrow.position.z);
                        }
                    }
                }
            }
        }
    }

    public override void BigButton2Preshed()
    {
        // Like button 1, this press only moves the car while it is controlable.
        if (controlable && rail < road.railsX.Length - 1)
        {
            animator.SetTrigger("TurnRight");
            state = State.TurningRight;
            nextPosition = new Vector3(road.railsX[rail + 1], transform.position.y, transform.position.z);
            rail++;
        }

        // Set even when no move happens, so any press of the second button switches this car to
        // two-button steering, and nothing here switches it back.
        twoButtonsControl = true;
    }

    protected override void CollisionWithObstacle()
    {
        // Control is taken away here and given back by Update when the drift settles.
        SetControlable(false);
        gameChampionship.PlayerCarExplode();

        drifting = true;
        inmortal = true;
    }


    protected override void CollisionWithEnemy()
    {
        // Unlike an obstacle hit, control is not revoked here, but the end of the drift still
        // calls SetControlable().
        gameChampionship.PlayerCarExplode();

        drifting = true;
        inmortal = true;
    }

}
