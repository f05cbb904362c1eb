/*
 * Drives an Enemy by comparing positions every 0.5 s. CustomUpdate aims at the player balloon when
 * it is within viewRange and the enemy is not in a danger zone. Otherwise it aims at a random
 * point, re-rolled every changeRandomTargetTime seconds inside the rectangle spanned by two marker
 * objects. The sign of each axis of the aim sets the enemy's left/right flags and presses up or
 * down.
 */
using UnityEngine;

public class EnemyAI : MonoBehaviour {

    public Enemy enemy;

    [Range(0, 25)] public float viewRange = 6;
    public float changeRandomTargetTime = 4f;
    public float outDangerCoolDownTime = 1f;
    
    private bool isOnDanger = false;
    private int dangerZones = 0;

    private GameObject playerBalloon;
    private Vector2 direction;
    private Vector3 randomZoneTopLeft;
    private Vector3 randomZoneBotRight;
    private Vector2 randomTarget;

    void Start () {
        // The player balloon is looked up by name first, then by the Player tag, and CustomUpdate
        // retries the tag lookup while none is found.
        playerBalloon = GameObject.Find("playerballoon");

        if (playerBalloon == null) {
            playerBalloon = GameObject.FindWithTag("Player");
        }

        randomZoneTopLeft = GameObject.Find("randomZoneTopLeft").transform.position;
        randomZoneBotRight = GameObject.Find("randomZoneBotRight").transform.position;
        createRandomTarget();
        InvokeRepeating("createRandomTarget", changeRandomTargetTime, changeRandomTargetTime);

        InvokeRepeating("CustomUpdate", 0.5f, 0.5f);

    }

    void CustomUpdate() {
        if (playerBalloon == null) {
            playerBalloon = GameObject.FindWithTag("Player");
        }

        if (playerBalloon != null) {
            // For example, with the enemy at (0,0) and the player at (3,-2), the distance is about
            // 3.6, within the default 6, so the enemy turns right and presses down.
            if (!isOnDanger && Vector3.Distance(transform.position, playerBalloon.transform.position) <= viewRange) {
                chasePlayer();
            }
            else {
                chaseRandomTarget();
            }

            // A zero x difference leaves the previous flags in place.
            if (direction.x > 0) {
                enemy.isMovingRight = true;
                enemy.isMovingLeft = false;
            }
            else if (direction.x < 0) {
                enemy.isMovingRight = false;
                enemy.isMovingLeft = true;
            }

            if (direction.y > 0)
            {
                enemy.OnUpButtonPressed();
            }
            else if (direction.y < 0)
            {
                
                enemy.OnDownButtonPressed();
            }

        }
        else {
            // With no player found, both flags are cleared so the enemy coasts.
            enemy.isMovingRight = false;
            enemy.isMovingLeft = false;
        }
    }

    void chasePlayer() {
        direction.x = playerBalloon.transform.position.x - transform.position.x;
        direction.y = playerBalloon.transform.position.y - transform.position.y;
    }

    void chaseRandomTarget()
    {
        direction.x = randomTarget.x - transform.position.x;
        direction.y = randomTarget.y - transform.position.y;
    }

    void createRandomTarget() {
        float x = Random.Range(randomZoneTopLeft.x, randomZoneBotRight.x);
        // The y coordinate runs from the bottom marker up to the top one.
        float y = Random.Range(randomZoneBotRight.y, randomZoneTopLeft.y);
        randomTarget = new Vector2(x, y);
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.tag.Contains("danger")) {
            // Overlapping zones are counted so that leaving one while inside another keeps the
            // danger, and entering a zone cancels any pending clear.
            dangerZones++;
            isOnDanger = true;
            CancelInvoke("invokeOffDanger");
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag.Contains("danger"))
        {
            // Danger stays set for outDangerCoolDownTime seconds after leaving the last zone.
            if (--dangerZones == 0) {
                Invoke("invokeOffDanger", outDangerCoolDownTime);
            }
        }
    }

    void invokeOffDanger() {
        isOnDanger = false;
    }
}
