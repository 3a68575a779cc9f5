/*
 * Drives a hatch and its lions. Start freezes every animation. OpenHatch puts the hatch collider
 * on layer 14, plays the hatch to frame 9 and starts the lions moving. CloseHatch reverses this
 * with layer 11, frame 0 and the lions moving down.
 */
using UnityEngine;

public class HatchController : MonoBehaviour
{
	public GameObject hatchPhysics;
	public BasicAnimation hatchAnim;
	public BasicAnimation[] lionAnims;
	
	// Start is called before the first frame update
	void Start()
    {
		hatchAnim.Pause();
		foreach (BasicAnimation lion in lionAnims) {
			lion.Pause();
		}
	}

	public void OpenHatch() {
		hatchPhysics.layer = 14;
		hatchAnim.RunAnimToFrame(9);
		foreach(BasicAnimation lion in lionAnims) {
			lion.UnPause();
			lion.GetComponent<LionBehaviour>().MoveUpAndDown();
		}
	}

	public void CloseHatch() {
		hatchPhysics.layer = 11;
		hatchAnim.RunAnimToFrame(0);
		foreach (BasicAnimation lion in lionAnims) {
			lion.Pause();
			lion.GetComponent<LionBehaviour>().MoveDown();
		}
	}
}
