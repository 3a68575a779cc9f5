/*
 * Runs the ball's reset and respawn cycle, its hit sounds and its blinking eyes.
 * MoveToStartPosition freezes and hides the ball at the start position and, unless the match is
 * over, starts a respawn. ActuallySpawnNewBall plays the wizard's spell animation and arms
 * ballSpawnTimer, and Update calls SpawnBallAgain when that timer runs out, making the ball solid
 * and visible again. ballSpawnTimer and spawnBall are public so AI code can react to an upcoming
 * spawn. SetKinematic and SetInvisible freeze or hide the ball on their own, without starting a
 * respawn.
 */
using UnityEngine;

public class BallBehaviour : MonoBehaviour
{
    public GameObject burnEffect;
    public Vector3 startPosition;
    public Vector3 iPhoneXStartPosition;
    [HideInInspector]
    public GameObject wizard;
    [HideInInspector]
    public GameManager gameManager;
    public SpriteRenderer eyes;
    bool closeEyes;
    bool openEyes;
    public ParticleSystem confette;

    // Awake, not Start: the match moves the ball to its start position right after Instantiate.
    void Awake()
    {
        burnEffect.GetComponent<BasicAnimation>().Pause();

        // In debug builds the model comes from Toolbox.debugDeviceModel instead of the device, so
        // the alternate start position can be selected on any hardware.
        var model = Singleton<Toolbox>.Instance.debugDeviceModel;

        if (!Debug.isDebugBuild)
        {
            model = SystemInfo.deviceModel;
        }

        // Only these two model identifiers switch to iPhoneXStartPosition; every other device
        // keeps the inspector value.
        if (model.Equals("iPhone10,3") || model.Equals("iPhone10,6"))
        {
            startPosition = iPhoneXStartPosition;
        }
    }

    public void MoveToStartPosition()
    {
        // Hiding sets alpha to 0 on the ball and on each child that has a Rigidbody2D, plus that
        // child's own children. Each such child and grandchild must have a SpriteRenderer.
        burnEffect.SetActive(false);
        confette.Stop();
        transform.position = startPosition;
        Rigidbody2D rigidBody = transform.gameObject.GetComponent<Rigidbody2D>();
        rigidBody.velocity = Vector2.zero;
        rigidBody.angularVelocity = 0f;
        rigidBody.rotation = 0f;
        // Kinematic keeps the ball fixed at the start position until SpawnBallAgain releases it.
        rigidBody.isKinematic = true;
        transform.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);

