using UnityEngine;

/// <summary>
/// Beside Parameters: the path of the last car picture loaded, empty while there is none.
/// </summary>
public class SpritePaths : MonoBehaviour
{
    public string carSpritePath = string.Empty;
}
