/*
 * Gathers keyboard input each frame for the physics-driven movement script. Values are held until
 * a FixedUpdate has run, so a press seen in a frame without a physics step is kept for it. The
 * next Update after that step clears them.
 */
using UnityEngine;

public class PlayerInputController : MonoBehaviour
{
    public float horizontal;
    public bool jumpHeld;
    public bool jumpPressed;
    public bool actionPressed;

    private bool readyToClear;

    void Update()
    {
        ClearInput();
        ProcessInputs();

        // Summing across frames can exceed 1; for example, 0.6 twice is 1.2, which is clamped to
        // 1.
        horizontal = Mathf.Clamp(horizontal, -1f, 1f);
    }

    private void FixedUpdate()
    {
        readyToClear = true;
    }
    private void ClearInput()
    {
        if (!readyToClear) return;

        horizontal = 0f;
        jumpPressed = false;
        jumpHeld = false;
        actionPressed = false;
        readyToClear = false;
    }

    private void ProcessInputs()
    {
        horizontal = horizontal + Input.GetAxis("Horizontal");
        jumpPressed = jumpPressed || Input.GetButtonDown("Jump");
        jumpHeld = jumpHeld || Input.GetButton("Jump");
        actionPressed = actionPressed || Input.GetButton("Action");

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GameManager.Instance.SetMenu();
        }
    }
}