        foreach (Transform child in transform)
        {
            Rigidbody2D childRigidBody = child.gameObject.GetComponent<Rigidbody2D>();
            if (childRigidBody != null)
            {
                childRigidBody.velocity = Vector2.zero;
                childRigidBody.angularVelocity = 0f;
                childRigidBody.rotation = 0f;
                child.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);

                foreach (Transform grandchild in child.transform)
                {
                    grandchild.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
                }
            }
        }

        // A respawn starts while both scores are below scoreToEndGame, or whenever character1 is
        // an AI player, whatever the score.
        if ((gameManager.GetScore(1) < gameManager.scoreToEndGame && gameManager.GetScore(2) < gameManager.scoreToEndGame) || gameManager.character1.GetComponent<CharacterController>().aiPlayer)
        {
            // At match level 9, when player 1 has just scored as a human against an AI character2,
            // the respawn is delayed 6 s through Invoke; every other case starts it at once.
            if (Singleton<Toolbox>.Instance.playerDataObject.matchLevel == 9 && gameManager.scoringPlayer == 1 && gameManager.character1.GetComponent<CharacterController>().aiPlayer == false && gameManager.character2.GetComponent<CharacterController>().aiPlayer)
            {
                Invoke("ActuallySpawnNewBall", 6f);
            }
            else
            {
                ActuallySpawnNewBall();
            }
        }
    }

    void ActuallySpawnNewBall()
    {
        // The ball becomes live 1.5 s after this call, when Update sees the timer reach zero with
        // spawnBall set.
        wizard.GetComponent<WizardBehaviour>().ChangeToSpellAnimation();
        ballSpawnTimer = 1.5f;
        spawnBall = true;
    }

    void SpawnBallAgain()
    {
        Rigidbody2D rigidBody = transform.gameObject.GetComponent<Rigidbody2D>();
        rigidBody.isKinematic = false;
        transform.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);

        foreach (Transform child in transform)
        {
            // Children without a SpriteRenderer are skipped entirely, including their own children
            // and the layer change.
            if (child.gameObject.GetComponent<SpriteRenderer>() == null)
            {
                continue;
            }

            child.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);

            // Children tagged BallPart keep their layer; every other rendered child moves to layer
            // 9, as the ball does below.
            if (child.tag != "BallPart")
            {
                child.gameObject.layer = 9;
            }


            foreach (Transform grandchild in child.transform)
            {
                grandchild.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
            }
        }

        // Pausing also rewinds the burn effect animation to its first frame.
        burnEffect.GetComponent<BasicAnimation>().Pause();
        gameObject.layer = 9;
        gameObject.tag = "Ball";
        confette.Play();

        // Everyplay recording starts only when the player's replay setting is on.
        if (Singleton<Toolbox>.Instance.playerDataObject.settings.replaysOn)
        {
            Everyplay.StartRecording();
        }
    }

    /// <summary>
    /// Stops the ball where it is and moves it, and its children that have a Rigidbody2D, to layer
    /// 14. Unlike MoveToStartPosition it keeps position, rotation and visibility, and it does not
    /// start a respawn.
    /// </summary>
    public void SetKinematic()
    {
        Rigidbody2D rigidBody = transform.gameObject.GetComponent<Rigidbody2D>();
        rigidBody.velocity = Vector3.zero;
        rigidBody.angularVelocity = 0f;
        rigidBody.isKinematic = true;
        gameObject.layer = 14;

        foreach (Transform child in transform)
        {
            Rigidbody2D childRigidBody = child.gameObject.GetComponent<Rigidbody2D>();
            if (childRigidBody != null)
            {
                childRigidBody.velocity = Vector3.zero;
                childRigidBody.angularVelocity = 0f;
                child.gameObject.layer = 14;
            }
        }
    }

    /// <summary>
    /// Hides the ball without freezing it. The burn effect child is skipped so it stays visible,
    /// and children or grandchildren without a SpriteRenderer are ignored.
    /// </summary>
    public void SetInvisible()
    {
        this.transform.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);

        foreach (Transform child in transform)
        {
            if (child == burnEffect.transform)
            {
                continue;
            }

            if (child.gameObject.GetComponent<SpriteRenderer>() == null)
            {
                continue;
            }

            child.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);

            foreach (Transform grandchild in child.transform)
            {
                if (grandchild.gameObject.GetComponent<SpriteRenderer>() == null)
                {
                    continue;
                }

                grandchild.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
            }
        }
    }

    /// <summary>
    /// Relative impact speeds that select the hard or soft weapon hit sound; below softHitLimit a
    /// weapon hit plays nothing.
    /// </summary>
    public float hardHitLimit = 350f;
    public float softHitLimit = 120f;

    void OnCollisionEnter2D(Collision2D coll)
    {
        var closeEyesMinimum = 200f;

        // Any collision faster than 200, on any layer, also triggers a blink.
        if (coll.relativeVelocity.magnitude > closeEyesMinimum)
        {
            CloseEyes();
        }

        if (coll.gameObject.layer == 10)
        {
            Fabric.EventManager.Instance.PostEvent("Hit/Tackle");
        }
        else if (coll.gameObject.layer == 17)
        {
            // Objects on layer 17 must carry a WeaponController. Example: a sword hit at relative
            // speed 250 is above 120 but not above 350, so it posts the soft sword event and also
            // closes the eyes.
            var type = coll.gameObject.GetComponent<WeaponController>().weaponType;

            if (coll.relativeVelocity.magnitude > hardHitLimit)
            {
                if (type == WeaponController.WeaponTypes.Blade || type == WeaponController.WeaponTypes.HandAxe)
                {
                    Fabric.EventManager.Instance.PostEvent("Hit/Fast Blade/Hard", gameObject);
                }
                else if (type == WeaponController.WeaponTypes.Sword)
                {
                    Fabric.EventManager.Instance.PostEvent("Hit/Sword/Hard", gameObject);
                }
                else if (type == WeaponController.WeaponTypes.Mace)
                {
                    Fabric.EventManager.Instance.PostEvent("Hit/Mace/Hard", gameObject);
                }
                else if (type == WeaponController.WeaponTypes.Fist)
                {
                    Fabric.EventManager.Instance.PostEvent("Hit/Punch/Hard", gameObject);
                }
                else
                {
                    Debug.Log("Unknown weapon type found");
                }
            }
            else if (coll.relativeVelocity.magnitude > softHitLimit)
            {

                if (type == WeaponController.WeaponTypes.Blade || type == WeaponController.WeaponTypes.HandAxe)
                {
                    Fabric.EventManager.Instance.PostEvent("Hit/Fast Blade/Soft", gameObject);
                }
                else if (type == WeaponController.WeaponTypes.Sword)
                {
                    Fabric.EventManager.Instance.PostEvent("Hit/Sword/Soft", gameObject);
                }
                else if (type == WeaponController.WeaponTypes.Mace)
                {
                    Fabric.EventManager.Instance.PostEvent("Hit/Mace/Soft", gameObject);
                }
                else if (type == WeaponController.WeaponTypes.Fist)
                {
                    Fabric.EventManager.Instance.PostEvent("Hit/Punch/Soft", gameObject);
                }
                else
                {
                    Debug.Log("Unknown weapon type found");
                }
            }
        }
        else if (coll.relativeVelocity.magnitude > 300f)
        {
            Fabric.EventManager.Instance.PostEvent("Fool/Bounce/Hard");
        }
        else if (coll.relativeVelocity.magnitude > 150f)
        {
            Fabric.EventManager.Instance.PostEvent("Fool/Bounce/Med");
        }
        else if (coll.relativeVelocity.magnitude > 50f)
        {
            Fabric.EventManager.Instance.PostEvent("Fool/Bounce/Soft");
        }
    }

    /// <summary>
    /// Only requests a blink, which Update carries out. A request made while the eyes are reopening
    /// stays pending and starts a second blink once they are fully open.
    /// </summary>
    void CloseEyes()
    {
        closeEyes = true;
    }

    void Update()
    {
        float speed = 0.07f;


        // The blink steps the eyes' y scale by 0.07 per frame, not per second. From 1.0 it takes
        // 13 frames to drop below 0.1 and 13 more to pass 0.95, where the scale snaps back to 1.
        if (closeEyes && !openEyes)
        {
            eyes.transform.localScale = new Vector3(1f, eyes.transform.localScale.y - speed, 1f);

            if (eyes.transform.localScale.y < 0.1f)
            {
                closeEyes = false;
                openEyes = true;
            }
        }

        if (openEyes)
        {
            eyes.transform.localScale = new Vector3(1f, eyes.transform.localScale.y + speed, 1f);

            if (eyes.transform.localScale.y > 0.95f)
            {
                eyes.transform.localScale = new Vector3(1f, 1f, 1f);
                openEyes = false;
            }
        }

        // Posts the escape event on every frame the ball stays above y = 100, not once per exit.
        if (transform.position.y > 100f)
        {
            Fabric.EventManager.Instance.PostEvent("Fool/Screen Escape");
        }

        // The timer keeps counting down below zero between spawns. SpawnBallAgain still runs only
        // once per arming, because spawnBall is cleared right after it.
        ballSpawnTimer -= Time.deltaTime;
        if (ballSpawnTimer <= 0f && spawnBall)
        {
            SpawnBallAgain();
            spawnBall = false;
        }
    }

    /// <summary>
    /// Set by ActuallySpawnNewBall and read by AIBehaviour, which treats values between 0 and 0.8
    /// as a spawn about to happen.
    /// </summary>
    [HideInInspector]
    public float ballSpawnTimer;
    [HideInInspector]
    public bool spawnBall;

}
