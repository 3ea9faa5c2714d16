// The host's stand-in for the countdown animation clip: it fires the clip's events on the CountDown
// object 1, 2 and 3 seconds after the race scene loads, as Unity's Animator would.
using UnityEngine;

public class CountDownAnimation : MonoBehaviour
{
    void Start()
    {
        Invoke("One", 1);
        Invoke("Go", 2);
        Invoke("Finished", 3);
    }

    void One() { SendMessage("CountDown1"); }
    void Go() { SendMessage("CountDownGo"); }
    void Finished() { SendMessage("CountDownFinished"); }
}
