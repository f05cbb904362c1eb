/*
 * Tracks a balloon's damage from 3 down to 0 and fires the matching animator trigger at each step.
 * A hit through OnBalloonHit counts only once the flashTime cooldown has run out, while onValidHit
 * applies a hit with no cooldown. At status 1 the balloon tells its parent to open the parachute,
 * and at 0 it tells the parent to enter the near-death state. For a multiplayer character each
 * step is also sent through the parent Character, and that character's refresh timer is restarted
 * so its periodic update waits.
 */
using UnityEngine;

public class BalloonScript : MonoBehaviour {
    public float flashTime = 0.3f;
    public int balloonStatus = 3;
    /// <summary>
    /// Start copies balloonStatus into this field, so reset returns to the inspector value and not
    /// always to 3.
    /// </summary>
    private int defaultBalloonStatus = 3;
    private float flashTimeCounter;
    private Vector3 defaultPos;

    private Character multi_char;
    public bool isMultiplayerCharacter = false;

    
    // Use this for initialization
    void Start () {
        defaultBalloonStatus = balloonStatus;
        defaultPos = transform.localPosition;

        if (isMultiplayerCharacter) {
            multi_char = transform.parent.gameObject.GetComponent<Character>();
        }
    }

    public void reset() {
        transform.localPosition = defaultPos;
        balloonStatus = defaultBalloonStatus;
    }

    public void OnBalloonHit() {
        // Hits that arrive within flashTime seconds of the last counted hit are ignored, and
        // Update counts this timer down.
        if ( flashTimeCounter <= 0f) {
            onValidHit();
            flashTimeCounter = flashTime;
        }
    }


    /// <summary>
    /// Jumps straight to the parachute state 1 under the same cooldown, whatever the current status
    /// is, and is reached through SendMessage from Character.topHit.
    /// </summary>
    private void OnBalloonHit2() {
        if ( flashTimeCounter <= 0f) {
            balloonStatus = 1;
            GetComponent<Animator>().SetTrigger("secShot");
            transform.parent.SendMessage("OnParachuteOpen");

            //Multiplayer Update
            flashTimeCounter = flashTime;
            if (isMultiplayerCharacter) {
                multi_char.curRefreshTime = multi_char.refreshTime;
                multi_char.SendUpdate('2');
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
		if (flashTimeCounter >= 0f) {
            flashTimeCounter -= Time.deltaTime;
        }
	}

    public void onValidHit() {
        // The status is decremented before the switch, so a fresh balloon at 3 goes to 2 on its
        // first hit, and values outside 2..0 fall through with no effect.
        balloonStatus--;
        switch (balloonStatus)
        {
            case 2:
                GetComponent<Animator>().SetTrigger("firstShot");

                //Multiplayer Update
                if (isMultiplayerCharacter) {
                    multi_char.curRefreshTime = multi_char.refreshTime;
                    multi_char.SendUpdate('1');
                }

                break;
            case 1:
                GetComponent<Animator>().SetTrigger("secShot");
                transform.parent.SendMessage("OnParachuteOpen");

                //Multiplayer Update
                if (isMultiplayerCharacter) {
                    multi_char.curRefreshTime = multi_char.refreshTime;
                    multi_char.SendUpdate('2');
                }

                break;
            case 0:
                GetComponent<Animator>().SetTrigger("thirdShot");
                transform.parent.SendMessage("NearlyDeath");

                //Multiplayer Update
                if (isMultiplayerCharacter) {
                    multi_char.curRefreshTime = multi_char.refreshTime;
                    multi_char.SendUpdate('3');
                }
                break;
        }
    }
}
