using UnityEngine;

/// <summary>
/// Championship HUD: the player's race position.
/// </summary>
public class UIControllerChampionship : UIController
{
    private GameControllerChampionship game;

    public override void Awake()
    {
        base.Awake();
        game = GameObject.Find("GameManager").GetComponent<GameControllerChampionship>();
    }

    public void PositionUpTrigger()
    {
        ShowPosition("PositionUp", game.playerPosition);
    }

    public void PositionDownTrigger()
    {
        ShowPosition("PositionDown", game.playerPosition);
    }
}
