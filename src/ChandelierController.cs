/*
 * Posts chandelier sounds through Fabric's EventManager: a hard or soft hit chosen by collision
 * speed (over 250 or over 50), and a swing event on every frame that the tilt is large enough.
 */
using UnityEngine;
using Fabric;

public class ChandelierController : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.relativeVelocity.magnitude > 250)
        {
            EventManager.Instance.PostEvent("Chandelier/Hard");
        }
        else if (coll.relativeVelocity.magnitude > 50)
        {
            EventManager.Instance.PostEvent("Chandelier/Soft");
        }
    }

    void Update()
    {
        // localRotation is a quaternion, so z is sin(angle/2) rather than degrees. A value of 0.1
        // corresponds to about 11.5 degrees of tilt.
        if (Mathf.Abs(transform.localRotation.z) > 0.1f)
        {
            EventManager.Instance.PostEvent("Chandelier/Swing");
        }
    }
}
