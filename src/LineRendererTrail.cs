/*
 * Each frame, swings the second point of the attached LineRenderer up and down; the first point is
 * never set here.
 */
using UnityEngine;

public class LineRendererTrail : MonoBehaviour {

    LineRenderer line;
    public float lengthAdder = 3.0f;
    public float velocityA = 100;
    public float velocityB = 1.0f;

    Vector3 initialPositionA;
    Vector3 initialPositionB;
    Vector3 currentPositionB;

    void Awake()
    {
        line = GetComponent<LineRenderer>();
    }

    void Start ()
    {
        initialPositionA = Vector3.zero;
        initialPositionB = currentPositionB = new Vector3(initialPositionA.x, initialPositionA.y-2, initialPositionA.z);
    }
	
	void Update ()
    {
        // With the defaults, y = -2 - sin(t·100)·1 - 3, so it stays between -6 and -4.
        currentPositionB = new Vector3(initialPositionB.x, initialPositionB.y - Mathf.Sin(Time.timeSinceLevelLoad * velocityA) * velocityB - lengthAdder, initialPositionB.z);
        line.SetPosition(1, currentPositionB);
    }
}
