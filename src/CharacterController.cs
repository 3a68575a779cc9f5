/*
 * Runs a physics-driven fighter. FixedUpdate gathers input from three sources: button events via
 * EventSent, keyboard axes, or the public input fields when aiPlayer is set. It clamps that input,
 * applies walk force, caps horizontal speed, pushes a held variable-height jump, and starts an
 * attack when the jump input falls. The collision callbacks track grounded and onItem and fire
 * kicks, while OnTriggerStay2D applies attack impulses to balls, items and the opposing player,
 * stunning the opponent. A change of facing swaps the active hit and kick areas, mirrors the
 * sprite and flips the shoulder motor signs. FixedUpdate also types out a timed speech bubble.
 */
using UnityEngine;
using Fabric;
using UnityEngine.UI;

public class CharacterController : MonoBehaviour
{
    public GameObject hitAreaRight;
    public GameObject hitAreaLeft;
    public GameObject kickAreaRight;
    public GameObject kickAreaLeft;

    /// <summary>
    /// Used as the suffix for input axis names ("Horizontal" + playerTag). It is also compared with
    /// "P1"/"P2" to decide which tagged collider counts as the opponent.
    /// </summary>
    public string playerTag;

    public bool aiPlayer = false;
    public bool useKeyboard = false;

    public Vector2 startingPosition;

    public HingeJoint2D[] shoulderJoints;

    private Rigidbody2D rb2d = null;

    public float walkForce = 200000f;
    private float maxVelocity = 100f;
    public float originalJumpForce = 1000000f;
    /// <summary>
    /// The current per-step jump force. It shrinks geometrically while the jump is pushed and is
    /// reset to originalJumpForce on release.
    /// </summary>
    private float jumpForce;
    private float jumpTimer;

    private bool grounded = true;
    private bool onItem = false;
    private bool attacked = false;
    [HideInInspector]
    public bool jumped = false;
    private float attackTimer = 0f;
    /// <summary>
    /// An attack lasts attackWaitTime. Hits only register once attackTimer has dropped to
    /// attackWaitTime - attackDelay = 0.3, which is after the first 0.2 s of the swing.
    /// </summary>
    private float attackWaitTime = 0.5f;
    private float attackDelay = 0.2f;
    private bool facingRight = true;
    /// <summary>
    /// Per-attack guards, so one swing hits a ball or item once and the opponent once. Both are
    /// cleared when attackTimer runs out.
    /// </summary>
    private bool alreadyHitBall;
    private bool alreadyHitOpponent;
    private float hitForce = 100000f;
    private bool kicked = false;
    private float kickForce = 3000f;
    /// <summary>
    /// Counts down every step. While kicked is true, the idle and walk animation switches are held
    /// off until the timer reaches zero.
    /// </summary>
    private float kickTimer = 0.5f;
    private bool buttonMoveLeftDown;
    private bool buttonMoveRightDown;
    private bool buttonJumpDown;
    public float hatchPositionX;
    private bool walkToHatch;
    [HideInInspector]
    public bool stunned = false;
    [HideInInspector]
    public float stunTimer = 0f;
    /// <summary>
    /// The amount on-screen buttons add to an input per step. At 0.058, a held button reaches the
    /// ±1 clamp after about 18 steps.
    /// </summary>
    private float movementSpeed = 0.058f;

    [HideInInspector]
    public float horizontalInput;
    [HideInInspector]
    public float verticalInput;
    /// <summary>
    /// The previous step's verticalInput. A rise drives the jump; a fall ends the jump and triggers
    /// an attack.
    /// </summary>
    private float lastVerticalInput;

    public FrameAnimation frameAnimation;

    public GameObject speechBubble;
    public Text speechBubbleText;
    /// <summary>
    /// The full text being typed. letterIndex counts the characters shown so far, and letterTimer
    /// counts down to the next one.
    /// </summary>
    string speechBubbleString = string.Empty;
    bool isSpeaking = false;
    float letterTimer = 0f;
    int letterIndex = 0;

    public string androidLeaderboardID = string.Empty;

