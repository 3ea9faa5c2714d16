using UnityEngine;

/// <summary>
/// A star on the road: the coins it gives when a car picks it up.
/// </summary>
public class StarController : MonoBehaviour
{
    public int points = 1;
}
