/*
 * Plays the executioner animation and the trapdoor sound, then opens the left or right hatch half
 * a second later through Invoke. CloseHatches closes both immediately.
 */
using UnityEngine;
using Fabric;

public class ExecutionerController : MonoBehaviour {
    public HatchController hatchControllerLeft;
    public HatchController hatchControllerRight;

    public BasicAnimation anim;

    // Use this for initialization
    void Start ()
    {
        // The animation stays paused until OpenHatch runs it once.
        anim.Pause();
    }

    public void OpenHatch(int hatchNumber)
    {
        anim.RunAnimOnce();
        EventManager.Instance.PostEvent("Trapdoor");

        // 1 selects the left hatch; any other number opens the right one.
        if (hatchNumber == 1)
        {
            Invoke("OpenLeftHatch", 0.5f);
        } else
        {
            Invoke("OpenRightHatch", 0.5f);
        }
    }

    void OpenLeftHatch()
    {
        hatchControllerLeft.OpenHatch();
    }

    void OpenRightHatch()
    {
        hatchControllerRight.OpenHatch();
    }

    public void CloseHatches()
    {
        hatchControllerLeft.CloseHatch();
        hatchControllerRight.CloseHatch();
    }
}