    void Awake()
    {
        rb2d = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        // Copying the value here and restoring it on release makes each jump's tapering restart
        // from the inspector value.
        jumpForce = originalJumpForce;
    }

    void FixedUpdate()
    {
        if (!aiPlayer) // get the input here
        {
            // Left wins over right if both buttons are held. Releasing both lets HorizontalInput
            // ease the value back toward zero.
            if (buttonMoveLeftDown)
            {
                HorizontalInput(-movementSpeed);
            } else if (buttonMoveRightDown)
            {
                HorizontalInput(movementSpeed);
            } else
            {
                HorizontalInput(0);
            }

            if (buttonJumpDown)
            {
                VerticalInput(movementSpeed);
            } else
            {
                VerticalInput(0);
            }

            // When enabled, the keyboard axes replace the button-derived values entirely for this
            // step.
            if (useKeyboard)
            {
                horizontalInput = Input.GetAxis("Horizontal" + playerTag);
                verticalInput = Input.GetAxis("Vertical" + playerTag);
 
            }
            
        }
        
        // The hatch walk overrides all input. It steers toward hatchPositionX with a ±5 dead zone:
        // at hatch + 8 the input is -1, at hatch + 3 it is 0. Jumping is disabled.
        if (walkToHatch)
        {
            if (transform.position.x > hatchPositionX + 5)
            {
                horizontalInput = -1;
            } else if (transform.position.x < hatchPositionX - 5)
            {
                horizontalInput = 1;
            } else
            {
                horizontalInput = 0;
            }

            verticalInput = 0;
        }

        if (horizontalInput > 1)
        {
            horizontalInput = 1;
        } else if (horizontalInput < -1)
        {
            horizontalInput = -1;
        }

        // Vertical input is clamped to 0..1. The jump logic depends only on whether it rises or
        // falls between steps.
        if (verticalInput > 1)
        {
            verticalInput = 1;
        } else if (verticalInput < 0)
        {
            verticalInput = 0;
        }

        // Zeroing the vertical input here can trip the release branch below. That branch resets
        // the jump but skips Attack while stunned is still true.
        if (stunned)
        {
            verticalInput = 0;
            horizontalInput = 0;

            stunTimer -= Time.fixedDeltaTime;
            if (stunTimer <= 0f)
            {
                stunTimer = 0f;
                stunned = false;
            }
        }

        // moving
        rb2d.AddForce((Vector2.right * walkForce) * horizontalInput);

        // Input within ±0.01 counts as idle. Attack, kick and stun animations are left alone until
        // those states end.
        if (grounded)
        {
            if (horizontalInput > -0.01f && horizontalInput < 0.01f && !frameAnimation.currentAnimationName.Equals("idle") && !attacked && !kicked && !stunned)
            {
                frameAnimation.ChangeAnimationTo("idle");
            }
            else if (horizontalInput < -0.01f || horizontalInput > 0.01f)
            {
                if (!frameAnimation.currentAnimationName.Equals("walk") && !attacked && !kicked && !stunned)
                {
                    frameAnimation.ChangeAnimationTo("walk");
                }
            }

            // Being grounded clears jumped every step, so a new rise of vertical input can start a
            // jump.
            jumpTimer = 0;
            jumped = false;
        }

        // Standing on an Item gets the same idle/walk choice, because OnCollisionStay2D sets only
        // onItem for Item contacts.
        if (onItem)
        {
            if (horizontalInput > -0.01f && horizontalInput < 0.01f && !frameAnimation.currentAnimationName.Equals("idle") && !attacked && !kicked && !stunned)
            {
                frameAnimation.ChangeAnimationTo("idle");
            }
            else if (horizontalInput < -0.01f || horizontalInput > 0.01f)
            {
                if (!frameAnimation.currentAnimationName.Equals("walk") && !attacked && !kicked && !stunned)
                {
                    frameAnimation.ChangeAnimationTo("walk");
                }
            }
        }

        // face left or right
        if (horizontalInput > 0.01f)
        {
            // Facing follows the sign of the input. The enable methods only act when the direction
            // actually changes.
            EnableRightCollisions();
        }
        else if (horizontalInput < -0.01f)
        {
            EnableLeftCollisions();
        }

        // cap velocity
        if (rb2d.velocity.x > maxVelocity || rb2d.velocity.x < -maxVelocity)
        {
            float orientation = 1;
            if (rb2d.velocity.x < 0)
            {
                orientation = -1;
            }

            rb2d.velocity = new Vector2(maxVelocity * orientation, rb2d.velocity.y);
        }

        // jumping
        if (verticalInput > lastVerticalInput && !jumped)
        {
            rb2d.AddForce(Vector2.up * jumpForce);
            jumpTimer += Time.fixedDeltaTime;

            jumpForce *= jumpForceReductionFactor;
            jumpForceReductionFactor -= 0.04f; // reduction is getting smaller
            frameAnimation.RollAnimationOnce("jump");
            EventManager.Instance.PostEvent("Player/Jump", gameObject);

            // Shoulder motors run only while the jump is being pushed and are switched off on
            // release.
            for (int i = 0; i < shoulderJoints.Length; i++)
            {
                shoulderJoints[i].useMotor = true;
            }
        }

        // Any fall in vertical input counts as a release. It sets jumped with a 0.7 s timer, which
        // blocks a new jump until the timer expires or the player lands. It also resets the force
        // and its reduction factor, and starts an attack if none is running.
        if (verticalInput < lastVerticalInput)
        {
            jumpTimer = jumpTimerMax;
            jumped = true;
            jumpForce = originalJumpForce;
            jumpForceReductionFactor = jumpForceOriginalReductionFactor;

            if (!attacked && !stunned)
            {
                Attack();
            }

            for (int i = 0; i < shoulderJoints.Length; i++)
            {
                shoulderJoints[i].useMotor = false;
            }
        }

        if (jumped)
        {
            jumpTimer -= Time.fixedDeltaTime;

            if (jumpTimer <= 0)
            {
                jumped = false;
                jumpTimer = 0;
            }
        }

        // The attack, kick and letter timers count down every step regardless of state. The attack
        // state and the hit guards clear when attackTimer reaches zero.
        attackTimer -= Time.fixedDeltaTime;

        if (attackTimer <= 0)
        {
            attacked = false;
            alreadyHitBall = false;
            alreadyHitOpponent = false;
        }

        kickTimer -= Time.fixedDeltaTime;

        if (kickTimer <= 0)
        {
            kicked = false;
        }

        letterTimer -= Time.fixedDeltaTime;

        // Types one character every 0.04 s. After the last character, letterTimer keeps falling,
        // and the bubble hides once it passes -1.5, about 1.54 s later.
        if (isSpeaking && letterTimer <= 0f && letterIndex < speechBubbleString.Length)
        {
            speechBubbleText.text += speechBubbleString[letterIndex];
            letterTimer = 0.04f;
            letterIndex += 1;
        } else if (letterIndex >= speechBubbleString.Length && isSpeaking && letterTimer < -1.5f)
        {
            HideSpeechBubble();
        }

        // Stored last, so the next step can compare against it to detect a rise or fall.
        lastVerticalInput = verticalInput;
    }

