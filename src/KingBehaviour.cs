/*
 * Switches between animations, each paused or unpaused, based on a timer and which side of x = 0
 * the ball is on. After 5 s it plays index 1 when the ball is left of zero and index 2 when it is
 * right; every 10 s it returns to index 3 and resets the timer. The ball is read from the game
 * manager, and the read is retried every frame while it is null. Index 0 is the laugh, which sets
 * the timer to 3, so a side animation can replace it 2 s later. At least four animations are
 * needed.
 */
using UnityEngine;
using Fabric;

public class KingBehaviour : MonoBehaviour {
    public BasicAnimation[] animations;

    public GameManager gameManager;

    private GameObject ball;

    private BasicAnimation currentAnimation;
    private float timer;

    private void Start()
    {
        ball = gameManager.ball;
        ChangeToAnimation( 3 );
    }

    private void Update()
    {
        timer += Time.deltaTime;

        if( ball != null )
        {
            if( timer > 10f )
            {
                ChangeToAnimation( 3 );
                timer = 0f;
            }
            else if( ball.transform.position.x < 0f && timer > 5f && currentAnimation != animations[1] )
            {
                ChangeToAnimation( 1 );
            }
            else if( ball.transform.position.x > 0f && timer > 5f && currentAnimation != animations[2] )
            {
                ChangeToAnimation( 2 );
            }
        }
        else
        {
            ball = gameManager.ball;
        }
    }

    public void ChangeToAnimation( int index )
    {
        // Unpauses only the chosen animation and pauses the rest. An index out of range pauses
        // them all and keeps the old currentAnimation.
        for(int i = 0 ; i < animations.Length ; i++ )
        {
            if( i == index )
            {
                currentAnimation = animations[i];
                currentAnimation.UnPause();
            }
            else
            {
                animations[i].Pause();
            }
        }
    }

    public void ChangeToLaughAnimation()
    {
        timer = 3f;
        ChangeToAnimation( 0 );
        EventManager.Instance.PostEvent( "King/Laugh" );
    }
}
