/*
 * Versus HUD with one heart row per player: SetHearts shows the same count in both rows, and each
 * HeartLosed hides one heart in its own row.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Versus HUD: each player's hearts.
/// </summary>
public class UIControllerVersus : UIController
{
    public Image[] hearts;
    public Image[] hearts2;

    public void SetHearts(int lives)
    {
        ShowHearts(hearts, lives);
        ShowHearts(hearts2, lives);
    }

    public void HeartLosed(int i)
    {
        hearts[i].gameObject.SetActive(false);
    }

    public void HeartLosed2(int i)
    {
        hearts2[i].gameObject.SetActive(false);
    }
}
