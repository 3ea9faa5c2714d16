using UnityEngine;

/// <summary>
/// Base of the race cars: lane changes between road.railsX, the direction arrow, crash handling and
/// the sprite on the "Sprite" child. Each game mode's car overrides the buttons and collisions.
/// </summary>
public class PlayerCar : MonoBehaviour
{
    public enum State { Idle, TurningLeft, TurningRight }
    public State state;

    public int rail;
    public int initialRail;
    public RoadController road;
    public GameController gameController;
    public float latDispVel = 5.0f;
    public Transform directionArrow;
    public bool movingLeft = true;
    public Vector3 nextPosition;
    public Animator animator;

    public bool controlable;
    public bool inmortal;
    public bool drifting;
    public float driftInitVelocity = 20.0f;

    public Transform spriteChildren;
    public SpriteRenderer spriteChildrenRenderer;
    private Sprite originalSprite;

    public virtual void Awake()
    {
        if (!gameController)
            gameController = GameObject.Find("GameManager").GetComponent<GameController>();
        if (!road)
            road = GameObject.Find("Road Manager").GetComponent<RoadController>();

        spriteChildren = transform.FindChild("Sprite");
        spriteChildrenRenderer = spriteChildren.GetComponent<SpriteRenderer>();
        animator = spriteChildren.GetComponent<Animator>();
        originalSprite = spriteChildrenRenderer.sprite;
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        switch (state)
        {
            case State.Idle:
                break;
            case State.TurningLeft:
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

    public void SetSprite(Sprite sprite)
    {
        spriteChildrenRenderer.sprite = sprite;
    }

    public void ResetOriginalSprite()
    {
        spriteChildrenRenderer.sprite = originalSprite;
    }

    public void HideTrail()
    {
        Transform trail = transform.FindChild("Trail");
        if (trail)
            trail.gameObject.SetActive(false);
    }

    /// <summary>
    /// Keeps the arrow and puts it on the lane the next button-1 press goes to: at an edge rail the
    /// car turns back, as BigButton1Preshed does.
    /// </summary>
    public void SetDirectionArrow(Transform arrow)
    {
        directionArrow = arrow;

        if (rail == 0)
            movingLeft = false;
        else if (rail == road.railsX.Length - 1)
            movingLeft = true;

        if (directionArrow)
        {
            int nextRail = movingLeft ? rail - 1 : rail + 1;
            directionArrow.localEulerAngles = new Vector3(0.0f, 0.0f, movingLeft ? 90.0f : -90.0f);
            directionArrow.position = new Vector3(road.railsX[nextRail], directionArrow.position.y, directionArrow.position.z);
        }
    }

    public void SetControlable(bool value = true)
    {
        controlable = value;
    }

    public void SetInmortal(bool value)
    {
        inmortal = value;
    }

    /// <summary>
    /// Back on the initial rail at the same height, with no turn, no spin and the sprite white.
    /// </summary>
    public void ResetCar()
    {
        rail = initialRail;
        transform.position = new Vector3(road.railsX[rail], transform.position.y, transform.position.z);
        state = State.Idle;
        drifting = false;
        spriteChildren.localEulerAngles = Vector3.zero;
        spriteChildrenRenderer.color = Color.white;
        movingLeft = true;
        SetDirectionArrow(directionArrow);
    }

    public virtual void BigButton1Preshed()
    {
    }

    public virtual void BigButton2Preshed()
    {
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        StarController star = other.GetComponent<StarController>();
        if (other.GetComponent<EnemyController>())
        {
            if (!inmortal)
                CollisionWithEnemy();
        }
        else if (star)
        {
            CollisionWithStar(star);
        }
        else if (other.tag == "Obstacle" && !inmortal)
        {
            CollisionWithObstacle();
        }
    }

    /// <summary>
    /// Starts the spin and makes the car inmortal until the game controller says otherwise.
    /// </summary>
    protected virtual void CollisionWithObstacle()
    {
        drifting = true;
        inmortal = true;
    }

    protected virtual void CollisionWithEnemy()
    {
    }

    protected virtual void CollisionWithStar(StarController star)
    {
    }
}