    /// <summary>
    /// Makes each shoulder motor's speed positive when facing right or negative when facing left,
    /// keeping the magnitude and max torque, and switches the motor off. JointMotor2D is a struct,
    /// so a new value is built and assigned back to the joint.
    /// </summary>
    void SetJointRotationDirections(bool right)
    {
        if (right)
        {
            for (int i = 0; i < shoulderJoints.Length; i++)
            {
                if (shoulderJoints[i].motor.motorSpeed < 0)
                {
                    JointMotor2D motor = new JointMotor2D();

                    motor.motorSpeed = Mathf.Abs(shoulderJoints[i].motor.motorSpeed);
                    motor.maxMotorTorque = shoulderJoints[i].motor.maxMotorTorque;

                    shoulderJoints[i].motor = motor;
                    shoulderJoints[i].useMotor = false;
                }
            }
        }
        else
        {
            for (int i = 0; i < shoulderJoints.Length; i++)
            {
                if (shoulderJoints[i].motor.motorSpeed > 0)
                {
                    JointMotor2D motor = new JointMotor2D();

                    motor.motorSpeed = Mathf.Abs(shoulderJoints[i].motor.motorSpeed) * -1;
                    motor.maxMotorTorque = shoulderJoints[i].motor.maxMotorTorque;

                    shoulderJoints[i].motor = motor;
                    shoulderJoints[i].useMotor = false;
                }
            }
        }
    }

