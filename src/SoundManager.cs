/*
 * Each play method fetches the AudioSource again and passes one of seven clip fields to
 * PlayOneShot, which leaves the source's own clip field unchanged, so the object needs an
 * AudioSource before any call.
 */
using UnityEngine;

/// <summary>
/// Plays each fighter sound once through this object's AudioSource.
/// </summary>
public class SoundManager : MonoBehaviour {
    /// <summary>
    /// Level sets all seven, and the tests tell sounds apart by clip name.
    /// </summary>
    public AudioClip upSound;
    public AudioClip downSound;
    public AudioClip hitgrownSound;
    public AudioClip killSound;
    public AudioClip tornaSound;
    public AudioClip deathSound;
    public AudioClip pumpDoneSound;

    public void playUp() {
        GetComponent<AudioSource>().PlayOneShot(upSound);
    }

    public void playDown() {
        GetComponent<AudioSource>().PlayOneShot(downSound);
    }

    public void playHitgrown() {
        GetComponent<AudioSource>().PlayOneShot(hitgrownSound);
    }

    public void playKill() {
        GetComponent<AudioSource>().PlayOneShot(killSound);
    }

    public void playTorna() {
        GetComponent<AudioSource>().PlayOneShot(tornaSound);
    }

    public void playDeath() {
        GetComponent<AudioSource>().PlayOneShot(deathSound);
    }

    public void playPumpDone() {
        GetComponent<AudioSource>().PlayOneShot(pumpDoneSound);
    }
}
