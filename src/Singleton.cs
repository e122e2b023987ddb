using UnityEngine;

/// <summary>
/// Keeps the first instance of T across scene loads. A later one, as when the menu scene is built
/// again, removes itself in Awake, so FindObjectOfType finds the kept one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

	public static T instance;

	void Awake () {
		// A destroyed instance equals null, so a fresh one takes its place.
		if (instance == null) {
			instance = this as T;
			DontDestroyOnLoad (gameObject);
		} else if (instance != this) {
			DestroyImmediate (gameObject);
		}
	}
}
