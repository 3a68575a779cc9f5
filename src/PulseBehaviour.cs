/*
 * Makes a UI element pulse by setting its scale from an easing curve between minScale and
 * maxScale. Nothing changes until Pulse sets a direction flag. StopPulse clears both flags and
 * resets the scale to 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PulseBehaviour : MonoBehaviour
{
    public AnimationCurve easing;
    public float speed = 0.5f;
    public float maxScale = 1.05f;
    public float minScale = 0.95f;
    public float iPhoneXMaxScale = 1f;
    public float iPhoneXMinScale = 1f;
    public bool useiPhoneXScale;

    bool scalingUp;
    bool scalingDown;
    RectTransform _rectTransform;

    void Start()
    {
        _rectTransform = GetComponent<RectTransform>();

        // Debug builds use the Toolbox preview model and release builds use the real one; the two
        // listed models swap in their own scale range.
        string deviceModel = Toolbox.Instance.debugDeviceModel;
        if (!Debug.isDebugBuild)
        {
            deviceModel = SystemInfo.deviceModel;
        }

        if (useiPhoneXScale)
        {
            if (deviceModel.Equals("iPhone10,3") || deviceModel.Equals("iPhone10,6"))
            {
                maxScale = iPhoneXMaxScale;
                minScale = iPhoneXMinScale;
            }
        }
    }

    void Update()
    {
        // Scale is read from the curve over time rather than stepped: with the defaults, a curve
        // value of 0.5 gives 0.95 + 0.5 × 0.1 = 1.0.
        float smooth = easing.Evaluate(Time.time * speed) * (maxScale - minScale) + minScale;
        // The flags only decide whether the curve value is written; reaching maxScale switches to
        // scaling down, and reaching minScale switches back up.
        if (_rectTransform.localScale.x < maxScale && scalingUp)
        {
            _rectTransform.localScale = new Vector3(smooth, smooth, _rectTransform.localScale.z);
        }
        else if (_rectTransform.localScale.x >= maxScale)
        {
            scalingUp = false;
            scalingDown = true;
        }
        if (_rectTransform.localScale.x > minScale && scalingDown)
        {
            _rectTransform.localScale = new Vector3(smooth, smooth, _rectTransform.localScale.z);
        }
        else if (transform.localScale.x <= minScale)
        {
            scalingUp = true;
            scalingDown = false;
        }
    }

    public void Pulse()
    {
        scalingDown = true;
    }

    public void StopPulse()
    {
        scalingUp = false;
        scalingDown = false;

        // The transform is cached in Start, so this lookup covers a call made before Start has
        // run.
        if (_rectTransform == null)
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        _rectTransform.localScale = new Vector3(1, 1, 1);
    }
}
