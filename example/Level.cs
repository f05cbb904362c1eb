/*
 * Resets the engine's static scene, then builds every object of one level in the constructor and
 * sets by hand each script field that a scene would set. Because of the reset, a new Level drops
 * the objects, pending invokes and ignored collider pairs of the one before. Fighter makes a body
 * with a balloon child, and the constructor turns it into the player, or into the enemy with
 * EnemyAI. No Awake, Start or Update runs until the first Run or Engine.Frame.
 */
using UnityEngine;

/// <summary>
/// Builds one level as its scene would, wiring the real scripts of src/. The start and the tests
/// share it, and deliver collisions through Collide as the engine's physics would.
/// </summary>
public class Level {
    /// <summary>
    /// One frame is 0.02 s, so one second of game time is 50 frames; Run and the tests count time
    /// in these frames.
    /// </summary>
    public const float FrameTime = 0.02f;

    public Camera mainCam;
    public BordersScript borders;
    public SoundManager sm;
    public BackgroundMusic music;
    public GameObject shark;
    public Character player;
    public BalloonScript playerBalloon;
    public Enemy enemy;
    public EnemyAI enemyAI;
    public BalloonScript enemyBalloon;
    public DownScript down;
    public Dismiss dismiss;
    public ActiveChild activeChild;

    public Level() {
        // Must come before the first new GameObject. Each GameObject adds itself to Engine's
        // static list, which only Reset empties, and Reset also sets Time.time back to 0 and
        // timeScale to 1.
        Engine.Reset();
        // With the camera's orthographicSize of 5, an 800 by 480 screen gives a view 10 units high
        // and 50/3 (about 16.67) wide, which are the sizes BordersFitTheScreen expects.
        Screen.width = 800;
        Screen.height = 480;
        mainCam = new GameObject("Main Camera").AddComponent<Camera>();
        mainCam.transform.position = new Vector3(0, 0, -10);
        borders = new GameObject("Borders").AddComponent<BordersScript>();
        borders.mainCam = mainCam;
        borders.topWall = new GameObject("topWall").AddComponent<BoxCollider2D>();
        borders.leftFlag = new GameObject("leftFlag").transform;
        borders.rightFlag = new GameObject("rightFlag").transform;
        borders.canvas = new GameObject("Canvas").AddComponent<RectTransform>();

        GameObject sound = new GameObject("SoundManager");
        // Added before SoundManager, which fetches the AudioSource on every play; the tests read
        // what this source played.
        sound.AddComponent<AudioSource>();
        sm = sound.AddComponent<SoundManager>();
        sm.upSound = Clip("up");
        sm.downSound = Clip("down");
        sm.hitgrownSound = Clip("hitgrown");
        sm.killSound = Clip("kill");
        sm.tornaSound = Clip("torna");
        sm.deathSound = Clip("death");
        sm.pumpDoneSound = Clip("pumpDone");

        GameObject musicObject = new GameObject("BackgroundMusic");
        musicObject.AddComponent<AudioSource>();
        music = musicObject.AddComponent<BackgroundMusic>();
        music.arr = new[] { Clip("song1"), Clip("song2"), Clip("song3") };

        shark = new GameObject("shark");
        shark.AddComponent<sharkTarget>();
        // Taken out of the scene, the prefab never runs, so its sharkTarget's Start stays unrun.
        // Only the copies that Instantiate puts into the scene get Start, each on its first frame.
        Engine.Prefab(shark);

        playerBalloon = Fighter("Player", "Player", "playerballoon", new Vector3(-3, -2, 0));
        GameObject p = playerBalloon.transform.parent.gameObject;
        player = p.AddComponent<Character>();
        player.maxSpeed = 0.05f;
        player.characterAnimator = p.GetComponent<Animator>();
        player.sm = sm;
        player.shark = shark.transform;
        player.characterSprite = p.GetComponent<SpriteRenderer>();
        player.characterBoxCollider = p.GetComponent<BoxCollider2D>();
        player.balloon = playerBalloon.gameObject;

        enemyBalloon = Fighter("Enemy", "Untagged", "balloon", new Vector3(3, 1, 0));
        GameObject e = enemyBalloon.transform.parent.gameObject;
        enemy = e.AddComponent<Enemy>();
        enemy.maxSpeed = 0.03f;
        enemy.characterAnimator = e.GetComponent<Animator>();
        enemy.sm = sm;
        enemy.shark = shark.transform;
        enemy.characterSprite = e.GetComponent<SpriteRenderer>();
        enemy.characterBoxCollider = e.GetComponent<BoxCollider2D>();
        enemy.balloon = enemyBalloon.gameObject;
        enemyAI = e.AddComponent<EnemyAI>();
        enemyAI.enemy = enemy;
        new GameObject("randomZoneTopLeft").transform.position = new Vector3(-6, 4, 0);
        new GameObject("randomZoneBotRight").transform.position = new Vector3(6, -3, 0);

        down = new GameObject("DownButton").AddComponent<DownScript>();
        down.character = player;

        GameObject dismissObject = new GameObject("Dismiss");
        dismissObject.AddComponent<AudioSource>();
        dismiss = dismissObject.AddComponent<Dismiss>();
        dismiss.dismissSound = Clip("dismiss");
        dismiss.arr = new[] { new GameObject("Panel1").AddComponent<GUIEffects>(), new GameObject("Panel2").AddComponent<GUIEffects>() };

        activeChild = new GameObject("ActiveChild").AddComponent<ActiveChild>();
        activeChild.child = new GameObject("Child");
        activeChild.child.transform.parent = activeChild.transform;
        activeChild.child.SetActive(false);
    }

