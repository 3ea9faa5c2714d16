using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Championship HUD: the player's race position, played by the animator and shown in a text.
/// </summary>
public class UIControllerChampionship : UIController
{
    public Text positionText;

    public void PositionUpTrigger()
    {
        animator.SetTrigger("PositionUp");
        positionText.text = PlayerPosition().ToString();
    }

    public void PositionDownTrigger()
    {
        animator.SetTrigger("PositionDown");
        positionText.text = PlayerPosition().ToString();
    }

    protected virtual int PlayerPosition()
    {
        return GameObject.Find("GameManager").GetComponent<GameControllerChampionship>().playerPosition;
    }
}
