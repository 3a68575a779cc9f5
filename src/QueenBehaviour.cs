using UnityEngine;

public class QueenBehaviour : MonoBehaviour
{
	public ParticleSystem zzz;

	float sleepTimer;
	bool isSleeping;

	// Start is called before the first frame update
	void Start()
	{
		zzz.Stop();
	}

	// Update is called once per frame
	void Update()
	{
		// The cycle lasts 14 seconds: awake for the first 7, zzz particles for the next 7, then
		// the timer restarts at 0.
		sleepTimer += Time.deltaTime;

		if (sleepTimer > 7.0f && !isSleeping)
		{
			zzz.Play();
			isSleeping = true;
		}
		if (sleepTimer > 14.0f && isSleeping)
		{
			sleepTimer = 0;
			isSleeping = false;
			zzz.Stop();
		}
	}
}