    /// <summary>
    /// A fighter's body with its balloon child; the fighter's own scripts are added by the caller.
    /// </summary>
    static BalloonScript Fighter(string name, string tag, string balloonTag, Vector3 position) {
        GameObject g = new GameObject(name);
        g.tag = tag;
        g.transform.position = position;
        // 0.8 is the resting gravity that the Flap test expects back after each up or down press.
        g.AddComponent<Rigidbody2D>().gravityScale = 0.8f;
        g.AddComponent<BoxCollider2D>();
        g.AddComponent<SpriteRenderer>();
        g.AddComponent<Animator>();
        GameObject b = new GameObject(balloonTag);
        b.tag = balloonTag;
        b.transform.parent = g.transform;
        // Sits 0.8 above the body; LandAndPump expects a refilled balloon back at this offset.
        b.transform.localPosition = new Vector3(0, 0.8f, 0);
        b.AddComponent<BoxCollider2D>();
        b.AddComponent<Animator>();
        return b.AddComponent<BalloonScript>();
    }

    /// <summary>
    /// A blank placeholder for a missing sound.
    /// </summary>
    static AudioClip Clip(string name) {
        return new AudioClip { name = name };
    }

    /// <summary>
    /// An object of the level that fighters touch: ground, platforms and trigger zones.
    /// </summary>
    public static Collider2D Thing(string name, string tag, Vector3 position) {
        GameObject g = new GameObject(name);
        g.tag = tag;
        g.transform.position = position;
        // Only a tagged collider with no scripts; the tests give it its role by the tag (ground,
        // death, top, oneway and others).
        return g.AddComponent<BoxCollider2D>();
    }

    public static void Collide(Component who, Collider2D other) {
        // Nothing checks that the two objects really touch. The message goes at once to every
        // MonoBehaviour on who's object, but only while that object is active.
        who.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject, collider = other });
    }

    public void Run(float seconds) {
        // Seconds are rounded to whole frames: Run(0.52f) is 26 frames, Run(0.1f) is 5, and under
        // 0.01 s is none. Rounding also stops a quotient just above a whole number, such as
        // 15.0001, from adding an extra frame.
        for (int i = 0; i < System.Math.Round(seconds / FrameTime); i++) {
            Engine.Frame(FrameTime);
        }
    }
}
