/*
 * Shows a smoothed frame rate in a Text label, refreshed at most every 0.3 s and blank outside
 * debug builds.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
    public Text txt;
    float deltaTime = 0.0f;
    float timer = 0;

    void Update()
    {
        // A moving average: each frame moves deltaTime 10% toward the latest frame time, so 0.02
        // toward 0.03 gives 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        timer += Time.deltaTime;
    }

    void OnGUI()
    {
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        // The format shows only fps, with no decimals.
        string text = string.Format("FPS: {1:0.}", msec, fps);
        
        if (timer > 0.3f)
        {
            if (Debug.isDebugBuild)
            {
                txt.text = "" + text;
            }
            else
            {
                txt.text = "";
            }
            timer = 0f;
        }
    }
}
