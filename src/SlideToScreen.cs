/*
 * Slides a UI element between its starting local position and that position offset by distanceX
 * and distanceY, easing each frame's step with a curve; the two public methods pick the direction
 * and restart the curve.
 */
using UnityEngine;

public class SlideToScreen : MonoBehaviour
{
	public float speed;
	public float distanceX;
	public float distanceY;
	public AnimationCurve easing;

	private Vector3 targetPosition;
	private Vector3 startPosition;
	private bool moveToTarget;
	private bool moveToStartPosition;
	private RectTransform rt;

	private float timer;

	// Use this for initialization
	void Start () {
		rt = GetComponent<RectTransform>();
		startPosition = rt.localPosition;
		// Both end points are fixed here, so later changes to the distance fields have no effect.
		targetPosition = new Vector3(startPosition.x + distanceX, startPosition.y + distanceY, startPosition.z);
	}
	
	// Update is called once per frame
	void Update () {
		if (moveToTarget) {
			// The step is speed times the curve value at the elapsed time, in local units per
			// frame; at the end point MoveTowards holds the position while the flag stays set.
			var currentSpeed = easing.Evaluate(timer)*speed;
			rt.localPosition = Vector3.MoveTowards(rt.localPosition, targetPosition, currentSpeed);
			timer += Time.deltaTime;
		}
		if (moveToStartPosition) {
			var currentSpeed = easing.Evaluate(timer) * speed;
			rt.localPosition = Vector3.MoveTowards(rt.localPosition, startPosition, currentSpeed);
			timer += Time.deltaTime;
		}
	}

	public void MoveToTargetPosition() {
		moveToStartPosition = false;
		moveToTarget = true;
		// Resetting timer restarts the curve on each call.
		timer = 0;
	}

	public void MoveToStartPosition() {
	    moveToStartPosition = true;
		moveToTarget = false;
		timer = 0;
	}
}
