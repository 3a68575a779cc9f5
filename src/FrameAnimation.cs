/*
 * Plays sprite-frame animations for a character on one or two SpriteRenderers, advancing frames on
 * a countdown timer once per physics step. Start loads each BaseAnimation's frames and makes the
 * first one current; NextFrame then steps and wraps the frame index and copies the frame to both
 * renderers. ChangeAnimationTo and RollAnimationOnce switch clips, and the latter returns to
 * "idle" after one full loop. While "walk" plays, each frame change posts a Fabric event chosen by
 * playerNumber.
 */
using UnityEngine;

public class FrameAnimation : MonoBehaviour
{
    public string characterName;
    public BaseAnimation[] animations;
    private BaseAnimation currentAnimation;
    public GameObject image;
    public GameObject alternativeImage;
	public int playerNumber = 1;
    
	private Sprite currentFrame;
	private int currentFrameNumber;
    [HideInInspector]
    public string currentAnimationName;
	private float timer;

    private bool rollAnimationOnce;

    void Start()
    {
        //Load frames
        for (int i = 0; i < animations.Length; i++)
        {
            animations[i].LoadFrames(characterName);
        }
        //Setup current frame
        currentAnimation = animations[0];
		// currentFrameNumber is still its default 0 here, and the array must hold at least one
		// animation.
		currentFrame = currentAnimation.sprites[currentFrameNumber];
		timer = currentAnimation.timeBetweenFrames;
    }

    public void NextFrame()
    {

    	// Called from FixedUpdate, where Unity's Time.deltaTime gives the fixed step.
    	timer -= Time.deltaTime;
		if(timer > 0)
			return;
        currentFrameNumber += 1;
        timer = currentAnimation.timeBetweenFrames;
        
        // With 4 sprites, index 3 becomes 4, which exceeds 3, so it wraps to 0.
        if(currentFrameNumber > currentAnimation.sprites.Length-1)
        {
            currentFrameNumber = 0;
            // ChangeAnimationTo also resets the index to 0, so the line below shows idle's first
            // frame.
            if(rollAnimationOnce)
            {
                rollAnimationOnce = false;
                ChangeAnimationTo("idle");
            }
        }
        currentFrame = currentAnimation.sprites[currentFrameNumber];
        image.GetComponent<SpriteRenderer>().sprite = currentFrame;
        if(alternativeImage != null)
            alternativeImage.GetComponent<SpriteRenderer>().sprite = currentFrame;
        if(currentAnimationName.Equals("walk"))
        {
			if(playerNumber == 1)
	            Fabric.EventManager.Instance.PostEvent("Player1/Fs");
			else
				Fabric.EventManager.Instance.PostEvent("Player2/Fs");
        }
    }

    /// <summary>
    /// When no name matches, the current animation, frame and timer stay unchanged.
    /// </summary>
    public void ChangeAnimationTo(string name)
    {
        for (int i = 0; i < animations.Length; i++)
        {
            if (animations[i].animationName.Equals(name))
            {
                currentAnimation = animations[i];
                currentFrameNumber = 0;
                currentAnimationName = name;
                break;
            }
        }
    }

    public void SetImageDirection(int direction)
    {
        // Zero counts as unflipped.
        if (direction < 0)
        {
            image.GetComponent<SpriteRenderer>().flipX = true;
            if(alternativeImage != null)
                alternativeImage.GetComponent<SpriteRenderer>().flipX = true;
        }
        else
        {
            image.GetComponent<SpriteRenderer>().flipX = false;
            if(alternativeImage != null)
                alternativeImage.GetComponent<SpriteRenderer>().flipX = false;
        }
    }

    public void RollAnimationOnce(string name)
    {
        // Repeating a one-shot request for the clip already in progress does not restart it.
        if(rollAnimationOnce && name.Equals(currentAnimationName))
        {
            return;
        }
        //Current animation returns to idle once it is over.
        ChangeAnimationTo(name);
        rollAnimationOnce = true;
    }

    private void FixedUpdate()
    {
        NextFrame();
    }

}
