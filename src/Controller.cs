/*
 * Turns touch-platform input into character motion on each physics step. A rotation vector taken
 * from GameManager drives pitch and yaw, two cross-platform axes drive movement along the ground,
 * and a pinch gesture adds vertical movement in the Plot and Fight states. Start caches the
 * Character and TouchInputController and subscribes the pinch handlers, which share state with
 * FixedUpdate through GameManager.IsPinching and the pinchValue field. Idle timers count time
 * without input and ask the character to reset pitch or roll once a wait is exceeded.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// 该脚本不是人走动的驱动程序，只是处理不同平台的按键的脚本
/// </summary>
public class Controller : MonoBehaviour
{
// Fields

    private Character m_Character;
  
    /// <summary>
    /// Chooses which reset branch CheckMovementInput runs; None skips resetting. If nothing is
    /// serialized, the field holds AllAxis, the enum's first member.
    /// </summary>
    [SerializeField]    // Should we Reset the Orientation when we stop pressing the control keys
    private Controller.EResetOrientationMethod m_ResetOrientationMethod;
    [SerializeField]    // How long should we wait before resetting all axis, after we stopped pressing the control keys
    private float m_ResetAllAxisTimeToWait = 1.0f;
    [SerializeField]    // How long should we wait before resetting pitch axis, after we stopped pressing the control keys
    private float m_ResetPitchAxisTimeToWait = 1.0f;
    [SerializeField]    // How long should we wait before resetting roll axis, after we stopped pressing the control keys
    private float m_ResetRollAxisTimeToWait = 1.0f;

    /// <summary>
    /// Each timer adds Time.deltaTime while its input is zero and drops back to zero on any input.
    /// </summary>
    private float m_ResetAllAxisTimer;
    private float m_ResetPitchAxisTimer;
    private float m_ResetRollAxisTimer;

    private float m_YRotation;
    private UnityEngine.Vector2 m_Input;
    private Vector3 m_MoveDir = Vector3.zero;

    private TouchInputController touchInputController;
    /// <summary>
    /// Set only at the end of Start, so OnDestroy unsubscribes only when the subscriptions were
    /// actually made.
    /// </summary>
    private bool isStarted;
    private void Start()
    {
        m_Character = GetComponent<Character>();

        // The TouchInputController must be on the same GameObject, because the next lines
        // subscribe to it directly.
        touchInputController = GetComponent<TouchInputController>();
        touchInputController.OnPinchStart += InputControllerOnPinchStart;
        touchInputController.OnPinchUpdate += InputControllerOnPinchUpdate;
        touchInputController.OnPinchStop += InputControllerOnPinchStop;
        isStarted = true;
    }

    public void OnDestroy()
    {
        if(isStarted)
        {
            touchInputController.OnPinchStart -= InputControllerOnPinchStart;
            touchInputController.OnPinchUpdate -= InputControllerOnPinchUpdate;
            touchInputController.OnPinchStop -= InputControllerOnPinchStop;
        }
    }

    private void Update()
    {
    }

    private void FixedUpdate()
    {
        // All input is handled at physics rate, and movement is handled only when a Character
        // component was found.
        RotateView();

        // handle the movement of the character
        if (m_Character != null)
        {
            CheckMovementInput();
            CheckActionInput();
        }
    }
    #region "Input Checks"
    void CheckActionInput ()
    {
    }

    private void CheckMovementInput ()
    {
        // The shared vector is read and then zeroed, so each rotation is applied once rather than
        // repeated every step.
        Vector2 rotationVector = UnitySingleton<GameManager>.Instance.RotationVector;
        UnitySingleton<GameManager>.Instance.RotationVector = Vector2.zero;
        // Vertical rotation is scaled by 1.2 and horizontal by 2. For example, (1, 0.5) gives yaw
        // +2 and pitch -0.6.
        float mouseY = rotationVector.y * 1.2f;
        float mouseX = rotationVector.x * 2f;
        if (mouseY != 0)
        {
            // Pitch takes the negated vertical value.
            m_Character.AddPitch(-mouseY);
        }

        if (mouseX != 0)
        {
            m_Character.AddYaw(mouseX);
        }
        // Handle Orientation reset
        if (m_ResetOrientationMethod == EResetOrientationMethod.AllAxis)
        {
            if (mouseY == 0 && mouseX == 0)
            {
                if (m_ResetAllAxisTimer > m_ResetAllAxisTimeToWait)
                {

                }
                m_ResetAllAxisTimer += Time.deltaTime;
            }
            else
            {
                m_ResetAllAxisTimer = 0.0f;
            }
        }
        else if (m_ResetOrientationMethod == EResetOrientationMethod.PerAxis)
        {
            if (mouseY == 0)
            {
                // The timer is compared before this step's delta is added. Once it passes the
                // wait, ResetPitch is called on every idle step, not just once.
                if (m_ResetPitchAxisTimer > m_ResetPitchAxisTimeToWait)
                {
                    m_Character.ResetPitch();
                }

                m_ResetPitchAxisTimer += Time.deltaTime;
            }
            else
            {
                m_ResetPitchAxisTimer = 0.0f;
            }

            // Roll reset keys off the horizontal value, which drives yaw.
            if (mouseX == 0)
            {
                if (m_ResetRollAxisTimer > m_ResetRollAxisTimeToWait)
                {
                    m_Character.ResetRoll();
                }

                m_ResetRollAxisTimer += Time.deltaTime;
            }
            else
            {
                m_ResetRollAxisTimer = 0.0f;
            }
        }

        GetInput();

        // Input (0, 1) gives 0.8 times forward, and input (1, 0) gives 0.8 times right.
        Vector3 tempDir = transform.forward * m_Input.y * 0.8f + transform.right * m_Input.x * 0.8f;
        m_MoveDir = Vector3.zero;
        // Only x and z are kept, so movement stays level outside Fight even if the transform is
        // tilted.
        m_MoveDir.x = tempDir.x;
        m_MoveDir.z = tempDir.z;
        if (UnitySingleton<GameManager>.Instance.gameState == GameState.Fight)
        {
            m_MoveDir.y = tempDir.y;
        }

        if (UnitySingleton<GameManager>.Instance.gameState == GameState.Plot || UnitySingleton<GameManager>.Instance.gameState == GameState.Fight)
        {
            if (UnitySingleton<GameManager>.Instance.IsPinching)
            {
                // Spreading the fingers makes pinchValue positive and moves downward. For example,
                // a pinchValue of 50 adds -100 to y before the fixedDeltaTime scaling.
                m_MoveDir.y += -pinchValue * 2;
            }
        }
        

        // Move is called only when there is a nonzero direction, and the direction is scaled by
        // fixedDeltaTime.
        if (m_MoveDir != Vector3.zero)
        {
            m_Character.Move(m_MoveDir * Time.fixedDeltaTime);
        }
    }
    #endregion

// My Functions
    private void RotateView ()
    {

    }

    private void GetInput ()
    {
        float horizontal = CrossPlatformInputManager.GetAxis("THorizontal");
        float vertical = CrossPlatformInputManager.GetAxis("TVertical");
        
        m_Input = new Vector2(horizontal, vertical);


        // normalize input if it exceeds 1 in combined length:
        if (m_Input.sqrMagnitude > 1)
        {
            // Caps the length at 1 so diagonal input is not faster: (1, 1) becomes about (0.707,
            // 0.707).
            m_Input.Normalize();
        }
    }

    enum EResetOrientationMethod
    {
        AllAxis,
        PerAxis,
        None
    }
    /// <summary>
    /// The pinch is flagged only in Plot or Fight, so a pinch started in other states never adds
    /// vertical movement.
    /// </summary>
    void InputControllerOnPinchStart(Vector3 pinchCenter,float pinchDistance)
    {
        if (UnitySingleton<GameManager>.Instance.gameState == GameState.Plot||UnitySingleton<GameManager>.Instance.gameState == GameState.Fight)
        {
            UnitySingleton<GameManager>.Instance.IsPinching = true;
        }
    }

    /// <summary>
    /// Holds the latest difference between the current and starting finger distances.
    /// CheckMovementInput reads it while IsPinching is true.
    /// </summary>
    float pinchValue;
    void InputControllerOnPinchUpdate(Vector3 pinchCenter,float pinchDistance,float pinchStartDistance)
    {
        if (UnitySingleton<GameManager>.Instance.gameState == GameState.Plot || UnitySingleton<GameManager>.Instance.gameState == GameState.Fight)
        {
            pinchValue = pinchDistance - pinchStartDistance;
        }
    }

    void InputControllerOnPinchStop()
    {
        if (UnitySingleton<GameManager>.Instance.gameState == GameState.Plot || UnitySingleton<GameManager>.Instance.gameState == GameState.Fight)
        {
            // Only the flag is cleared, and pinchValue keeps its last value.
            UnitySingleton<GameManager>.Instance.IsPinching = false;
        }
    }
}
