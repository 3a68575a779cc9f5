/*
 * Plays a sprite array on spriteObj's SpriteRenderer, advancing one frame each time
 * timeBetweenFrames has elapsed, forwards or backwards, with wrap-around. RunAnimOnce plays until
 * the next wrap and then pauses on frame 0. RunAnimToFrame plays until a chosen frame is reached
 * and then holds it.
 */
using UnityEngine;

public class BasicAnimation : MonoBehaviour
{
    public GameObject spriteObj;
    public Sprite[] sprites;
    public float timeBetweenFrames = 0.1f;
    bool paused = false;
    int currentFrame;
    float timeElapsed;
    bool runAnimOnce;
    public bool runDirectionForwards = true;
    bool runToFrame;
    int frameToRun;

    void Update()
    {
        if (paused == true)
        {
            return;
        }

        // This check comes before advancing, so the target frame is shown first and the pause
        // happens on the following Update, leaving it on screen. A target outside the array is
        // never reached and the animation keeps looping.
        if (runToFrame == true && currentFrame == frameToRun)
        {
            paused = true;
            runToFrame = false;
            return;
        }

        timeElapsed += Time.deltaTime;
        if (timeElapsed >= timeBetweenFrames)
        {
            if (runDirectionForwards)
            {
                currentFrame += 1;
                // A single run ends at the wrap in either direction: Pause rewinds to frame 0,
                // which the assignment below then shows again.
                if (currentFrame >= sprites.Length)
                {
                    currentFrame = 0;
                    if (runAnimOnce == true)
                    {
                        Pause();
                    }
                }
            }
            else
            {
                currentFrame -= 1;
                if (currentFrame < 0)
                {
                    currentFrame = sprites.Length - 1;
                    if (runAnimOnce == true)
                    {
                        Pause();
                    }
                }
            }

            this.spriteObj.GetComponent<SpriteRenderer>().sprite = sprites[currentFrame];
            timeElapsed = 0f;
        }
    }

    /// <summary>
    /// Pausing always rewinds to frame 0 and shows it, and ends a single run. Requires at least
    /// one sprite.
    /// </summary>
    public void Pause()
    {
        paused = true;
        runAnimOnce = false;
        currentFrame = 0;
        timeElapsed = 0f;
        this.spriteObj.GetComponent<SpriteRenderer>().sprite = sprites[currentFrame];
    }

    public void UnPause()
    {
        paused = false;
    }

    /// <summary>
    /// Only moves the index; the sprite changes at the next frame step, which shows the
    /// neighbouring frame rather than this one.
    /// </summary>
    public void SetCurrentFrame(int frame)
    {
        currentFrame = frame;
    }
    public void RunAnimOnce()
    {
        runAnimOnce = true;
        UnPause();
    }

    public void RunAnimToFrame(int frameNumber)
    {
        runToFrame = true;
        frameToRun = frameNumber;
        UnPause();
    }
}
