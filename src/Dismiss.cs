/*
 * Plays the dismiss sound once and calls DismissNow on each GUIEffects listed in arr.
 */
using UnityEngine;

public class Dismiss : MonoBehaviour {
    public GUIEffects[] arr;
    public AudioClip dismissSound;
	// Use this for initialization
	void Start () {
		
	}

    public void DismissAll() {
        GetComponent<AudioSource>().PlayOneShot(dismissSound);
        foreach (GUIEffects g in arr) {
            g.DismissNow();
        }
    }
}
