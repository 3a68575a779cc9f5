using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Behaviour of the button banner that needs to move up and down
/// </summary>
public class PlankBehaviour : MonoBehaviour {


    /// <summary>
    /// Text that needs to be updated when the banner appears
    /// </summary>
    public Text text;


    /// <summary>
    /// Should the banner move down
    /// </summary>
    private bool moveDown;

    /// <summary>
    /// Should the banner move up
    /// </summary>
    private bool moveUp;

    /// <summary>
    /// Vector of the coordinates where the banner needs to stop when appearing (down)
    /// </summary>
    private Vector3 targetPositionDown;

    /// <summary>
    /// Vector of the coordinates where the banner needs to stop when disappearing (up)
    /// </summary>
    private Vector3 targetPositionUp;

    /// <summary>
    /// Timer that keeps track of how much time passed since the banner started updating
    /// </summary>
    private float timer;

    /// <summary>
    /// Speed of the movement
    /// </summary>
    public float speed = 10f;


    /// <summary>
    /// Debug builds read the model from Toolbox so a device can be simulated, while other builds
    /// use the real model. The aspect check runs first, so a ratio under 1.5 (1024x768 gives 1.33)
    /// gets 98 even on the two listed models. Those two models get 60 and every other device 75.
    /// </summary>
    void Start()
    {
        // Set the target position up (out of the screen and upper)
        targetPositionUp = new Vector3(0, 190, 0);

        // Calculate the device screen aspectRatio
        float screenAspectRatio = (float)Screen.width / (float)Screen.height;

        // Get the current device model
        string model = Singleton<Toolbox>.Instance.debugDeviceModel;

        // if this is not the debug build
        if (!UnityEngine.Debug.isDebugBuild)
        {
            // Use another device model variable
            model = SystemInfo.deviceModel;
        }

        // if the screen aspect ratio is smaller than 1.5
        if (screenAspectRatio < 1.5f)
        {
            // Set a specific target position (down and down)
            targetPositionDown = new Vector3(0, 98, 0);
        }
        // else if the game is launched on iPhone X
        else if (model.Equals("iPhone10,3") || model.Equals("iPhone10,6"))
        {
            // Set a specific y position because of the cutout
            targetPositionDown = new Vector3(0, 60, 0);
        }
        // else
        else
        {
            // Use original position
            targetPositionDown = new Vector3(0, 75, 0);
        }
    }


    /// <summary>
    /// Each frame moves by speed units regardless of deltaTime, so the slide rate follows the frame
    /// rate. Movement stops only after passing the target, so it can overshoot by up to speed. With
    /// speed 10, starting at 190 and heading for 75, it stops at 70. Down takes priority, so an up
    /// request waits until down ends.
    /// </summary>
    void Update () {
        // Increment the timer
        timer += Time.deltaTime;

        // if the banner needs to move down
        if (moveDown)
        {
            // Move it down using the transform
            transform.position = new Vector3(transform.position.x, transform.position.y - speed, transform.position.z);

            // if the current y position is smaller than the tagret y position
            if (transform.position.y < targetPositionDown.y)
            {
                // We dont need to move down anymore
                moveDown = false;
            }
        }
        else if (moveUp)
        {
            // Move it up using the transform
            transform.position = new Vector3(transform.position.x, transform.position.y + speed, transform.position.z);


            // if the current y position is higher than the tagret y position
            if (transform.position.y > targetPositionUp.y)
            {
                // We dont need to move up anymore
                moveUp = false;
            }
        }
    }


    /// <summary>
    /// Show animation on a banner
    /// </summary>
    public void MoveDown()
    {
        // Move the banner down
        moveDown = true;

        // Set a new text with the current match level + 1 (for stage text)
        text.text = "Stage " + (Singleton<Toolbox>.Instance.playerDataObject.matchLevel+1);
    }

    /// <summary>
    /// Close animation on a  banner
    /// </summary>
    public void MoveUp()
    {
        // Move the banner up
        moveUp = true;
    }
}
