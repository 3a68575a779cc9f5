using UnityEngine;

public class CameraControl : MonoBehaviour
{
    public float MoveSpeed = 10f;
    public float SnapDistance = 0.25f;
    public Transform MainAxis;
    public Transform ShakeAxis;

    private Vector3 _newPosition;
    private float _currentMoveSpeed;

    private bool _isShaking;
    private int _shakeCount;
    private float _shakeIntensity;
    private float _shakeSpeed;

    private float _baseX;
    private float _baseY;

    private Vector3 _nextShakePosition;

    public bool IsMoving { get; private set; }

    /// <summary>
    /// Starts disabled. Move and Shake enable it, and Update disables it again once both movement
    /// and shaking have ended.
    /// </summary>
    private void Start()
    {
        enabled = false;

        _baseX = ShakeAxis.localPosition.x;
        _baseY = ShakeAxis.localPosition.y;
    }

    private void Update()
    {
        // Update the camera position if the camera is currently moving into position.
        if (IsMoving)
        {
            MainAxis.position = Vector3.MoveTowards(MainAxis.position, _newPosition, Time.deltaTime * _currentMoveSpeed);

            // Compares x and y only. Once within SnapDistance, the move ends, snapping exactly
            // onto the target.
            if (Vector2.Distance(MainAxis.position, _newPosition) < SnapDistance)
            {
                MainAxis.position = _newPosition;
                IsMoving = false;

                // WHEN shaking has finished AND we are not currently moving, disable this script for performance reasons.
                if (!_isShaking)
                {
                    enabled = false;
                }
            }
        }

        // Update the camera shake moving if the camera is currently shaking.
        if (_isShaking)
        {
            // A waypoint counts as reached within a fifth of the intensity, and each reached
            // waypoint uses up one shake.
            ShakeAxis.localPosition = Vector3.MoveTowards(ShakeAxis.localPosition, _nextShakePosition, Time.deltaTime * _shakeSpeed);

            // IF the shake needs to be finished ...
            if (Vector2.Distance(ShakeAxis.localPosition, _nextShakePosition) < (_shakeIntensity / 5f))
            {
                // Decrease the shake count.
                _shakeCount--;

                // IF the shake count hits zero, the camera shake is finished.
                if (_shakeCount <= 0)
                {
                    _isShaking = false;
                    // Resets exactly to the rest position captured in Start.
                    ShakeAxis.localPosition = new Vector3(_baseX, _baseY, ShakeAxis.localPosition.z);

                    // WHEN shaking has finished AND we are not currently moving, disable this script for performance reasons.
                    if (!IsMoving)
                    {
                        enabled = false;
                    }
                }

                // IF the camera shake should not move around anymore, determine the correct rest position.
                else if (_shakeCount <= 1)
                {
                    // The last shake heads back to rest. With shakes 3, the axis visits two random
                    // points, returns to rest, then stops.
                    _nextShakePosition = new Vector3(_baseX, _baseY, ShakeAxis.localPosition.z);
                }
                // OTHERWISE determine the next shake position.
                else
                {
                    DetermineNextShakePosition();
                }
            }
        }
    }

    public void Move(float x, float y, float speed = 0f)
    {
        // Use the specified 'speed' if set, otherwise use the 'MoveSpeed' variable.
        if (speed > 0)
        {
            _currentMoveSpeed = speed;
        }
        else
        {
            _currentMoveSpeed = MoveSpeed;
        }

        // The target is relative to this object's position but applied to MainAxis; z is kept.
        _newPosition = new Vector3(transform.position.x + x, transform.position.y + y, transform.position.z);
        IsMoving = true;

        // Make sure to enable the Update function for the script to execute.
        enabled = true;
    }

    /// <summary>
    /// Does not stop an ongoing Move, which keeps heading to its target.
    /// </summary>
    public void SetPosition(Vector2 position)
    {
        Vector3 pos = new Vector3(position.x, position.y, MainAxis.position.z);
        MainAxis.position = pos;
    }

    /// <summary>
    /// A shakes value of 0 or 1 makes one trip to a random point and then resets.
    /// </summary>
    public void Shake(float intensity, int shakes, float speed)
    {
        // Make sure to enable the Update function for the script to execute.
        enabled = true;

        _isShaking = true;
        _shakeCount = shakes;
        _shakeIntensity = intensity;
        _shakeSpeed = speed;

        DetermineNextShakePosition();
    }

    private void DetermineNextShakePosition()
    {
        // Offsets from the rest position are drawn within ±intensity on x and y; z stays unchanged.
        _nextShakePosition = new Vector3(_baseX + Random.Range(-_shakeIntensity, _shakeIntensity),
            _baseY + Random.Range(-_shakeIntensity, _shakeIntensity), ShakeAxis.localPosition.z);
    }
}
