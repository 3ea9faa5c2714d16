using UnityEngine;

public class CarMenu : MonoBehaviour 
{
	// Y values of Outside, Idle and poistion of car
	public float idlePositionY;
	public float outPositionY;
	public float inPositionY;

	// Position of car
	private Vector3 idlePosition;
	private Vector3 outPosition;
	private Vector3 inPosition;

	// Interpolation factor used when moving in and out
	public float inOutVelocity = 1.0f;

	// Sprite renderer attached to the "Sprite" child
	private SpriteRenderer spriteRenderer;

	// Current state of the Car
	private enum State { COMING_IN, IDLE, GOING_OUT }
	private State currentState = State.IDLE;

	void Awake()
	{
		// Get the Sprterenderer of the Sprite child object, since that's where
		// the code that changes the sprite is
		spriteRenderer = transform.FindChild("Sprite").GetComponent<SpriteRenderer>();
	}

	// Use this for initialization
	void Start () 
	{
		// Calculates the 3 positions from the specified Idle, Out and In
		// Y values
		idlePosition = new Vector3(0, idlePositionY , 0);
		outPosition = new Vector3(0, outPositionY , 0);
		inPosition = new Vector3(0, inPositionY , 0);
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch(currentState)
		{
			case State.IDLE :
			break;

			// Each frame closes the fraction inOutVelocity of the remaining gap. For example, 0.2
			// moves a car that is 10 units away by 2 on the first frame, and 1 jumps straight
			// there. The pace depends on frame rate.
			case State.COMING_IN :
				// Slowly move to idle position
				transform.position = Vector3.Lerp(transform.position, 
					idlePosition, inOutVelocity);

				// Check if we reached Idle yet. Checking if height is within
				// 0.1 of idle height
				if(Mathf.Abs(transform.position.y - idlePositionY) <= 0.1f)
				{
					// Easing only ever shrinks the gap, so snap once within 0.1.
					transform.position = idlePosition;
					currentState = State.IDLE;
				}
			break;

			case State.GOING_OUT :
				// Slowly move to out position
				transform.position = Vector3.Lerp(transform.position, 
					outPosition, inOutVelocity);

				// Check if we reached out yet. Checking if height is within
				// 0.1 of out height
				if(Mathf.Abs(transform.position.y
					- outPosition.y) <= 0.1f)
				{
					transform.position = outPosition;
					// IDLE here just means stopped; the car stays at its exit spot.
					currentState = State.IDLE;
				}
			break;
		}
	}
	
	// Make this car appear from the inPosition
	public void ComeInFromDown()
	{
		// X and Z are always forced to 0.
		transform.position = new Vector3(0, inPositionY, 0);
		currentState = State.COMING_IN;
	}

	// Make this car appear from the outPosition
	public void ComeInFromUp()
	{
		transform.position = new Vector3(0, outPositionY, 0);
		currentState = State.COMING_IN;
	}

	// Change current car out position to the outPosition and change state
	public void GoOutUp()
	{
		outPosition = new Vector3(0, outPositionY, 0);
		currentState = State.GOING_OUT;
	}
	
	// Change current car out position to the inPosition and change state
	public void GoOutDown()
	{
		// GOING_OUT always heads to outPosition, so going down reuses it with the lower Y. GoOutUp
		// must restore it before the next exit upwards.
		outPosition = new Vector3(0, inPositionY, 0);
		currentState = State.GOING_OUT;
	}

	// Change the sprite of this car
	public void SetSprite(Sprite sprite)
	{
		spriteRenderer.sprite = sprite;
	}
}
