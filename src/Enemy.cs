/*
 * Enemy counterpart of Character, steered by setting its flags and calling its up and down
 * methods, which EnemyAI does. Movement, gravity timing, one-way platforms, top zones and the
 * balloon-to-parachute cycle follow the same steps as in Character. The differences are that there
 * is no steering while the balloon is gone, and a pump restores the balloon without the two-second
 * wait. Collisions with other enemies are ignored, wing pushes are twice as strong, and death is
 * forwarded to a gun or bazooka script chosen by name. Nothing is sent over the network.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {
    public bool isMovingLeft = false;
    public bool isMovingRight = false;
    public float speed;
    public float maxSpeed;
    public float acceleration = 1f;
    public float gravityScale = 0.8f;
    public float resetGravityTime = 0.2f;
    public float minSpeed = 0.01f;

    private int movingStatus;
    private float resetGravityCounter = 0;

    public Animator characterAnimator;

    public SoundManager sm;

    //status
    public bool isBalloon = true;

    private bool allowHit = true;
    public float topHitTime = 3f;

    private bool allowPump = false;
    private bool startPump = false;
    private float parachuteGoneHeight = -1f;
    public float parachuteGoneDeathHeight = 3f;

    public Transform shark;
    public bool isShark;
    [Range(0, 1)] public float sharkAttackChance = 1.0f;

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
        // Without a balloon the flags are ignored, so a parachuting enemy only coasts.
        if (!isBalloon) {
            movingStatus = 0;
        }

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
                characterAnimator.SetBool("pumpSuccess", false);
                startPump = false;
            }

            if (speed < maxSpeed)
            {
                speed = speed + Time.deltaTime * acceleration;
            }
        }

        // A pump starts when the enemy is at rest after landing; there is no success timer, so any
        // OnPumpDone call while the balloon exists restores it.
        if (allowPump && speed == 0 && !startPump)
        {
            startPump = true;
            characterAnimator.SetBool("pumpSuccess", true);
            characterAnimator.SetTrigger("pump");
            
        }
        
        transform.Translate(speed * Time.timeScale, 0, 0);

        if (!isBalloon) {
            if ( parachuteGoneHeight < transform.position.y) {
                parachuteGoneHeight = transform.position.y;
            }
        }

        // A timed gravity change from up, down or wing is undone once the counter drops below
        // zero, back to gravityScale with a balloon or to 1 without one.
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
    }

    /// <summary>
    /// Turns on the first frame of a new direction and negates speed to keep world motion, so 0.05
    /// becomes -0.05; a speed below minSpeed is scaled by -0.1 instead.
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
        
        characterAnimator.SetTrigger("moving");
    }

    public void OnDownButtonPressed() {
        if (isDisableUpdown) {
            return;
        }

        GetComponent<Rigidbody2D>().gravityScale = gravityScale * 2;
        resetGravityCounter = resetGravityTime;

        characterAnimator.SetTrigger("moving");
    }

    /// <summary>
    /// Without a balloon, touching a body whose name contains "lay" kills the enemy. A ground
    /// landing kills if it is at least parachuteGoneDeathHeight below the peak: a peak of 4 landing
    /// at 0.5 is a drop of 3.5, which reaches 3 and kills. A shorter drop allows a pump and cuts
    /// speed to 10%.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D coll) {
        if (!isBalloon) {
            if (coll.gameObject.name.Contains("lay")) {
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
            // With the parachute open, any collision plays the hit sound, but only ground contact
            // counts as a balloon hit, taking status 1 to 0.
            sm.playHitgrown();
            if (coll.gameObject.tag.Contains("ground")) {
                
                balloon.GetComponent<BalloonScript>().onValidHit();
                allowPump = true;
                speed = 0.1f * speed;
            }
        }

        // Collision with another enemy is turned off after the first contact, so enemies pass
        // through each other from then on.
        if (coll.gameObject.name.Contains("nemy"))
        {
            Physics2D.IgnoreCollision(characterBoxCollider, coll.collider);
        }
        
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only the player's balloon is popped here, and its cooldown in BalloonScript decides
        // whether the hit counts.
        if (other.tag.Contains("playerballoon"))
        {
            sm.playKill();
            other.SendMessage("OnBalloonHit");
            speed = -0.7f * speed;
            
        }
        else if (other.tag.Contains("shark")) {
            // Same 1..100 roll as the player's.
            if (Random.Range(1, 101) <= 100.0f * sharkAttackChance && !isShark) {
                isShark = true;
                // The suffix is added only once and the name is passed to the shark's sharkTarget,
                // while kinematic mode holds the enemy still.
                if (!gameObject.name.Contains("target")) {
                    gameObject.name = gameObject.name + "_target";
                }

                //sync shark
                speed = 0;
                GetComponent<Rigidbody2D>().isKinematic = true;
                Instantiate(shark, transform.position, transform.rotation).GetComponent<sharkTarget>().target = gameObject.name;
            }
        }
        else if (other.tag.Contains("death"))
        {
            OnDeath();
        }
        else if (other.tag.Contains("oneway")) {
            // Entering a one-way platform from below disables collision with its solid parent box
            // until the trigger is left.
            if (transform.position.y < other.transform.position.y)
            {
                Physics2D.IgnoreCollision(characterBoxCollider, other.transform.parent.GetComponent<BoxCollider2D>(), true);
            }
        }
        else if (other.tag.Contains("top"))
        {
            // Staying in a top zone for topHitTime seconds runs topHit, which here is a normal
            // cooldown-checked hit, and leaving the zone cancels it.
            if (allowHit) {
                Invoke("topHit", topHitTime);
                allowHit = false;
            }
        }
        else if (other.tag.Contains("wing")) {
            // A wing push sets gravity to -50 times gravityScale for resetGravityTime, with or
            // without a balloon.
            resetGravityCounter = resetGravityTime;
            GetComponent<Rigidbody2D>().gravityScale = -50f * gravityScale;
            sm.playTorna();
        }
    }

    public void topHit()
    {
        allowHit = true;
        if (sm != null) {
            sm.playKill();
        }
        
        // The balloon may already have been destroyed by OnDeath.
        if (balloon != null){
            balloon.SendMessage("OnBalloonHit");
        }
        
        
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
        // Death is forwarded to the weapon script picked by the object's name before the shared
        // death steps run.
        if (gameObject.name.Contains("Gun"))
        {
            GetComponent<gunScript>().OnDeath();
        }
        else if (gameObject.name.Contains("Bazo"))
        {
            GetComponent<bazookaScript>().OnDeath();
        }
        sm.playDeath();
        Destroy(balloon);
        characterSprite.color = new Color(0f, 0f, 0f);
        characterBoxCollider.enabled = false;
        characterAnimator.SetTrigger("death");
    }

    /// <summary>
    /// BalloonScript calls this at status 0; the balloon is hidden, not destroyed, so a pump can
    /// bring it back.
    /// </summary>
    public void NearlyDeath() {
        parachuteGoneHeight = transform.position.y;
        isBalloon = false;
        balloon.SetActive(false);
        GetComponent<Rigidbody2D>().gravityScale = 1;
    }

    public void OnParachuteOpen()
    {
        // The enemy is pushed up before locking, because the lock would block the push.
        OnUpButtonPressed();
        isDisableUpdown = true;
    }

    public void restartBalloon() {
        isBalloon = true;
        balloon.GetComponent<BalloonScript>().reset();

        balloon.SetActive(true);
        balloon.GetComponent<Animator>().SetTrigger("restart");
    }

    public void OnPumpDone() {
        if (balloon != null) {
            sm.playPumpDone();
            allowPump = false;
            startPump = false;
            restartBalloon();
            isDisableUpdown = false;
        }
    }
}
