using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The race HUD on the canvas's "UI" object; each game mode has its own.
/// </summary>
public class UIController : MonoBehaviour
{
    public Animator animator;

    public virtual void Awake()
    {
        if (!animator)
            animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Shows the first lives hearts and hides the rest.
    /// </summary>
    protected void ShowHearts(Image[] hearts, int lives)
    {
        for (int i = 0; i < hearts.Length; i++)
        {
            hearts[i].gameObject.SetActive(i < lives);
        }
    }
}
