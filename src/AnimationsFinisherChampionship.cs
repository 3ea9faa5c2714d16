using UnityEngine;

/// <summary>
/// Relays countdown calls like the plain finisher, but its Awake fallback fetches a
/// GameControllerChampionship from GameManager and stores it in the GameController field, so that
/// type must derive from GameController.
/// </summary>
public class AnimationsFinisherChampionship : MonoBehaviour {

    public GameController gameController;

    public void Awake()
    {
        if (gameController == null)
        {
            gameController = GameObject.Find("GameManager").GetComponent<GameControllerChampionship>();
        }
    }

    public void CountDown1() {
        gameController.CountDown1();
    }

    public void CountDownGo()
    {
        gameController.CountDownGo();
    }

    public void CountDownFinished()
    {
        gameController.CountDownFinished();
    }
}