    public void Speak(string textToSpeak)
    {
        if (speechBubble == null) { return; }

        // A bubble still showing is cleared, so the new text types from its start.
        HideSpeechBubble();
        speechBubble.SetActive(true);
        isSpeaking = true;
        // Nothing is shown here; FixedUpdate types the text starting from letterIndex 0.
        speechBubbleString = textToSpeak;
    }

    /// <summary>
    /// Resets the typing state and clears both the pending and the shown text.
    /// </summary>
    void HideSpeechBubble()
    {
        if (speechBubble == null) { return; }

        isSpeaking = false;
        speechBubble.SetActive(false);

        letterIndex = 0;
        letterTimer = 0f;

        speechBubbleString = string.Empty;
        speechBubbleText.text = string.Empty;
    }

    /// <summary>
    /// Receives UI button event names. Each down/up pair only sets a held flag, which FixedUpdate
    /// turns into ramped input. Unknown names change nothing.
    /// </summary>
    public void EventSent(string name)
    {
        if (name.Equals("moveLeftDown"))
        {
            buttonMoveLeftDown = true;
        } else if (name.Equals("moveLeftUp")) {
            buttonMoveLeftDown = false;
        }

        if (name.Equals("moveRightDown"))
        {
            buttonMoveRightDown = true;
        } else if (name.Equals("moveRightUp")) {
            buttonMoveRightDown = false;
        }

        if (name.Equals("jumpDown"))
        {
            buttonJumpDown = true;
        } else if (name.Equals("jumpUp")) {
            buttonJumpDown = false;
        }
    }

    /// <summary>
    /// Ramps horizontalInput by the given step. Reversing direction drops the value to zero first.
    /// A zero step decays it by movementSpeed without crossing zero, for example 0.1 → 0.042 → 0.
    /// </summary>
    public void HorizontalInput(float addition)
    {
        // prevent left right jittering by cancelling left right joystick at the same time
        if ((horizontalInput > 0 && addition < 0) || (horizontalInput < 0 && addition > 0))
        {
            horizontalInput = 0;
        }

        if (addition == 0 && horizontalInput < 0) // smooth stop to left
        {
            horizontalInput += movementSpeed;

            if (horizontalInput > 0)
            {
                horizontalInput = 0;
            }
        }
        else if (addition == 0 && horizontalInput > 0) // smooth stop to right
        {
            horizontalInput -= movementSpeed;

            if (horizontalInput < 0)
            {
                horizontalInput = 0;
            }
        }

        horizontalInput += addition;
    }

    /// <summary>
    /// With a zero step, the value drops by movementSpeed per call, and FixedUpdate's clamp stops
    /// it at 0. The jump code reads that drop as a release.
    /// </summary>
    public void VerticalInput(float addition)
    {
        verticalInput += addition;

        if (addition == 0 && verticalInput > 0) // smooth input for up
        {
            verticalInput -= movementSpeed;
        }
    }

    /// <summary>
    /// Moves to startingPosition and zeroes linear velocity. Angular velocity and the input and
    /// jump state are left unchanged.
    /// </summary>
    public void MoveToStartingPosition()
    {
        transform.position = startingPosition;
        rb2d.velocity = Vector2.zero;
    }

    /// <summary>
    /// Acts only when turning from right to left. hitAreaRight's active state is what Kick, the
    /// attack hits and HitOpponent read as the facing direction.
    /// </summary>
    void EnableLeftCollisions()
    {
        if (facingRight)
        {
            facingRight = false;
            hitAreaLeft.SetActive(true);
            hitAreaRight.SetActive(false);
            kickAreaLeft.SetActive(true);
            kickAreaRight.SetActive(false);
            frameAnimation.SetImageDirection(-1);
            SetJointRotationDirections(false);
        }
    }

