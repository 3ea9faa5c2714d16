/*
 * Finds the PlayerCarVersus on its parent when none is assigned, and its CountDownFinished does
 * nothing.
 */
using UnityEngine;

public class AnimationDriftEnded : MonoBehaviour
{
    public PlayerCarVersus player;

    public void Awake()
    {
        if (!player)
        {
            player = transform.parent.GetComponent<PlayerCarVersus>();
        }
    }

    public void CountDownFinished()
    {
    }
}
