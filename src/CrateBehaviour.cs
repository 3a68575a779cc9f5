/*
 * Keeps a back sprite aligned with the crate, copying its rotation and shifting its position by a
 * fraction of the crate's coordinates. Also posts hard or soft crate sounds by collision speed.
 */
using UnityEngine;
using Fabric;

public class CrateBehaviour : MonoBehaviour
{
    public GameObject back;

    void Update()
    {
        back.transform.eulerAngles = transform.eulerAngles;
        // A crate at (100, 30) puts the back at (98, 28). The back keeps its own z.
        back.transform.position = new Vector3(transform.position.x - (transform.position.x / 50f), transform.position.y - ((transform.position.y + 30) / 30), back.transform.position.z);
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.relativeVelocity.magnitude > 250)
        {
            EventManager.Instance.PostEvent("Wooden Crate/Hard");
        }
        else if (coll.relativeVelocity.magnitude > 50)
        {
            EventManager.Instance.PostEvent("Wooden Crate/Soft");
        }
    }
}
