/*
 * Plays a sprite flipbook on an image after random waits of up to ten seconds, hiding it with zero
 * scale between runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class SparkleAnimation : MonoBehaviour
{

	public Image targetImage;
	public Sprite[] frames;
	public float timeBetweenFrames = 0.5f;

	public float scale = 1f;

	private int currentFrame;
	private float timeElapsed;
	private float waitTime;

	// Use this for initialization
	void Start ()
	{
		waitTime = Random.value * 10;
		targetImage.GetComponent<RectTransform>().localScale = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update ()
	{
		timeElapsed += Time.deltaTime;
		// Frames advance only once the wait has run out. frames must not be empty, since a wrap
		// reads frames[0]. The first run begins on the image's own sprite.
		if (timeElapsed >= timeBetweenFrames && waitTime < 0) {
			currentFrame++;
			if (currentFrame >= frames.Length) {
				currentFrame = 0;
				targetImage.GetComponent<RectTransform>().localScale = Vector3.zero;
				waitTime = Random.value * 10;
			}

			targetImage.sprite = frames[currentFrame];
			timeElapsed = 0;
		}

		waitTime -= Time.deltaTime;
		// The image shows timeBetweenFrames before the wait ends (0.5 s early by default) and
		// stays visible while waitTime falls below zero.
		if (waitTime <= timeBetweenFrames) {
			targetImage.GetComponent<RectTransform>().localScale = new Vector3(scale, scale, scale);
		}
	}
}
