/*
 * Drives a spring-loaded boxing glove trap. Update keeps a timer that runs while a Ball-tagged or
 * layer-13 collider stays in the trigger, and it launches the glove once that timer passes 3
 * seconds. The glove then travels out by gloveMoveSpeed per frame and comes back at a third of
 * that speed, while the spring's x scale grows and shrinks with it. The trigger callbacks only set
 * foolOnTrigger; Update owns the timer and the three motion states (outward, returning, idle). Hit
 * and the end of the return stroke switch canHitFool on the glove's GloveBehaviour, so the glove
 * can only hit during a swing.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoxingBehaviour : MonoBehaviour {

    public GameObject glove;
    public GameObject spring;

    /// <summary>
    /// Set by the trigger callbacks. While it is true, Update adds frame time to timer; otherwise
    /// timer is reset, so the 3-second wait has to be continuous.
    /// </summary>
    private bool foolOnTrigger = false;
    private float timer;

    private bool gloveMoveRight = false;
    private bool gloveMoveLeft = false;

    public float gloveMaxX = -112f;
    public float gloveMinX = -139f;
    public float gloveMoveSpeed = 5f;

    public float scaleSpeed = 0.05f;
    public float springMinScale = 0.5f;

    public bool atLeftCorner = true; // set to false if boxing is at the right corner


	// Use this for initialization
	void Start () {
        timer = 0f;
        // Starts the glove at its rest x. The idle branch in Update also snaps it back there every
        // frame.
        glove.transform.position = new Vector3(gloveMinX, glove.transform.position.y, glove.transform.position.z);
	}
	
	// Update is called once per frame
	void Update () {

        if (foolOnTrigger)
        {
            timer += Time.deltaTime;
        } else
        {
            timer = 0f;
        }

        // After firing, the timer restarts at zero, so a ball that stays in the trigger is punched
        // again about every 3 seconds.
        if (timer > 3)
        {
            Hit();
            timer = 0f;
        }

        if (gloveMoveRight)
        {
            glove.transform.position = new Vector3(glove.transform.position.x + gloveMoveSpeed, glove.transform.position.y, glove.transform.position.z);

            spring.transform.localScale = new Vector3(spring.transform.localScale.x + scaleSpeed, 1, 1);

            // atLeftCorner only flips the comparisons that end each stroke.
            if (atLeftCorner)
            {
                if (glove.transform.position.x > gloveMaxX)
                {
                    gloveMoveRight = false;
                    gloveMoveLeft = true;
                }
            } else
            {
                if (glove.transform.position.x < gloveMaxX)
                {
                    gloveMoveRight = false;
                    gloveMoveLeft = true;
                }
            }
            
        } else if (gloveMoveLeft) // then it's only going to move left
        {
            // The return stroke runs at one third of the outward rates. With the defaults the
            // glove moves back 5/3 ≈ 1.67 units and the spring shrinks by 0.05/3 each frame.
            glove.transform.position = new Vector3(glove.transform.position.x - (gloveMoveSpeed / 3), glove.transform.position.y, glove.transform.position.z);

            spring.transform.localScale = new Vector3(spring.transform.localScale.x - (scaleSpeed / 3), 1, 1);

            if (atLeftCorner)
            {
                if (glove.transform.position.x < gloveMinX)
                {
                    gloveMoveRight = false;
                    gloveMoveLeft = false;
                    glove.GetComponent<GloveBehaviour>().canHitFool = false;
                }
            } else
            {
                if (glove.transform.position.x > gloveMinX)
                {
                    gloveMoveRight = false;
                    gloveMoveLeft = false;
                    glove.GetComponent<GloveBehaviour>().canHitFool = false;
                }
            }
            
        } else // then it's idling
        {
            // Idle pins the spring and glove to their rest values every frame, which also absorbs
            // any overshoot past gloveMinX at the end of the return stroke.
            spring.transform.localScale = new Vector3(springMinScale, 1, 1);
            glove.transform.position = new Vector3(gloveMinX, glove.transform.position.y, glove.transform.position.z);
        }
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        // Either the Ball tag or layer 13 counts as a target.
        if (other.tag.Equals("Ball") || other.gameObject.layer == 13)
        {
            foolOnTrigger = true;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag.Equals("Ball") || other.gameObject.layer == 13)
        {
            foolOnTrigger = false;
        }
    }

    /// <summary>
    /// Stay sets the flag back to true if an Exit from a second overlapping collider has cleared
    /// it.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag.Equals("Ball") || other.gameObject.layer == 13)
        {
            foolOnTrigger = true;
        }
    }

    /// <summary>
    /// Starts the outward stroke and arms the glove. The return branch in Update disarms it once
    /// the glove is back past gloveMinX.
    /// </summary>
    private void Hit()
    {
        gloveMoveRight = true;
        glove.GetComponent<GloveBehaviour>().canHitFool = true;
    }
}
