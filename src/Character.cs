/*
 * Moves a player character sideways, floats it up or down, and runs its life cycle from balloon to
 * parachute to death and back again through pumping. Each frame Update reads the left/right flags,
 * turns and then accelerates or coasts, applies speed as a local-space step, and restores gravity
 * after a timed push. For a multiplayer character, Update also sends a periodic state update.
 * Button handlers and trigger contacts change gravity or state, and BalloonScript calls back into
 * NearlyDeath and OnParachuteOpen. OnPumpDone restores the balloon only after a pump has been
 * granted success two seconds after it started. Up, down, pump, shark, death and pump-done events
 * are also sent as one-character codes through MultiplayerController.
 */
using UnityEngine;

public class Character : MonoBehaviour {
    public bool isMovingLeft = false;
    public bool isMovingRight = false;
    public float speed;
    public float maxSpeed;
    public float acceleration = 1f;
    public float gravityScale = 0.8f;
    public float resetGravityTime = 0.2f;
    public float minSpeed = 0.01f;
    public float refreshTime = 0.16f;
    public string EnemyName = "Enem";
    [Range(0, 1)] public float sharkAttackChance = 1.0f;

    private int movingStatus;
    private float resetGravityCounter = 0;

    public Animator characterAnimator;

    public SoundManager sm;

    //status
    public bool isBalloon = true;
    private bool pumpSuccess = false;
    public float topHitTime = 3f;

    //Multiplayer Char
    public float curRefreshTime = 0f;
    public bool isMultiplayerCharacter = false;

    private bool allowHit = true;
    
    private bool allowPump = false;
    private bool startPump = false;
    /// <summary>
    /// Holds the highest y reached since the balloon was lost; landing at least
    /// parachuteGoneDeathHeight below it kills the character.
    /// </summary>
    private float parachuteGoneHeight = -1f;
    public float parachuteGoneDeathHeight = 3f;

    public Transform shark;
    public bool isShark;

    //references
    public SpriteRenderer characterSprite;
    public BoxCollider2D characterBoxCollider;

    public GameObject balloon;

    private bool isDisableUpdown = false;

    // Use this for initialization
    void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        movingStatus = getMovingStatus();

        // With no input, the character coasts toward zero at acceleration per second and snaps to
        // 0 inside ±minSpeed, so with minSpeed 0.01 a speed of 0.008 becomes 0; speed must be
        // exactly 0 for a pump to start.
        if (movingStatus == 0) {
            if (speed < minSpeed && speed > -minSpeed) {
                speed = 0;
            }
            else if (speed < 0)
            {
                 //toward right
                speed = speed + Time.deltaTime * acceleration;
            }
            else {
                // toward left
                speed = speed - Time.deltaTime * acceleration;
            }
        }
        else {
            if (startPump) {
                pumpSuccess = false;
                characterAnimator.SetBool("pumpSuccess", false);
                startPump = false;
            }

            characterAnimator.SetTrigger("go");

            if (speed < maxSpeed)
            {
                speed = speed + Time.deltaTime * acceleration;
            }
        }

        // A pump starts once the character has come to rest after a landing; success is granted
        // two seconds later, and any pending grant is cancelled first.
        if (allowPump && speed == 0 && !startPump)
        {
            pumpSuccess = false;
            startPump = true;
            characterAnimator.SetBool("pumpSuccess", true);
            characterAnimator.SetTrigger("pump");
            CancelInvoke("invokeAllowPumpSuccess");
            Invoke("invokeAllowPumpSuccess", 2f);
            if (isMultiplayerCharacter) {
                SendUpdate('p');
            }
        }
        
        // Speed is a per-frame distance along the local x axis, scaled by timeScale so a pause
        // stops motion, and with the Y-flipped rotation a positive speed moves left in world
        // space.
        transform.Translate(speed * Time.timeScale, 0, 0);

        if (!isBalloon) {
            if ( parachuteGoneHeight < transform.position.y) {
                parachuteGoneHeight = transform.position.y;
            }
        }

        // Gravity is restored once the timer passes below zero, to gravityScale with a balloon or
        // to full gravity 1 when parachuting, in which case the fall height is also measured
        // afresh from here.
        if ( resetGravityCounter > 0) {
            resetGravityCounter -= Time.deltaTime;

            if (resetGravityCounter < 0) {
                if (isBalloon) {
                    GetComponent<Rigidbody2D>().gravityScale = gravityScale;
                }
                else {
                    GetComponent<Rigidbody2D>().gravityScale = 1;
                    parachuteGoneHeight = transform.position.y;
                }
                resetGravityCounter = 0;
            }
        }

