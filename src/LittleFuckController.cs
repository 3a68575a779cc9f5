using UnityEngine;

public class LittleFuckController : MonoBehaviour {

    public BasicAnimation anim;

    private float timer = 0f;
    private float timeBetweenAnims = 10f;

	// Use this for initialization
	void Start () {
        // Starts paused, then plays once every 10 seconds.
        anim.Pause();
	}
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;

        if( timer > timeBetweenAnims )
        {
            timer = 0f;
            anim.RunAnimOnce();
        }
	}
}
