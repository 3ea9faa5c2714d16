using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Survival HUD: one heart per life left.
/// </summary>
public class UIControllerSurvival : UIController
{
    public Image[] hearts;
    private int lives;

    public void SetHearts(int lives)
    {
        this.lives = lives;
        ShowHearts(hearts, lives);
    }

    /// <summary>
    /// Hides heart i, the life just lost.
    /// </summary>
    public void HeartLosed(int i)
    {
        hearts[i].gameObject.SetActive(false);
    }

    public void ResetHearts()
    {
        ShowHearts(hearts, lives);
    }
}
