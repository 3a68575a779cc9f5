/*
 * Runs a goal: when a Ball-tagged object enters this trigger before the game has ended, it scores
 * for scoringPlayer, triggers the king's laugh, sound events and confetti, and schedules the ball
 * to vanish and then return to its start. Start looks up the score text, game manager, king and
 * wizard by scene path, so those objects must exist. Update then pulses the score text while
 * scalingDown is set.
 */
using Fabric;
using UnityEngine;
using UnityEngine.UI;

public class GoalBehaviour : MonoBehaviour
{
    public AnimationCurve easing;
    public int scoringPlayer;
    public Text scoreText;

    public GameManager gameManager;

    public GameObject king;
    public GameObject wizard;

    private Collider2D ballCollider;
    private bool scalingDown;
    private bool scalingUp;
    private bool scaleToNormal;

    private float speed = 1.2f;
    private float maxScale = 0.3f;
    private float minScale = 0.15f;

    void Start()
    {
        if(scoringPlayer == 1)
        {
            scoreText = GameObject.Find("/BgCanvas/P1Score").GetComponent<Text>();
        }
        else
            scoreText = GameObject.Find("/BgCanvas/P2Score").GetComponent<Text>();

        gameManager = GameObject.Find("/GameManager").GetComponent<GameManager>();

        king = GameObject.Find("/LevelBg/king_front");
        wizard = GameObject.Find("/LevelBg/wizard_idle");
    }

    void Update()
    {
        // The curve is sampled at absolute game time, not time since the goal; a curve value of
        // 0.5 gives 0.5 * 0.15 + 0.15 = 0.225.
        var scoreScale = easing.Evaluate(Time.time * speed) * (maxScale - minScale) + minScale;
        
        if (scalingDown)
        {
                 scoreText.transform.localScale = new Vector3(scoreScale, scoreScale, scoreText.transform.localScale.z);

                 // The pulse ends only once the scale has risen above 0.2 and then dropped back to
                 // 0.2 or below, when it is pinned at 0.2.
                 if (scoreText.transform.localScale.x > 0.2)
                     scalingUp = true;

                 if (scalingUp)
                 {
                     if (scoreText.transform.localScale.x <= 0.2)
                     {
                         scalingDown = false;
                         scalingUp = false;
                        
                        scoreText.transform.localScale = new Vector3(0.2F, 0.2F, 0.2F);
                    }
                }
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag.Equals("Ball") && !gameManager.gameEnded)
        {
            scalingDown = true;

            king.GetComponent<KingBehaviour>().ChangeToLaughAnimation();

            gameManager.IncreaseScoreFor(scoringPlayer);
            // The displayed score is counted apart from the game manager's, and int.Parse throws
            // if the text is not a plain integer.
            int score = int.Parse(scoreText.text) + 1;
            scoreText.text = "" + score;

            // Reaching 9 resets both displayed scores to 0.
            if (score >= 9)
            {
                Text p1Score = GameObject.Find("/BgCanvas/P1Score").GetComponent<Text>();
                Text p2Score = GameObject.Find("/BgCanvas/P2Score").GetComponent<Text>();
                p1Score.text = "" + 0;
                p2Score.text = "" + 0;
            }
            if (scoringPlayer == 1)
            {
                EventManager.Instance.PostEvent("Score/Left");
            }
            else
                EventManager.Instance.PostEvent("Score/Right");

            // Kept for the delayed callbacks: the ball goes invisible after 0.2 seconds and is
            // moved back after 0.35 seconds.
            ballCollider = coll;

            Invoke("SetBallInvisible", 0.2F);
            Invoke("MoveBallToStartPosition", 0.35F);

            var ball = ballCollider.gameObject.GetComponent<BallBehaviour>();
            ball.burnEffect.SetActive(true);
            ball.SetKinematic();
            ball.burnEffect.GetComponent<BasicAnimation>().UnPause();

            EventManager.Instance.PostEvent("Fool/Burn");

            // Untagging stops this goal from scoring the same ball again until
            // MoveBallToStartPosition restores the tag.
            ballCollider.gameObject.tag = "Untagged";

            GameObject particle = (GameObject)Instantiate(Resources.Load("ParticleEffects/ConfetteExplosion"));
            particle.transform.position = coll.gameObject.transform.position;
            particle.GetComponent<ParticleSystem>().Play();

            // The camera shakes only when character1 is not AI-controlled.
            if (!gameManager.character1.GetComponent<CharacterController>().aiPlayer)
                Camera.main.GetComponent<CameraControl>().Shake(3F, 5, 60F);
        }
    }

    void MoveBallToStartPosition()
    {
        ballCollider.gameObject.GetComponent<BallBehaviour>().MoveToStartPosition();
        ballCollider.gameObject.tag = "Ball";
    }

    void SetBallInvisible()
    {
        ballCollider.gameObject.GetComponent<BallBehaviour>().SetInvisible();
    }
}
