/*
 * Moves an object between its starting height and movementLength above it, following the easing
 * curve sampled at Time.time * speed. Flags choose the phase: moving up writes positions until the
 * top, and moving down writes them until the bottom, after which it rises again unless stayDown is
 * set. Any run that lasts more than 4 s is sent down to stay. MoveUpAndDown starts a run after a
 * short random delay, and MoveDown snaps the object to the bottom and stops it.
 */
using UnityEngine;

public class LionBehaviour : MonoBehaviour {

    public float speed = 2f;
    public AnimationCurve easing;
    public float movementLength = 40f;

    [HideInInspector]
    public float maxPositionY;
    [HideInInspector]
    public float minPositionY;

    private bool movingUp = false;
    private bool movingDown = false;
    private bool stayDown = false;
    private float timer = 0f;

    void Start () {
        // With a start y of 10 and the default length of 40, the range is 10..50.
        minPositionY = transform.position.y;
        maxPositionY = minPositionY + movementLength;
    }

    void Update () {

        // Uses absolute game time rather than time since the run began, so the position comes from
        // wherever the curve happens to be at that moment.
        float tweenPosition = easing.Evaluate( Time.time * speed ) * ( maxPositionY - minPositionY ) + minPositionY;

        if( transform.position.y < maxPositionY && movingUp )
        {
            transform.position = new Vector3( transform.position.x, tweenPosition, transform.position.z );
        }
        else if( transform.position.y >= maxPositionY && movingUp )
        {
            movingUp = false;
            movingDown = true;
        }

        if( transform.position.y > minPositionY && movingDown )
        {
            Vector3 newPosition = new Vector3( transform.position.x, tweenPosition, transform.position.z );
            // While staying down, any position higher than the current one is skipped, so the
            // object only descends.
            if( newPosition.y > transform.position.y && stayDown )
            {

            }
            else
            {
                transform.position = newPosition;
            }
        }
        else if( transform.position.y <= minPositionY && movingDown )
        {
            if( !stayDown )
            {
                movingUp = true;
            }
            movingDown = false;
        }

        if( movingUp || movingDown )
        {
            timer += Time.deltaTime;
            if( timer > 4f )
            {
                MoveDownAndStayThere();
            }
        }
    }

    public void MoveUpAndDown()
    {
        timer = 0f;
        stayDown = false;
        movingDown = false;
        movingUp = false;

        // Waits a random 0 to 0.2 s before rising.
        float timeBetweenMovingUp = UnityEngine.Random.Range( 0f, 0.2f );

        Invoke( "ActuallyMoveUpAndDown", timeBetweenMovingUp );
    }

    private void ActuallyMoveUpAndDown()
    {
        movingUp = true;
    }

    public void MoveDownAndStayThere()
    {
        movingUp = false;
        movingDown = true;
        stayDown = true;
    }

    public void MoveDown()
    {
        transform.position = new Vector3( transform.position.x, minPositionY, transform.position.z );

        movingUp = false;
        movingDown = false;
        stayDown = false;
    }
}
