using UnityEngine;

/// <summary>
/// Autowin championship HUD: the championship's, reading the autowin race's position.
/// </summary>
public class UIControllerAutowin : UIControllerChampionship
{
    protected override int PlayerPosition()
    {
        return GameObject.Find("GameManager").GetComponent<GameControllerAutowin>().playerPosition;
    }
}
