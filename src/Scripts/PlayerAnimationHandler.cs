/*
 * Each frame this maps the static PlayerState onto crossfades of the child Animation component.
 * The movement state first picks a four-legged clip. The interacting state can then replace it
 * with a two-legged carry clip, or play pick-up or drop clips, which sit on layer 1 and so take
 * precedence over the layer 0 movement clips while they play.
 */
using UnityEngine;

public class PlayerAnimationHandler : MonoBehaviour
{
    private Animation playerAnimation;
    public float walkingFadeTime = 0.1f;

    private void Awake()
    {
        playerAnimation = GetComponentInChildren<Animation>();
    }

    private void Start()
    {
        // Raising these two clips to layer 1 lets them override the movement clips. Dropping is
        // set to play once rather than loop.
        playerAnimation["SubobpickingUp"].layer = 1;
        playerAnimation["Subobdropping"].layer = 1;
        playerAnimation["Subobdropping"].wrapMode = WrapMode.Once;
        // Stopping all clips here leaves only the clips chosen in Update playing.
        playerAnimation.Stop();
    }

    private void Update()
    {
        HandleAnimation();
    }

    private void HandleAnimation()
    {
        switch (PlayerState.CurrentState)
        {
            case PlayerState.State.Idle:
                // CrossFade without a time uses Unity's default fade length. Falling and Dead
                // reuse this idle clip.
                playerAnimation.CrossFade("Subobidle4legs");
                break;
            case PlayerState.State.Walking:
                playerAnimation.CrossFade("Subobwalk4legs", walkingFadeTime);
                break;
            case PlayerState.State.Falling:
                playerAnimation.CrossFade("Subobidle4legs");
                break;
            case PlayerState.State.Dead:
                playerAnimation.CrossFade("Subobidle4legs");
                break;
            case PlayerState.State.Spawning:
                playerAnimation.CrossFade("Subobspawning");
                break;
            case PlayerState.State.Despawning:
                playerAnimation.CrossFade("SubobjumpIntoFace");
                break;
        }

        // This switch runs after the movement switch, so a carrying player's two-legged clip on
        // the same layer fades out the four-legged one chosen above.
        switch (PlayerState.CurrentInteractingState)
        {
            case PlayerState.InteractingState.Idle:
                // if standing up, this is idle
                break;
            case PlayerState.InteractingState.PickedUp:
                if (PlayerState.CurrentState == PlayerState.State.Walking)
                {
                    playerAnimation.CrossFade("Subobwalk2legs");
                }
                else
                {
                    playerAnimation.CrossFade("Subobidle2legs");
                }
                break;
            // CrossFade is issued on every frame this state holds, and a clip already playing
            // simply continues.
            case PlayerState.InteractingState.PickingUp:
                playerAnimation.CrossFade("SubobpickingUp");
                break;
            case PlayerState.InteractingState.Dropping:
                playerAnimation.CrossFade("Subobdropping");

                break;
        }
    }
}
