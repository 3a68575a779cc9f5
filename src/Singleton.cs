using UnityEngine;

/// <summary>
/// Gives every caller the same T: the one already in the scene, or else one made on a new
/// GameObject.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				// AddComponent runs Awake before it returns; a call from inside that Awake finds
				// the new component here, so Awake runs only once.
				instance = FindObjectOfType<T> ();
				if (instance == null) {
					instance = new GameObject (typeof(T).Name).AddComponent<T> ();
				}
			}
			return instance;
		}
	}
}
