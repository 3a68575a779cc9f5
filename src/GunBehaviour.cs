/*
 * A self-firing gun that periodically kicks its own Rigidbody2D with recoil along its up axis and
 * launches one reused bullet along its right axis, or the left axis when mirrored. Each cycle
 * timer starts at a random 0–1 s offset. Past 1 s the muzzle smoke is hidden, and past 4 s Shoot
 * runs and the offset is rerolled.
 */
using UnityEngine;

public class GunBehaviour : MonoBehaviour
{
	public ParticleSystem smoke;
	public float bulletForce = 20000f;
	public bool mirrored;
	private float recoilForce = 10000f;
	private GameObject bullet;
	private float timer;

	private void Start() {
		smoke.gameObject.SetActive(false);
		// A random start offset staggers firing between gun instances instead of having them all
		// shoot together.
		timer = Random.Range(0f, 100f) / 100;
	}

	// Update is called once per frame
	private void Update() {
		timer += Time.deltaTime;
		if (timer > 1) {
			smoke.gameObject.SetActive(false);
		}
		if (timer > 4) {
			Shoot();
			timer = Random.Range(0f, 100f) / 100;
		}
	}

	private void Shoot() {
		GetComponent<Rigidbody2D>().AddForce(transform.up * recoilForce, ForceMode2D.Impulse);

		// Check if bullet needs to be recreated
		if (bullet == null) {
			// The bullet is loaded once and reused by every shot, and is recreated only after it
			// has been destroyed.
			bullet = Instantiate(Resources.Load("Items/bullet")) as GameObject;
		}

		bullet.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
		bullet.GetComponent<BulletBehaviour>().aliveTimer = 0f;
		bullet.GetComponent<BulletBehaviour>().hitCounter = 0;

		bullet.transform.position = transform.position;
		bullet.layer = 17;
		// Velocity is cleared so motion left over from the previous shot does not add to the new
		// impulse.
		bullet.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		if (mirrored) {
			bullet.GetComponent<Rigidbody2D>().AddForce(-transform.right * bulletForce, ForceMode2D.Impulse);
		} else {
			bullet.GetComponent<Rigidbody2D>().AddForce(transform.right * bulletForce, ForceMode2D.Impulse);
		}

		smoke.gameObject.SetActive(true);
	}
}
