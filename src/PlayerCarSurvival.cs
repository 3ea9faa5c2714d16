/*
 * Drives the player car in survival mode with the same one- or two-button lane changing as the
 * championship car. A crash runs the base collision handling and then reports an explosion to the
 * survival controller, and stars add their points to the collected coins. Update runs the base
 * update and then, while drifting is set, spins the sprite by a fixed step each frame.
 */
using UnityEngine;

public class PlayerCarSurvival : PlayerCar
{
    public bool twoButtonsControl;//Controla si se usa un control con un botón o con dos botones, por defecto con uno
    public GameControllerSurvival gameSurvival;

    public override void Awake()
    {
        base.Awake();
        // Direct cast, so it throws unless the base gameController is a GameControllerSurvival.
        gameSurvival = (GameControllerSurvival)gameController;
    }

    public override void Start()
    {
        base.Start();
        // Only player 1's sprite choice applies, through car1SpriteId.
        if (gameController.parameters.carSpritePersonalized[gameController.parameters.car1SpriteId])
        {
            HideTrail();
        }
    }

    public override void Update()
    {
        base.Update();

        //DRIFTING
        if (drifting)
        {
            // Adds driftInitVelocity degrees to the roll every frame, so the spin speed depends on
            // frame rate; nothing in this class clears drifting.
            spriteChildren.localEulerAngles = new Vector3(spriteChildren.localEulerAngles.x, spriteChildren.localEulerAngles.y,
                spriteChildren.localEulerAngles.z + driftInitVelocity);

        }
    }

    public override void BigButton1Preshed()
    {
        // Presses do nothing while the car is not controlable.
        if (controlable)
        {
            //Aquí haremos que el coche se mueva a la izquierda, o en caso de estar en la primera barrera proceder con la funcion
            //TurnRight
            if (twoButtonsControl)
            {
                // Two-button mode: this button only steps left and stops at rail 0.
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
                // One-button mode: the single button alternates direction and movingLeft flips at
                // the outer rails. rail - 1 and rail + 1 stay in range only while movingLeft is
                // false on rail 0 and true on the last rail, which each press keeps once it holds.
                if (movingLeft)
                {
                    animator.SetTrigger("TurnLeft");
                    state = State.TurningLeft;
                    nextPosition = new Vector3(road.railsX[rail - 1], transform.position.y, transform.position.z);
                    rail--;

                    movingLeft = !(rail == 0);

                    if (directionArrow)
                    {
                        // At rail 0 the arrow turns to -90 degrees and sits over rail 1, the next
                        // target; between the edges it only moves on to the next rail in the same
                        // direction.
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

                    movingLeft = (rail == road.railsX.Length - 1);

                    if (directionArrow)
                    {
                        // At the last rail the arrow turns to 90 degrees over the second-to-last
                        // rail, which the next press reaches.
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
        // This only moves the car while it is controlable, and it locks the car into two-button mode.
        if (controlable && rail < road.railsX.Length - 1)
        {
            animator.SetTrigger("TurnRight");
            state = State.TurningRight;
            nextPosition = new Vector3(road.railsX[rail + 1], transform.position.y, transform.position.z);
            rail++;
        }

        twoButtonsControl = true;
    }

    protected override void CollisionWithObstacle()
    {
        // The base collision handling runs before the explosion is reported.
        base.CollisionWithObstacle();
        gameSurvival.PlayerCarExplode(1);
    }

    protected override void CollisionWithStar(StarController star)
    {
        // The star's points are read before the star is handed to DestroyStar.
        gameSurvival.coinsCollected += star.points;
        gameController.DestroyStar(star.gameObject);
    }
}
