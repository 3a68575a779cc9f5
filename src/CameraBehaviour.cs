/*
 * Sets the orthographic camera size from the screen aspect ratio and the device model. Start runs
 * the calculation immediately and again at 1, 3 and 10 seconds, each time using the current Screen
 * dimensions.
 */
using UnityEngine;

public class CameraBehaviour : MonoBehaviour {
    private Camera cam;

    // Use this for initialization
    void Start ()
    {
        SetCameraSize();
        Invoke("SetCameraSize", 1f);
        Invoke("SetCameraSize", 3f);
        Invoke("SetCameraSize", 10f);
    }

    private void SetCameraSize()
    {
        cam = GetComponent<Camera>();

        float aspectRatio = (float)Screen.width / (float)Screen.height;

        // Debug builds take the model from Toolbox's debugDeviceModel; other builds read
        // SystemInfo.deviceModel.
        string deviceModel = Singleton<Toolbox>.Instance.debugDeviceModel;
        if (!Debug.isDebugBuild)
        {
            deviceModel = SystemInfo.deviceModel;
        }

        // The aspect test comes first, so a 4:3 screen (1.33) gets 120 whatever its model. Only
        // wider screens reach the model check.
        if (aspectRatio < 1.5f)
        {
            cam.orthographicSize = 120;
        }
        else if (deviceModel.Equals("iPhone10,3") || deviceModel.Equals("iPhone10,6")) // iPhone X
        {
            cam.orthographicSize = 80;
        } else
        {
            cam.orthographicSize = 99;
        }
    }
}