    void EnableRightCollisions()
    {
        if (!facingRight)
        {
            facingRight = true;
            hitAreaRight.SetActive(true);
            hitAreaLeft.SetActive(false);
            kickAreaRight.SetActive(true);
            kickAreaLeft.SetActive(false);
            frameAnimation.SetImageDirection(1);
            SetJointRotationDirections(true);
        }
    }

    private float jumpTimerMax = 0.7f;
    private float jumpForceOriginalReductionFactor = 0.9f;
    private float jumpForceReductionFactor = 0.9f;

    /// <summary>
    /// Opens a 0.5 s attack window. Hits land in OnTriggerStay2D only after the first attackDelay
    /// of it.
    /// </summary>
    void Attack()
    {
        attacked = true;
        attackTimer = attackWaitTime;
        frameAnimation.RollAnimationOnce("attack");
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // Ground contacts return here, and Item contacts go on to the kick checks below. The
        // landing sound needs a jump in progress.
        if (coll.gameObject.tag.Equals("Ground") || coll.gameObject.tag.Equals("Item"))
        {
            if (!grounded && jumped)
            {
                EventManager.Instance.PostEvent("Player/Landing/Normal", gameObject);
            }

            grounded = true;
            if (coll.gameObject.tag.Equals("Ground")) { return; }
        }
        else if (coll.gameObject.tag.Equals("Ball") && !grounded)
        {
            // Landing on a Ball from above while airborne plays its own landing sound but does not
            // set grounded.
            if (gameObject.transform.position.y > coll.gameObject.transform.position.y)
            {
                EventManager.Instance.PostEvent("Player/Landing/Fool", gameObject);
            }
        }

        // Each contact is checked separately: a KickArea collider meeting a Ball or Item collider
        // while grounded, not attacking and not stunned. Several matching contacts in one
        // collision each trigger a kick.
        for (int i = 0; i < coll.contacts.Length; i++)
        {
            // jump kick ball
            if (coll.contacts[i].otherCollider.tag.Equals("KickArea") && coll.contacts[i].collider.tag.Equals("Ball") && !attacked && !stunned && grounded)
            {
                Kick(coll);
                EventManager.Instance.PostEvent("Hit/Kick", gameObject);
            }
            else if (coll.contacts[i].otherCollider.tag.Equals("KickArea") && coll.contacts[i].collider.tag.Equals("Item") && !attacked && !stunned && grounded)
            {
                Kick(coll);
                EventManager.Instance.PostEvent("Hit/Kick", gameObject);
            }
        }
    }

