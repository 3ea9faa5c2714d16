using UnityEngine;

/// <summary>
/// Autowin championship HUD: the player's race position.
/// </summary>
public class UIControllerAutowin : UIController
{
    private GameControllerAutowin game;

    public override void Awake()
    {
        base.Awake();
        game = GameObject.Find("GameManager").GetComponent<GameControllerAutowin>();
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
