/*
 * Destroys its GameObject once its ParticleSystem is no longer alive; without a ParticleSystem it
 * never does.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    ParticleSystem ps;

    void Start ()
    {
        ps = GetComponent<ParticleSystem>();
    }

    void Update ()
    {
        if (ps != null && !ps.IsAlive())
        {
            Destroy(gameObject);
        }
    }
}
