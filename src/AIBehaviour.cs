/*
 * Drives an AI-controlled character by feeding horizontal and vertical input to its
 * CharacterController on every physics step, based on where the ball and the opponent are. Start
 * picks the object to follow and scales movementSpeed by match level. FixedUpdate then runs one of
 * two per-type routines, and only when the controller is flagged as an AI player. Both routines
 * use the same jump budget: jumpTimer counts seconds of held jump input and, once over its limit,
 * resets and sets waitTimer to a 0.5 s cooldown. The Dog routine also reads the ball's spawn
 * countdown from BallBehaviour so it can reposition before a new ball appears.
 */
using UnityEngine;

public class AIBehaviour : MonoBehaviour
{
    [HideInInspector]
    public enum AIType
    {
        Maniac,
        Defender,
        Dog,
        Balanced,
        Jumper
    }

    public CharacterController characterController;
    public GameObject opponent;
    public GameObject ball;
    public AIType aiType;
    /// <summary>
    /// Set only for Dog and Defender in Start, which are the only types whose routines read it.
    /// </summary>
    GameObject objToFollow;
    float movementSpeed = 0.058f;

    float lastHorizontalInput;
    float jumpTimer;
    float waitTimer;
    Rigidbody2D ballRigidBody;
    BallBehaviour ballBehaviour;

    void Start()
    {
        if (aiType == AIType.Dog)
        {
            objToFollow = ball;
        }
        else if (aiType == AIType.Defender)
        {
            objToFollow = ball;
        }

        // Both components are cached here, so ball must be assigned before Start runs.
        ballRigidBody = ball.GetComponent<Rigidbody2D>();
        ballBehaviour = ball.GetComponent<BallBehaviour>();

        // Speed rises with match level: 0 gives 0.008, 1 gives 0.018, 2 gives 0.028, and any other
        // level, including negative ones, gives 0.058.
        if (characterController.aiPlayer)
        {
            if (Singleton<Toolbox>.Instance.playerDataObject.matchLevel == 0)
            {
                movementSpeed = 0.008f;
            }
            else if (Singleton<Toolbox>.Instance.playerDataObject.matchLevel == 1)
            {
                movementSpeed = 0.018f;
            }
            else if (Singleton<Toolbox>.Instance.playerDataObject.matchLevel == 2)
            {
                movementSpeed = 0.028f;
            }
            else
            {
                movementSpeed = 0.058f;
            }
        }
    }

    /// <summary>
    /// Seconds spent within 30 units of the ball horizontally. It resets only when the full
    /// distance exceeds 60, so between those bounds it keeps its value.
    /// </summary>
    float closeToBallTimer;
    float closeToBallLimit = 1.3f;

    void FixedUpdate()
    {
        if (!characterController.aiPlayer)
        {
            return;
        }

        if (aiType == AIType.Dog)
        {
            PlayAsDogAI();
        }
        else if (aiType == AIType.Defender)
        {
            PlayAsDefender();
        }
    }

    void PlayAsDefender()
    {
        // Jumps toward the ball when it is within 80 units and more than 10 units higher; this
        // jump ignores waitTimer.
        if (Vector2.Distance(transform.position, objToFollow.transform.position) < 80f && objToFollow.transform.position.y > transform.position.y + 10)
        {
            characterController.VerticalInput(movementSpeed);
            jumpTimer += Time.fixedDeltaTime;
        }
        else
        {
            characterController.VerticalInput(0f);
        }

        // Example: at a 0.02 s fixed step, 75 steps of held jump input pass 1.5 s, after which
        // jumping inside the patrol band pauses for 0.5 s.
        if (jumpTimer > 1.5f)
        {
            jumpTimer = 0f;
            waitTimer = 0.5f;
        }

        waitTimer -= Time.fixedDeltaTime;

        // Patrols the x band from 70 to 115. Outside the band the AI walks back toward it; inside,
        // it stands still and jumps whenever the cooldown has run out.
        if (transform.position.x < 70)
        {
            characterController.HorizontalInput(movementSpeed);
        }
        else if (transform.position.x > 115)
        {
            characterController.HorizontalInput(-movementSpeed);
        }
        else
        {
            characterController.HorizontalInput(0f);

            if (waitTimer < 0f)
            {
                characterController.VerticalInput(movementSpeed);
                jumpTimer += Time.fixedDeltaTime;
            }
        }
    }

