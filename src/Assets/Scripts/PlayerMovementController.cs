/*
 * Moves the 2D player in FixedUpdate from the values PlayerInputController gathers. The steps run
 * in a set order: ground check, horizontal velocity and facing, jumping and the fall limit, the
 * lighting action, then animator parameters. Ground contact comes from two short downward raycasts
 * at the feet. A jump is one impulse plus extra impulses while the button is held, and a short
 * coyote window allows a jump just after leaving a ledge. While lighting, horizontal motion and
 * jumps stop until OnLightingFinished notifies observers and ends the action.
 */
using UnityEngine;

public class PlayerMovementController : MonoBehaviour
{
    [SerializeField]
    private bool drawDebugRaycasts = true;

    [Header("Movement Properties")]
    [SerializeField]
    private float speed = 8f;
    [SerializeField]
    private float coyoteDuration = .05f;
    [SerializeField]
    private float maxFallSpeed = -25f;

    [Header("Jump Properties")]
    [SerializeField]
    private float jumpForce = 6.3f;
    [SerializeField]
    private float jumpHoldForce = 1.9f;
    [SerializeField]
    private float jumpHoldDuration = 0.1f;

    [Header("Environment Check Properties")]
    [SerializeField]
    private float groundDistance = 0.2f;
    [SerializeField]
    private LayerMask groundLayer;

    [Header("Status Flags")]
    [SerializeField]
    private bool isOnGround = false;
    [SerializeField]
    private bool isJumping = false;
    [SerializeField]
    private bool isLighting = false;

    PlayerInputController input;
    BoxCollider2D bodyCollider;
    Rigidbody2D rigidBody;

    float jumpTime;
    float coyoteTime;
    int direction = 1;

    float originalXScale;
    float footOffsetX = 0.4f;
    float footOffsetY = -0.8f;

    Animator anim;
    private int speedParamID;
    private int velocityParamID;
    int isOnGroundID;
    int isLightingID;

    void Start()
    {
        input = GetComponent<PlayerInputController>();
        rigidBody = GetComponent<Rigidbody2D>();
        bodyCollider = GetComponent<BoxCollider2D>();
        anim = GetComponent<Animator>();
        originalXScale = transform.localScale.x;
        speedParamID = Animator.StringToHash("speed");
        velocityParamID = Animator.StringToHash("verticalVelocity");
        isOnGroundID = Animator.StringToHash("isOnGround");
        isLightingID = Animator.StringToHash("IsLighting");
    }

    void FixedUpdate()
    {
        // Runs first so every later step sees this step's ground contact.
        PhysicsCheck();
        GroundMovement();
        MidAirMovement();
        ActionProcess();
        SetAnimationParams();
    }

    void PhysicsCheck()
    {
        isOnGround = false;

        // The feet sit 0.4 units either side of centre and 0.8 below it; either ray hitting
        // groundLayer within 0.2 counts as grounded.
        RaycastHit2D leftCheck = Raycast(new Vector2(-footOffsetX, footOffsetY), Vector2.down, groundDistance);
        RaycastHit2D rightCheck = Raycast(new Vector2(footOffsetX, footOffsetY), Vector2.down, groundDistance);
 
        if (leftCheck || rightCheck)
        {
            isOnGround = true;
        }
    }

    RaycastHit2D Raycast(Vector2 offset, Vector2 rayDirection, float length)
    {
        return Raycast(offset, rayDirection, length, groundLayer);
    }
    RaycastHit2D Raycast(Vector2 offset, Vector2 rayDirection, float length, LayerMask mask)
    {
        Vector2 pos = transform.position;
        RaycastHit2D hit = Physics2D.Raycast(pos + offset, rayDirection, length, mask);

        if (drawDebugRaycasts)
        {
            Color color = hit ? Color.red : Color.green;
            Debug.DrawRay(pos + offset, rayDirection * length, color);
        }

        return hit;
    }
    private void GroundMovement()
    {
        float xVelocity = speed * input.horizontal;
        if (isLighting) xVelocity = 0;

        // The signs differ only when moving against the facing; zero velocity keeps the current
        // facing.
        if (xVelocity * direction < 0f)
        {
            FlipCharacterDirection();
        }

        rigidBody.velocity = new Vector2(xVelocity, rigidBody.velocity.y);

        if (isOnGround)
            coyoteTime = Time.time + coyoteDuration;
    }
    private void FlipCharacterDirection()
    {
        direction *= -1;
        Vector3 scale = transform.localScale;
        scale.x = originalXScale * direction;
        transform.localScale = scale;
    }
    private void MidAirMovement()
    {
        if (input.jumpPressed && !isJumping)
        {
            // Coyote example: leaving a ledge at t = 2.00 still allows a jump until t = 2.05.
            if ((isOnGround || coyoteTime > Time.time) && !isLighting)
            {
                isOnGround = false;
                isJumping = true;

                jumpTime = Time.time + jumpHoldDuration;

                rigidBody.AddForce(new Vector2(0f, jumpForce), ForceMode2D.Impulse);
                AudioManager.Instance.PlayJump();
            }
        }
        else if (isJumping)
        {
            // Holding adds 1.9 on each physics step until jumpTime; at Unity's default 0.02 s step
            // that is about five extra impulses over the 0.1 s window.
            if (input.jumpHeld)
            {
                rigidBody.AddForce(new Vector2(0f, jumpHoldForce), ForceMode2D.Impulse);
            }

            if (jumpTime <= Time.time)
            {
                isJumping = false;
            }
        }

        // Caps downward speed at maxFallSpeed, so -30 becomes -25.
        if (rigidBody.velocity.y < maxFallSpeed)
        {
            rigidBody.velocity = new Vector2(rigidBody.velocity.x, maxFallSpeed);
        }
    }

    private void ActionProcess()
    {
        // The action starts only on the ground and stays on until OnLightingFinished clears it.
        if (input.actionPressed && isOnGround)
        {
            isLighting = true;
        }
    }

    public void OnLightingFinished()
    {
        // Notifies the spires registered in range, then frees movement.
        ObserverPattern.Instance.NotifyActionObservers();
        isLighting = false; 
    }

    private void SetAnimationParams()
    {
        anim.SetBool(isOnGroundID, isOnGround);
        anim.SetBool(isLightingID, isLighting);
        anim.SetFloat(speedParamID, Mathf.Abs(input.horizontal));
        anim.SetFloat(velocityParamID, rigidBody.velocity.y);
    }

    /// <summary>
    /// Plays a footstep sound only on grounded steps.
    /// </summary>
    private void PlayFootstep()
    {
        if(isOnGround)
        {
            AudioManager.Instance.PlayFootstep();
        }
    }
    private void PlayJump()
    {
        AudioManager.Instance.PlayJump();
    }
}