        // A periodic sync is sent every refreshTime seconds while the game is not paused: 'g'
        // while a direction is held and '?' otherwise.
        if (isMultiplayerCharacter && Time.timeScale != 0.0f) {
            if (curRefreshTime <= 0f) {
                curRefreshTime = refreshTime;
                if (movingStatus != 0) {
                    SendUpdate('g');
                }
                else {
                    SendUpdate('?');
                }
            }
            else {
                curRefreshTime -= Time.deltaTime;
            }
        }
    }

    void invokeAllowPumpSuccess() {
        pumpSuccess = true;
    }

    public void SendUpdate(char ch) {    
        MultiplayerController.Instance.SendUpdate(transform.position, transform.rotation.y, ch);
    }

    /// <summary>
    /// Returns -1, 1 or 0 from the flags and turns the character around on the first frame of a new
    /// direction. Because speed is local, the turn negates it to keep world motion: facing right at
    /// 0.05 and pressing left gives -0.05, so the character still moves right until Update
    /// accelerates it through zero. A speed below minSpeed is scaled by -0.1 instead, so -0.02
    /// becomes 0.002, and a speed exactly equal to minSpeed is left unchanged.
    /// </summary>
    int getMovingStatus() {
        if (isMovingLeft && !isMovingRight) {
            if (movingStatus != -1) {
                if (transform.rotation.y == 0) {
                    transform.rotation = new Quaternion(0, 1, 0, 0);
                    if (speed > minSpeed) {
                        speed = -speed;
                    }
                    else if (speed < minSpeed) {
                        speed = -0.1f * speed;
                    }
                    
                }
            }
            return -1;
        }
        else if (!isMovingLeft && isMovingRight) {
            if (movingStatus != 1) {
                if (transform.rotation.y == 1)
                {
                    transform.rotation = new Quaternion(0, 0, 0, 0);
                    if (speed > minSpeed) {
                        speed = -speed;
                    }
                    else if (speed < minSpeed) {
                        speed = -0.1f * speed;
                    }
                }
            }
            return 1;
        }
        else {
            return 0;
        }
    }

    public void OnUpButtonPressed() {
        if (isDisableUpdown) {
            return;
        }

        GetComponent<Rigidbody2D>().gravityScale = -gravityScale;
        resetGravityCounter = resetGravityTime;
        
        sm.playUp();
        characterAnimator.SetTrigger("moving");
        if (isMultiplayerCharacter) {
            SendUpdate('u');
        }
    }

    public void OnDownButtonPressed() {
        if (isDisableUpdown) {
            return;
        }

        GetComponent<Rigidbody2D>().gravityScale = gravityScale * 2;
        resetGravityCounter = resetGravityTime;

        sm.playDown();
        characterAnimator.SetTrigger("moving");
        if (isMultiplayerCharacter) {
            SendUpdate('d');
        }
    }

    /// <summary>
    /// Without a balloon, touching an object whose name contains EnemyName kills the character. A
    /// ground landing checks the fall: a peak y of 5 landing at 1.5 is a drop of 3.5, which reaches
    /// the default 3 and kills, while a shorter drop allows a pump and keeps 10% of the speed.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D coll) {
        if (!isBalloon) {
            if (coll.gameObject.name.Contains(EnemyName)) {
                speed = -0.7f * speed;
                OnDeath();
            }
            else if (coll.gameObject.tag.Contains("ground")) {
                sm.playHitgrown();
                if (Mathf.Abs( parachuteGoneHeight - transform.position.y) >= parachuteGoneDeathHeight) {
                    OnDeath();
                }
                else {
                    allowPump = true;
                    parachuteGoneHeight = transform.position.y;
                    speed = 0.1f * speed;
                }
            }
        }
        else if (isDisableUpdown) {
            // With the parachute open and the balloon still attached, ground contact counts as one
            // more balloon hit, which takes status 1 to 0 and calls NearlyDeath.
            if (coll.gameObject.tag.Contains("ground")) {
                sm.playHitgrown();
                balloon.GetComponent<BalloonScript>().onValidHit();
                allowPump = true;
                speed = 0.1f * speed;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only a character not flagged multiplayer pops balloons; the balloon's own cooldown
        // decides whether the hit counts, and this character bounces back at 70% of its speed.
        if (!isMultiplayerCharacter && other.tag.Contains("balloon"))
        {
            sm.playKill();
            other.SendMessage("OnBalloonHit");
            speed = -0.7f * speed;
            
        }
        else if (other.tag.Contains("shark")) {
            // The int range gives 1..100. A chance of 1 always snatches, and 0 never does.
            // isShark stops a second snatch.
            if (Random.Range(1, 101) <= 100.0f * sharkAttackChance && !isShark) {
                isShark = true;
                // The suffix is added only once; the name is handed to the spawned shark's
                // sharkTarget, and kinematic mode stops physics from moving this object.
                if (!gameObject.name.Contains("target")) {
                    gameObject.name = gameObject.name + "_target";
                }

                //sync shark
                speed = 0;
                GetComponent<Rigidbody2D>().isKinematic = true;
                Instantiate(shark, transform.position, transform.rotation).GetComponent<sharkTarget>().target = gameObject.name;

                if (isMultiplayerCharacter) {
                    SendUpdate('s');
                }
            }
        }
        else if (other.tag.Contains("death"))
        {
            OnDeath();
        }
        else if (other.tag.Contains("oneway")) {
            // Entering a one-way platform's trigger from below disables collision with its
            // parent's solid box so the character can pass up through it, and OnTriggerExit2D
            // turns that collision back on.
            if (transform.position.y < other.transform.position.y)
            {
                Physics2D.IgnoreCollision(characterBoxCollider, other.transform.parent.GetComponent<BoxCollider2D>(), true);
            }
        }
        else if (other.tag.Contains("top"))
        {
            if (allowHit) {
                Invoke("topHit", topHitTime);
                allowHit = false;
            }
        }
        else if (other.tag.Contains("wing")) {
            if (isBalloon) {
                resetGravityCounter = resetGravityTime;
            }
            else {
                resetGravityCounter = 2 * resetGravityTime;
            }
            GetComponent<Rigidbody2D>().gravityScale = -25f * gravityScale;
            sm.playTorna();
        }
    }

    public void topHit()
    {
        allowHit = true;
        if (sm != null) {
            sm.playKill();
        }
        
        balloon.SendMessage("OnBalloonHit2");
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag.Contains("oneway"))
        {
            Physics2D.IgnoreCollision(characterBoxCollider, other.transform.parent.GetComponent<BoxCollider2D>(), false);
        }
        else if (other.tag.Contains("top"))
        {
            CancelInvoke("topHit");
            allowHit = true;
        }
    }

    void OnDeath()
    {
        sm.playDeath();
        Destroy(balloon);
        characterSprite.color = new Color(0f, 0f, 0f);
        characterBoxCollider.enabled = false;
        characterAnimator.SetTrigger("death");

        //Multiplayer death
        if (isMultiplayerCharacter) {
            SendUpdate('0');
        }
    }

    /// <summary>
    /// BalloonScript calls this at status 0; the balloon is hidden rather than destroyed so a pump
    /// can bring it back, and fall-height tracking starts here.
    /// </summary>
    public void NearlyDeath() {
        parachuteGoneHeight = transform.position.y;
        isBalloon = false;
        balloon.SetActive(false);
        GetComponent<Rigidbody2D>().gravityScale = 1;
    }

    /// <summary>
    /// The up push runs before the lock is set, because the lock would otherwise block it.
    /// </summary>
    public void OnParachuteOpen()
    {
        OnUpButtonPressed();
        isDisableUpdown = true;
    }

    public void restartBalloon()
    {
        isBalloon = true;
        balloon.GetComponent<BalloonScript>().reset();

        balloon.SetActive(true);
        balloon.GetComponent<Animator>().SetTrigger("restart");
    }

    /// <summary>
    /// The balloon is restored only when pumpSuccess has been granted and the balloon still exists,
    /// because OnDeath destroys it.
    /// </summary>
    public void OnPumpDone() {
        if (balloon != null && pumpSuccess) {
            sm.playPumpDone();
            allowPump = false;
            startPump = false;
            restartBalloon();
            isDisableUpdown = false;
            if (isMultiplayerCharacter) {
                SendUpdate('x');
            }
        }
    }
}
