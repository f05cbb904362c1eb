/*
 * On start, picks one clip from arr at random and plays it on this object's AudioSource.
 */
using UnityEngine;

public class BackgroundMusic : MonoBehaviour {

    public AudioClip[] arr;

    private void Start() {
        GetComponent<AudioSource>().clip = arr[Random.Range(0, arr.Length)];
        GetComponent<AudioSource>().Play();
    }
}
