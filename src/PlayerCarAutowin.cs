using UnityEngine;

/// <summary>
/// Player car for the autowin championship: once controllable, button 1 wins the circuit and the car
/// drives straight up the screen.
/// </summary>
public class PlayerCarAutowin : PlayerCar
{
    public GameControllerAutowin gameAutowin;
    public float winningSpeed = 25.0f;
    private bool winning;

    public override void Awake()
    {
        base.Awake();
        gameAutowin = (GameControllerAutowin)gameController;
    }

    public override void Update()
    {
        if (winning)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y + winningSpeed * Time.deltaTime, transform.position.z);
        }
        else
        {
            base.Update();
        }
    }

    public void SetAnimator(RuntimeAnimatorController controller)
    {
        animator.runtimeAnimatorController = controller;
    }

    public override void BigButton1Preshed()
    {
        if (controlable && !winning)
        {
            winning = true;
            gameAutowin.Win();
        }
    }
}
