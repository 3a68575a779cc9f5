/*
 * Posts Pole/Hard for impacts with relative speed above 200, Pole/Soft above 50, and nothing for
 * slower impacts.
 */
using UnityEngine;
using Fabric;

public class GoalPole : MonoBehaviour {

	void OnCollisionEnter2D(Collision2D coll)
    {
        if(coll.relativeVelocity.magnitude > 200)
        {
            EventManager.Instance.PostEvent("Pole/Hard", gameObject);
        }
        else if(coll.relativeVelocity.magnitude > 50)
        {
            EventManager.Instance.PostEvent("Pole/Soft", gameObject);
        }
    }
}