    void PlayAsDogAI()
    {
        // During the cooldown no jump input is given at all, unlike the Defender, whose ball jump
        // ignores it.
        if (waitTimer > 0f)
        {
            characterController.VerticalInput(0f);
        }
        else
        {
            // Jumps when the ball is more than 20 units to its left, within 70 units, and more
            // than 10 units higher.
            if (transform.position.x > objToFollow.transform.position.x + 20 && Vector2.Distance(transform.position, objToFollow.transform.position) < 70f && objToFollow.transform.position.y > transform.position.y + 10)
            {
                characterController.VerticalInput(movementSpeed);
                jumpTimer += Time.fixedDeltaTime;
            }
            else
            {
                // Otherwise it jumps when the opponent is within 20 units horizontally, or when it
                // has stayed near the ball for longer than 0.8 s (closeToBallLimit minus 0.5),
                // just before the back-off rule below applies.
                if (Mathf.Abs(transform.position.x - opponent.transform.position.x) < 20f)
                {
                    characterController.VerticalInput(movementSpeed);
                    jumpTimer += Time.fixedDeltaTime;
                }
                else if (closeToBallTimer > closeToBallLimit - 0.5f)
                {
                    characterController.VerticalInput(movementSpeed);
                    jumpTimer += Time.fixedDeltaTime;
                }
                else
                {
                    characterController.VerticalInput(0f);
                }
            }
        }

        if (jumpTimer > 1.0f)
        {
            jumpTimer = 0f;
            waitTimer = 0.5f;
        }

        waitTimer -= Time.fixedDeltaTime;

        if (Mathf.Abs(transform.position.x - objToFollow.transform.position.x) < 30f)
        {
            closeToBallTimer += Time.fixedDeltaTime;
        }

        if (Vector2.Distance(transform.position, objToFollow.transform.position) > 60f)
        {
            closeToBallTimer = 0f;
        }

        // After 1.3 s near the ball the AI repositions according to which side of x = 0 it stands
        // on. From x = 5 with the ball at x = 10 it walks left, away from the ball; from x = -5 it
        // walks right either way. With the ball to its left while at x > 0, it falls through to
        // the rules below.
        if (closeToBallTimer > closeToBallLimit && objToFollow.transform.position.x > transform.position.x && transform.position.x > 0f)
        {
            characterController.HorizontalInput(-movementSpeed);
        }
        else if (closeToBallTimer > closeToBallLimit && objToFollow.transform.position.x < transform.position.x && transform.position.x < 0f)
        {
            characterController.HorizontalInput(movementSpeed);
        }
        else if (closeToBallTimer > closeToBallLimit && objToFollow.transform.position.x > transform.position.x && transform.position.x < 0f)
        {
            characterController.HorizontalInput(movementSpeed);
        }
        else if ((transform.position.x - 10 > objToFollow.transform.position.x && ballRigidBody.isKinematic == false) || (ballBehaviour.ballSpawnTimer < 0.8f && ballBehaviour.ballSpawnTimer > 0f && ballBehaviour.spawnBall && transform.position.x > objToFollow.transform.position.x + 20))
        {
            characterController.HorizontalInput(-movementSpeed);
        }
        else if (transform.position.x < objToFollow.transform.position.x)
        {
            characterController.HorizontalInput(movementSpeed);
        }
        else
        {
            characterController.HorizontalInput(0f);
        }
    }
}
