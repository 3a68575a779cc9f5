/*
 * Posts a sound event when any of the keys T, Y, U, I, O, G, H, J, K or L is pressed. Each key
 * sends the event named in its matching field.
 */
using UnityEngine;

public class TestSoundTrigger : MonoBehaviour {
    /// <summary>
    /// Each field holds the name of the event that is posted through Fabric's EventManager when the
    /// key in the field's prefix goes down.
    /// </summary>
    public string T_Nappi;
    public string Y_Nappi;
    public string U_Nappi;
    public string I_Nappi;
    public string O_Nappi;
    public string G_Nappi;
    public string H_Nappi;
    public string J_Nappi;
    public string K_Nappi;
    public string L_Nappi;

    // Update is called once per frame
    void Update () {
		// GetKeyDown is true only in the frame the key goes down, so holding a key posts once. The
		// checks are independent, so several keys pressed in one frame each post their own event.
		if (Input.GetKeyDown(KeyCode.T)) {
            Fabric.EventManager.Instance.PostEvent(T_Nappi);
        }
        if (Input.GetKeyDown(KeyCode.Y)) {
            Fabric.EventManager.Instance.PostEvent(Y_Nappi);
        }
        if (Input.GetKeyDown(KeyCode.U)) {
            Fabric.EventManager.Instance.PostEvent(U_Nappi);
        }
        if (Input.GetKeyDown(KeyCode.I)) {
            Fabric.EventManager.Instance.PostEvent(I_Nappi);
        }
        if (Input.GetKeyDown(KeyCode.O)) {
            Fabric.EventManager.Instance.PostEvent(O_Nappi);
        }
        if (Input.GetKeyDown(KeyCode.G)) {
            Fabric.EventManager.Instance.PostEvent(G_Nappi);
        }
        if (Input.GetKeyDown(KeyCode.H)) {
            Fabric.EventManager.Instance.PostEvent(H_Nappi);
        }
        if (Input.GetKeyDown(KeyCode.J)) {
            Fabric.EventManager.Instance.PostEvent(J_Nappi);
        }
        if (Input.GetKeyDown(KeyCode.K)) {
            Fabric.EventManager.Instance.PostEvent(K_Nappi);
        }
        if (Input.GetKeyDown(KeyCode.L)) {
            Fabric.EventManager.Instance.PostEvent(L_Nappi);
        }
	}
}
