using UnityEngine;

/// <summary>
/// 摄像机 (on the Main Camera, beside Controller). Controller turns it with AddYaw/AddPitch and
/// moves it with Move; MainView and GameManager put it at the pose of each screen. The poses are
/// set on the object (position and euler angles); the defaults fit the 59 x 32 board.
/// </summary>
public class Character : MonoBehaviour
{
    [Tooltip("主界面")]
    public Vector3 startPosition = new Vector3(0, 10, -30);
    public Vector3 startRotation = new Vector3(20, 0, 0);
    [Tooltip("布阵: the whole board x -29.5..29.5, z -16..16 in view")]
    public Vector3 plotPosition = new Vector3(0, 46, -15);
    public Vector3 plotRotation = new Vector3(72, 0, 0);
    [Tooltip("战斗")]
    public Vector3 fightPosition = new Vector3(0, 22, -32);
    public Vector3 fightRotation = new Vector3(40, 0, 0);

    private float mPitch;
    private float mYaw;
    private float mRoll;
    private float mPosePitch;   //当前姿势的俯仰角, ResetPitch 回到这里

    void Awake()
    {
        Vector3 e = transform.eulerAngles;
        mPitch = SignedAngle(e.x);
        mYaw = e.y;
        mRoll = SignedAngle(e.z);
        mPosePitch = mPitch;
    }

    /// <summary>
    /// 主界面的姿势
    /// </summary>
    public void ResetStartCamera()
    {
        SetPose(startPosition, startRotation);
    }

    /// <summary>
    /// 布阵的姿势 (the board in view)
    /// </summary>
    public void ResetCamera()
    {
        SetPose(plotPosition, plotRotation);
    }

    /// <summary>
    /// 战斗的姿势
    /// </summary>
    public void ResetCamera2()
    {
        SetPose(fightPosition, fightRotation);
    }

    /// <summary>
    /// 抬头/低头 by angle degrees (positive looks further down).
    /// </summary>
    public void AddPitch(float angle)
    {
        mPitch += angle;
        ApplyRotation();
    }

    /// <summary>
    /// 左右转 by angle degrees around the vertical axis.
    /// </summary>
    public void AddYaw(float angle)
    {
        mYaw = (mYaw + angle) % 360f;
        ApplyRotation();
    }

    /// <summary>
    /// 俯仰角回到当前姿势的角度
    /// </summary>
    public void ResetPitch()
    {
        mPitch = mPosePitch;
        ApplyRotation();
    }

    public void ResetRoll()
    {
        mRoll = 0;
        ApplyRotation();
    }

    /// <summary>
    /// 移动 by delta in world space.
    /// </summary>
    public void Move(Vector3 delta)
    {
        transform.position += delta;
    }

    private void SetPose(Vector3 position, Vector3 euler)
    {
        mPitch = SignedAngle(euler.x);
        mYaw = euler.y;
        mRoll = SignedAngle(euler.z);
        mPosePitch = mPitch;
        transform.position = position;
        ApplyRotation();
    }

    private void ApplyRotation()
    {
        transform.rotation = Quaternion.Euler(mPitch, mYaw, mRoll);
    }

    // 0..360 -> -180..180
    private static float SignedAngle(float a)
    {
        a %= 360f;
        return a > 180f ? a - 360f : a;
    }
}
