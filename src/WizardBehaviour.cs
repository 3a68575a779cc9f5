using UnityEngine;

/// <summary>
/// The wizard behind the arena. He casts a spell while the fool is brought back, then idles again.
/// </summary>
public class WizardBehaviour : MonoBehaviour {
	public BasicAnimation idleAnimation;
	public BasicAnimation spellAnimation;
	public float spellDuration = 1.5f;

	void Start () {
		ChangeToIdleAnimation ();
	}

	public void ChangeToSpellAnimation () {
		idleAnimation.gameObject.SetActive (false);
		spellAnimation.gameObject.SetActive (true);
		spellAnimation.RunAnimOnce ();
		Invoke ("ChangeToIdleAnimation", spellDuration);
	}

	void ChangeToIdleAnimation () {
		spellAnimation.Pause ();
		spellAnimation.gameObject.SetActive (false);
		idleAnimation.gameObject.SetActive (true);
		idleAnimation.UnPause ();
	}

	public void CancelAllInvokes () {
		CancelInvoke ();
	}
}
