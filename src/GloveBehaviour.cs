/*
 * When canHitFool is set, pushes any colliding object tagged Ball or on layer 10 or 13 with an
 * impulse.
 */
using UnityEngine;

public class GloveBehaviour : MonoBehaviour {

    public bool canHitFool = false;
    public float hitForce = 100000F;
    public float forceDirection = 1f;

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (canHitFool)
        {
            if (coll.gameObject.tag.Equals("Ball") || coll.gameObject.layer == 10 || coll.gameObject.layer == 13)
            {
                // With the default values, the impulse is (1, 0.5) * 100000 = (100000, 50000).
                coll.rigidbody.AddForce(new Vector2(forceDirection, 0.5F) * hitForce, ForceMode2D.Impulse);
            }
        }
    }
}
