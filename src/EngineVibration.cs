using UnityEngine;

/// <summary>
/// Shakes the object on sine waves to look like a running engine.
/// </summary>
public class EngineVibration : MonoBehaviour {

    private float originalYPosition;

    public float xvib1 = 150;
    public float xvib2 = 0.02f;

    public float yvib1 = 50;
    public float yvib2 = 0.01f;

	// Use this for initialization
	void Start ()
    {
        // The shake is applied around this height.
        originalYPosition = transform.localPosition.y;
	}

	// Update is called once per frame
	void Update ()
    {
        var newPos = new Vector3(
    Mathf.Sin(Time.realtimeSinceStartup * xvib1) * xvib2, Mathf.Sin(Time.realtimeSinceStartup * yvib1) * yvib2, 0);

        // The offset is taken from the original position each frame, so it stays near its start.
        transform.localPosition = newPos + new Vector3(0, originalYPosition, 0);
    }
}
