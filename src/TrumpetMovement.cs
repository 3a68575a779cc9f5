/*
 * Animates a UI trumpet on enable: it spins a fixed angle each frame until it points into a stop
 * window, then pulses its scale with an easing curve for about two seconds. When player 2 is an AI
 * at the end score, the trumpet is raised by loseYPositionFix and uses other stop windows.
 * OnDisable undoes the rotation, flags and raise so the next enable starts the same way.
 */
using UnityEngine;

public class TrumpetMovement : MonoBehaviour {

	public float rotationSpeed = 6f;
	public float loseYPositionFix = 50f;

	public GameManager gameManager;

	public AnimationCurve easing;

	private RectTransform _transform;
	private bool rotating = true;
	private bool scaling = false;
	private float scaleSpeed = 4f;
	private float maxScale = 1.3f;
	private float minScale = 0.8f;

	private float scaleTimer = 0;

	private bool loseScreenUsed = false;

	void Awake() {
		_transform = GetComponent<RectTransform>();
	}

	void OnEnable() {
		// loseScreenUsed records the raise so that OnDisable lowers the trumpet only when it was
		// raised.
		if (gameManager.GetScore(2) >= gameManager.scoreToEndGame && gameManager.character2.GetComponent<CharacterController>().aiPlayer) {
			_transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + loseYPositionFix, transform.localPosition.z);
			loseScreenUsed = true;
		} else {
			loseScreenUsed = false;
		}
	}
	
	void Update () {
		float stopAngleMin = 30f;
		float stopAngleMax = 40f;
		float reverseStopAngleMin = 130f;
		float reverseStopAngleMax = 140f;

		// In this case the windows become 330–340 and 190–200 degrees.
		if (gameManager.GetScore(2) == gameManager.scoreToEndGame && gameManager.character2.GetComponent<CharacterController>().aiPlayer) {
			stopAngleMin = 330f;
			stopAngleMax = 340f;
			reverseStopAngleMin = 190f;
			reverseStopAngleMax = 200f;
		}

		if (rotating) {
			// localEulerAngles.z reads back in 0–360. From the -90 set in OnDisable (read as 270)
			// with speed 6, z reaches 36 after about 21 frames and stops. A step of 10 or more can
			// jump over a window.
			_transform.localEulerAngles = new Vector3(_transform.localEulerAngles.x, _transform.localEulerAngles.y, _transform.localEulerAngles.z + rotationSpeed);

			if (_transform.localEulerAngles.z > stopAngleMin && _transform.localEulerAngles.z < stopAngleMax && rotationSpeed > 0) {
				rotating = false;
				scaling = true;
			} else if (_transform.localEulerAngles.z > reverseStopAngleMin && _transform.localEulerAngles.z < reverseStopAngleMax && rotationSpeed < 0) {
				rotating = false;
				scaling = true;
			}
		}
		if (scaling) {
			// The curve is read at Time.time rather than scaleTimer, and its 0–1 range maps onto
			// 0.8–1.3.
			var scale = easing.Evaluate(Time.time*scaleSpeed) * (maxScale - minScale) + minScale;
			_transform.localScale = new Vector3(scale, scale, _transform.localScale.z);
			scaleTimer += Time.deltaTime;

			// After two seconds the last scale set stays in place.
			if (scaleTimer > 2) {
				scaling = false;
			}
		}
	}

	void OnDisable() {
		// -90 is the starting angle for the next spin.
		_transform.localEulerAngles = new Vector3(_transform.localEulerAngles.x, _transform.localEulerAngles.y, -90);
		rotating = true;
		scaling = false;
		scaleTimer = 0;

		if (loseScreenUsed) {
			_transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - loseYPositionFix, transform.localPosition.z);
		}
	}
}