    /// <summary>
    /// Stops the kicked body and any child rigidbodies, then applies an impulse of (±0.5, 0.7) ×
    /// 3000 = (±1500, 2100) toward the facing side. kicked then holds off idle and walk animations
    /// for 0.5 s.
    /// </summary>
    void Kick(Collision2D coll)
    {
        float direction = 0.5f;
        if (!hitAreaRight.activeInHierarchy)
        {
            direction = -0.5f;
        }

        coll.collider.attachedRigidbody.velocity = Vector2.zero;
        foreach (Transform child in coll.collider.transform)
        {
            Rigidbody2D rb2D = child.gameObject.GetComponent<Rigidbody2D>();
            if (rb2D == null)
            {
                continue;
            }

            rb2D.velocity = Vector2.zero;
            rb2D.angularVelocity = 0;
        }
        coll.collider.attachedRigidbody.AddForce(new Vector2(direction, 0.7f) * kickForce, ForceMode2D.Impulse);

        frameAnimation.RollAnimationOnce("kick");
        kicked = true;
        kickTimer = 0.5f;
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.tag.Equals("Ground"))
        {
            grounded = true;
        } else if (collision.gameObject.tag.Equals("Item"))
        {
            onItem = true;
        }
    }

    /// <summary>
    /// Leaving an Item also clears grounded even if a Ground contact remains; the next Ground stay
    /// sets it again.
    /// </summary>
    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag.Equals("Ground"))
        {
            grounded = false;
        }
        else if (collision.gameObject.tag.Equals("Item"))
        {
            onItem = false;
            grounded = false;
        }
    }

    void OnTriggerStay2D(Collider2D collider)
    {
        // Ball or item: one hit at most per attack. The lift is attackTimer + 0.08, so a hit at
        // 0.3 gives (±50000, 38000) and later hits fly flatter.
        if (attacked && attackTimer <= (attackWaitTime - attackDelay) && !alreadyHitBall && collider.tag.Equals("Ball") && !stunned)
        {
            // Determine direction based on the active hit area
            float direction = 0.5f;
            if (!hitAreaRight.activeInHierarchy)
            {
                direction = -0.5f;
            }

            // The target and its child bodies are stopped first, so the hit does not add to
            // whatever motion they already had.
            collider.attachedRigidbody.velocity = Vector2.zero;
            collider.attachedRigidbody.angularVelocity = 0f;
            foreach (Transform child in collider.transform)
            {
                Rigidbody2D rb2D = child.gameObject.GetComponent<Rigidbody2D>();
                if (rb2D == null)
                {
                    continue;
                }

                rb2D.velocity = Vector2.zero;
                rb2D.angularVelocity = 0;
            }

            float angle = attackTimer + 0.08f;
            collider.attachedRigidbody.AddForce(new Vector2(direction, angle) * hitForce, ForceMode2D.Impulse);
            alreadyHitBall = true;
        }
        else if (attacked && attackTimer <= (attackWaitTime - attackDelay) && !alreadyHitBall && collider.tag.Equals("Item") && !stunned)
        {
            // Determine direction based on the active hit area
            float direction = 0.5f;
            if (!hitAreaRight.activeInHierarchy)
            {
                direction = -0.5f;
            }

            collider.attachedRigidbody.velocity = Vector2.zero;
            collider.attachedRigidbody.angularVelocity = 0f;
            foreach (Transform child in collider.transform)
            {
                Rigidbody2D rb2D = child.gameObject.GetComponent<Rigidbody2D>();
                if (rb2D == null)
                {
                    continue;
                }

                rb2D.velocity = Vector2.zero;
                rb2D.angularVelocity = 0;
            }

            float angle = attackTimer + 0.08f;
            collider.attachedRigidbody.AddForce(new Vector2(direction, angle) * hitForce, ForceMode2D.Impulse);
            alreadyHitBall = true;
        }
        else if (attacked && attackTimer <= (attackWaitTime - attackDelay) && !alreadyHitOpponent && collider.tag.Equals("P1") && playerTag.Equals("P2") && !stunned)
        {
            HitOpponent(collider);
            alreadyHitOpponent = true;
        }
        else if (attacked && attackTimer <= (attackWaitTime - attackDelay) && !alreadyHitOpponent && collider.tag.Equals("P2") && playerTag.Equals("P1") && !stunned)
        {
            HitOpponent(collider);
            alreadyHitOpponent = true;
        }
    }

    /// <summary>
    /// Applies an impulse of (±0.5, 0.3) × 100000 × 1.5 = (±75000, 45000). It then stuns the
    /// opponent for 0.5 s, which the opponent's own FixedUpdate counts down.
    /// </summary>
    void HitOpponent(Collider2D collider)
    {
        // Determine direction based on the active hit area
        float direction = 0.5f;
        if (!hitAreaRight.activeInHierarchy)
        {
            direction = -0.5f;
        }

        collider.attachedRigidbody.velocity = Vector2.zero;
        collider.attachedRigidbody.AddForce(new Vector2(direction, 0.3f) * hitForce * 1.5f, ForceMode2D.Impulse);

        collider.gameObject.GetComponent<CharacterController>().stunned = true;
        collider.gameObject.GetComponent<CharacterController>().stunTimer = 0.5f;
        collider.gameObject.GetComponent<CharacterController>().frameAnimation.RollAnimationOnce("damage");
    }

    /// <summary>
    /// While set, FixedUpdate steers toward hatchPositionX and ignores other input. Pass false to
    /// give control back.
    /// </summary>
    public void WalkToHatch(bool toHatch = true)
    {
        walkToHatch = toHatch;
    }
}
