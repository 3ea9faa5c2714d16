/*
 * Relays its three countdown calls to a GameController. If none was assigned, Awake takes it from
 * the object named GameManager, and a missing object throws there.
 */
using UnityEngine;

public class AnimationsFinisher : MonoBehaviour {

    public GameController gameController;

    public void Awake()
    {
        if (gameController == null)
        {
            gameController = GameObject.Find("GameManager").GetComponent<GameController>();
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
