using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Keyboard shortcuts for switching mixes, stopping music and posting king voice events. It polls
/// only key presses.
/// </summary>
public class AudioTrigger : MonoBehaviour {

    public AudioMixerSnapshot MenuMix;
    public AudioMixerSnapshot FightMix;
    public float transitionTime;
    public Fabric.RandomComponent FightMusicComponent;
    public Fabric.AudioComponent MenuMusicComponent;

	// Update is called once per frame
	void Update () {
	    if(Input.GetKeyDown(KeyCode.P))
        {
            MenuMix.TransitionTo(transitionTime);
        }
        if (Input.GetKeyDown(KeyCode.O))
        {
            FightMix.TransitionTo(transitionTime);
        }
        if (Input.GetKeyDown(KeyCode.I))
        {
            FightMusicComponent.Stop();
        }
        if (Input.GetKeyDown(KeyCode.I))
        {
            MenuMusicComponent.Stop();
        }
        if (Input.GetKeyDown(KeyCode.U))
        {
            Fabric.EventManager.Instance.PostEvent("VO/King/Positive");
        }
        if (Input.GetKeyDown(KeyCode.Y))
        {
            Fabric.EventManager.Instance.PostEvent("VO/King/Info");
        }
    }


}
