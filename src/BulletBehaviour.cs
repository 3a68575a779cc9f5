/*
 * Counts a bullet's lifetime and collisions, destroying it after five seconds and, from its fourth
 * collision on, moving it to layer 14 and hiding its sprite.
 */
using UnityEngine;

public class BulletBehaviour : MonoBehaviour {

	[HideInInspector]
	public float aliveTimer;

	[HideInInspector]
	public int hitCounter;

	SpriteRenderer rend;

	// Use this for initialization
	void Start () {
		rend = GetComponent<SpriteRenderer> ();
	}
	
	// Update is called once per frame
	void Update () {
		aliveTimer += Time.deltaTime;

		if (aliveTimer > 5f) {

			Destroy (gameObject);
		}
	}

	void OnCollisionEnter2D(Collision2D coll){

		hitCounter ++;

		if (hitCounter > 3) {
			
			gameObject.layer = 14;

			// Keeps the RGB values and sets only alpha to zero.
			rend.color = new Color (rend.color.r, rend.color.g, rend.color.b, 0f);
		}
	}
}
