/*
 * Flies a projectile from its spawn point to the target's aim point on an arc, damaging the target
 * when close enough. Start either destroys the object when no target is set or calls Fire, which
 * records both ends, the horizontal heading and length and the launch pose, and sets _isFiring.
 * Each frame Update then calls SetNextStep through UpdateArrow, which advances the position and
 * checks for a hit or a lost target, and the object is destroyed once the full horizontal length
 * is covered.
 */
using UnityEngine;

public class FireBall : MonoBehaviour
{
    [Tooltip("最大X軸旋轉角度")]
    public float rotateX = 5;
    [HideInInspector]
    public GameUnit attacker;
    [HideInInspector]
    public GameUnit target;

    [Tooltip("移动速度")]
    public float speed = 6.0f;
    [Tooltip("最大高度")]
    public float height = 0.3f;
    [Tooltip("近身距离")]
    public float distance = 0.2f;

    private Vector3 _startPos;
    private Vector3 _stopPos;
    private Vector3 _curPos;
    private float _angleToStop;
    private float _startHeight, _stopHeight;
    private bool _isFiring;

    private float _totalDistance;
    private float _curDistance;
    private Vector3 _curRotation;

    Sound sound;

    private void Start()
    {
        if (target == null)
        {
            Destroy(gameObject);
        }
        else
        {
            Fire(transform.position, target.transform.position + target.aimOffset);
        }
        if (UnitySingleton<GameManager>.Instance.SoundOn)
        {
            sound = AudioManager.Main.NewSound("Audios/Crossbow", transform.position, false);
        }
    }

    private void Update()
    {
        if (_isFiring) UpdateArrow();
    }

    // start/stop
    public void Fire(Vector3 start, Vector3 stop)
    {
        this._startPos = start;
        this._stopPos = stop;
        this._angleToStop = GetAngleToStop(start, stop);
        this._startHeight = start.y;
        this._stopHeight = stop.y;

        _curDistance = 0;

        Vector3 diff = _stopPos - _startPos;
        // Only x and z count, so the arc length and the arrival check ignore height differences.
        _totalDistance = Mathf.Sqrt(diff.x * diff.x + diff.z * diff.z);

        transform.position = start;
        this._curPos = start;
        Vector3 angles = transform.eulerAngles;
        if (rotateX > 0)
            angles.x = -rotateX;
        angles.y = _angleToStop;
        transform.eulerAngles = angles;
        _curRotation = angles;

        _isFiring = true;
    }

    // 反正切-求角度
    private float GetAngleToStop(Vector3 startPos, Vector3 stopPos)
    {
        // Returns a yaw in degrees measured from +z toward +x, with atan(dx/dz) shifted by 180 in
        // the back quadrants; for dx 1, dz -1, atan gives -45 and adding 180 yields 135.
        stopPos.x -= startPos.x;
        stopPos.z -= startPos.z;
        float addAngle = 0;
        if (stopPos.x == 0 && stopPos.z == 0)
            return 0;
        if (stopPos.x > 0 && stopPos.z > 0)
            addAngle = 0;
        else if (stopPos.x > 0 && stopPos.z == 0)
            return 90;
        else if (stopPos.x > 0 && stopPos.z < 0)
            addAngle = 180;
        else if (stopPos.x == 0 && stopPos.z < 0)
            return 180;
        else if (stopPos.x < 0 && stopPos.z < 0)
            addAngle = -180;
        else if (stopPos.x < 0 && stopPos.z == 0)
            return -90;
        else if (stopPos.x < 0 && stopPos.z > 0)
            addAngle = 0;
        float angle = Mathf.Atan(stopPos.x / stopPos.z) * Mathf.Rad2Deg + addAngle;
        return angle;
    }

    // 设置下一帧弓箭位置
    private void SetNextStep()
    {
        float rx = Mathf.Sin(_angleToStop * Mathf.Deg2Rad);
        float rz = Mathf.Cos(_angleToStop * Mathf.Deg2Rad);
        float dis = speed * Time.deltaTime;
        _curPos.x += rx * dis;
        _curPos.z += rz * dis;

        _curDistance += dis;

        // Height is the straight line between start and stop heights plus 4·height·s·(D−s)/D²,
        // where s is distance flown and D the total; with D 4 and height 0.3, the lift is 0.225 at
        // s 1 and peaks at 0.3 at s 2.
        float a = -1;
        float b = _totalDistance * 1;
        float h = _totalDistance / 2;
        float c = height;
        float t = 1 / (-h * (h - _totalDistance) / c);
        float d = _curDistance / _totalDistance;
        float y = d * (_stopHeight - _startHeight) + _startHeight;
        y += t * (a * (_curDistance * _curDistance) + b * (_curDistance));
        this._curPos.y = y;

        if(target == null || target.Life < 0.0001)
        {
            Destroy(this.gameObject);
            return;
        }
        
        // The two 0.01 terms cancel, so a hit means the gap from the target's centre, less its
        // radius, is under distance.
        if ((target.transform.position - _curPos).magnitude - target.GetRadius() - 0.01f < distance + 0.01f)
        {
            _isFiring = false;
            // damage target
            target.ApplyDamage(attacker);
            transform.parent = target.transform.Find("body");
            transform.position = target.transform.position + target.aimOffset;
            Destroy(this.gameObject);
        }
        else
        {
            transform.position = _curPos;
            if (rotateX > 0)
            {
                // Pitch moves linearly from -rotateX at launch through 0 halfway to +rotateX on
                // arrival, tilting the nose down along the arc.
                _curRotation.x = -rotateX * (1 + (-2 * d));
                transform.eulerAngles = _curRotation;
            }
        }


    }

    private bool IsArrived()
    {
        return _curDistance >= _totalDistance;
    }

    private void UpdateArrow()
    {
        SetNextStep();
        if (IsArrived())
        {
            _isFiring = false;
            Destroy(this.gameObject);
        }
    }
}
