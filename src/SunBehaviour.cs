/*
 * Moves the sun and the moon sideways each frame and vertically in opposite directions, wrapping
 * both from rightEdge back to leftEdge. Which side of x = 0 the sun is on picks the phase. To the
 * right, the sun sinks and the rays, sky and mountains dim; to the left, it rises and they
 * brighten. The directional light's colour drifts by a fixed step each frame and is clamped per
 * channel between two colours.
 */
using UnityEngine;

public class SunBehaviour : MonoBehaviour
{
	public Light directionalLight;
	public GameObject lightRays;
	private SpriteRenderer lightRaysRenderer;
	public SpriteRenderer sky;
	public SpriteRenderer mountainsBack;
	public SpriteRenderer mountainsFront;
	public GameObject moon;

	public float speedX;
	public float speedY;
	public float lowPosY;
	public float highPosY;
	public float leftEdge;
	public float rightEdge;

	// Use this for initialization
	void Start()
	{
		lightRaysRenderer = lightRays.GetComponent<SpriteRenderer>();
	}

	// Update is called once per frame
	void Update()
	{
		// Position changes scale with deltaTime, unlike the colour steps below, which are applied
		// once per frame.
		transform.position = new Vector3(transform.position.x + Time.deltaTime * speedX, transform.position.y + Time.deltaTime * speedY, transform.position.z);
		// The moon uses -speedY, so it rises while the sun sinks.
		moon.transform.position = new Vector3(moon.transform.position.x + Time.deltaTime * speedX, moon.transform.position.y + Time.deltaTime * -speedY, moon.transform.position.z);

		// Only x is reset on a wrap; y carries over.
		if (transform.position.x > rightEdge) {
			transform.position = new Vector3(leftEdge, transform.position.y, transform.position.z);
		}
		if (moon.transform.position.x > rightEdge) {
			moon.transform.position = new Vector3(leftEdge, moon.transform.position.y, moon.transform.position.z);
		}

		// Each value is the byte in its trailing comment divided by 255, e.g. 121 / 255 = 0.4745.
		float minColR = 0.4745098f;	//121
		float minColG = 0.50980395f;//130
		float minColB = 0.5882353f;	//150

		float maxColR = 0.81960785f;//209
		float maxColG = 0.7254902f;	//185
		float maxColB = 0.64705884f;//165

		float redStep = 0.0002f;
		float greenStep = 0.0002f;
		float blueStep = 0.0002f;

		float raysAlphaStep = 0.0004f;

		float skyBrightness = 0.0003f;
		float mountainsBrightness = 0.00025f;


		// A speedY sign set in these branches takes effect on the next frame's move. At exactly x
		// = 0 neither branch runs, so the light steps stay positive and speedY keeps its sign.
		if (transform.position.x > 0) {
			redStep = -Mathf.Abs(redStep);
			greenStep = -Mathf.Abs(greenStep);
			blueStep = -Mathf.Abs(blueStep);
			speedY = -Mathf.Abs(speedY);

			// Ray alpha falls 0.0004 per frame but stops above 0.3, and the ray colour is set back
			// to white on each change.
			if (lightRaysRenderer.color.a - raysAlphaStep > 0.3f) {
				lightRaysRenderer.color = new Color(1f, 1f, 1f, lightRaysRenderer.color.a - raysAlphaStep);
			}
			// Only red is tested, while all three channels shift by the same amount; the
			// three-argument Color constructor also sets alpha to 1.
			if (sky.color.r - skyBrightness > 0.0f) {
				sky.color = new Color(sky.color.r - skyBrightness, sky.color.g - skyBrightness, sky.color.b - skyBrightness);
			}
			if (mountainsBack.color.r - mountainsBrightness > 0.0f) {
				mountainsBack.color = new Color(mountainsBack.color.r - mountainsBrightness, mountainsBack.color.g - mountainsBrightness, mountainsBack.color.b - mountainsBrightness);
			}
			if (mountainsFront.color.r - mountainsBrightness > 0.0f) {
				mountainsFront.color = new Color(mountainsFront.color.r - mountainsBrightness, mountainsFront.color.g - mountainsBrightness, mountainsFront.color.b - mountainsBrightness);
			}
		}
		else if (transform.position.x < 0) {
			redStep = Mathf.Abs(redStep);
			greenStep = Mathf.Abs(greenStep);
			blueStep = Mathf.Abs(blueStep);
			speedY = Mathf.Abs(speedY);

			if (lightRaysRenderer.color.a + raysAlphaStep < 1.0f) {
				lightRaysRenderer.color = new Color(1f, 1f, 1f, lightRaysRenderer.color.a + raysAlphaStep);
			}
			if (sky.color.r + skyBrightness < 1.0f) {
				sky.color = new Color(sky.color.r + skyBrightness, sky.color.g + skyBrightness, sky.color.b + skyBrightness);
			}
			if (mountainsBack.color.r + skyBrightness < 1.0f) {
				mountainsBack.color = new Color(mountainsBack.color.r + skyBrightness, mountainsBack.color.g + skyBrightness, mountainsBack.color.b + skyBrightness);
			}
			if (mountainsFront.color.r + skyBrightness < 1.0f) {
				mountainsFront.color = new Color(mountainsFront.color.r + skyBrightness, mountainsFront.color.g + skyBrightness, mountainsFront.color.b + skyBrightness);
			}
		} 

		// The step is added first and the clamps below then keep each channel in range; going from
		// minColR to maxColR at 0.0002 per frame takes about 1725 frames.
		directionalLight.color = new Color(directionalLight.color.r + redStep, directionalLight.color.g + greenStep, directionalLight.color.b + blueStep);

		// Each channel is clamped in turn, and each clamp assigns a whole new colour that keeps
		// the other two channels.
		if (directionalLight.color.r > maxColR) {
			directionalLight.color = new Color(maxColR, directionalLight.color.g, directionalLight.color.b);
		} else if (directionalLight.color.r < minColR) {
			directionalLight.color = new Color(minColR, directionalLight.color.g, directionalLight.color.b);
		}

		if (directionalLight.color.g > maxColG) {
			directionalLight.color = new Color(directionalLight.color.r, maxColG, directionalLight.color.b);
		} else if (directionalLight.color.g < minColG) {
			directionalLight.color = new Color(directionalLight.color.r, minColG, directionalLight.color.b);
		}

		if (directionalLight.color.b > maxColB) {
			directionalLight.color = new Color(directionalLight.color.r, directionalLight.color.g, maxColB);
		} else if (directionalLight.color.b < minColB) {
			directionalLight.color = new Color(directionalLight.color.r, directionalLight.color.g, minColB);
		}
	}
}
