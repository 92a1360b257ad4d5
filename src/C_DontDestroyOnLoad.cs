using UnityEngine;

/// <summary>
/// Keeps this object alive across scene loads; runs in Awake so it applies before the first scene
/// change.
/// </summary>
public class C_DontDestroyOnLoad : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad (this);
	}
	

}
