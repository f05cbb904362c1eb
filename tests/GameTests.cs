/*
 * Each test builds a fresh Level, which resets the shared static scene. It then drives the level
 * through the scripts' public methods and through SendMessage for trigger and collision events,
 * and advances time with Level.Run. It checks fighter fields, what the AudioSource played,
 * Physics2D.ignored, and the datagrams the multiplayer controller sends to a loopback UDP socket.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The engine's scene is one static whole, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
    /// <summary>
    /// Returns clip names in play order; Level names each clip after its sound, such as "kill".
    /// </summary>
    static List<string> Sounds(Level level) {
        return level.sm.GetComponent<AudioSource>().played.Select(c => c.name).ToList();
    }

    static void Touch(Component who, Collider2D other) {
        // Reaches every MonoBehaviour on who's object, so on the enemy both Enemy and EnemyAI get
        // the trigger.
        who.SendMessage("OnTriggerEnter2D", other);
    }

    static void PopPlayerBalloon(Level level, int times) {
        // Each round is a touch followed by 0.4 s (20 frames), because a touch 0.1 s after a
        // counted hit is ignored, as HitsWithinFlashTimeAreIgnored shows. Three rounds leave the
        // player without a balloon, as LandAndPump checks.
        for (int i = 0; i < times; i++) {
            Touch(level.enemy, level.playerBalloon.GetComponent<Collider2D>());
            level.Run(0.4f);
        }
    }

    static void AssertDead(Character p) {
        // This == is the engine's, which counts a destroyed object as null.
        Assert.True(p.balloon == null);
        Assert.Equal(new Color(0, 0, 0), p.characterSprite.color);
        Assert.False(p.characterBoxCollider.enabled);
    }

    [Fact]
    public void Fly() {
        Level level = new Level();
        Character p = level.player;
        p.isMovingRight = true;
        level.Run(1);
        Assert.InRange(p.speed, 0.05f, 0.07f);
        Assert.True(p.transform.position.x > -2);

        p.isMovingRight = false;
        p.isMovingLeft = true;
        level.Run(Level.FrameTime);
        // A single frame of moving left is expected to turn rotation.y to 1 and make the speed
        // negative.
        Assert.Equal(1, p.transform.rotation.y);
        Assert.True(p.speed < 0);
        level.Run(0.5f);
        float x = p.transform.position.x;
        level.Run(0.5f);
        Assert.True(p.transform.position.x < x);

        p.isMovingLeft = false;
        level.Run(0.5f);
        Assert.Equal(0, p.speed);
    }

    [Fact]
    public void Flap() {
        Level level = new Level();
        Rigidbody2D body = level.player.GetComponent<Rigidbody2D>();
        // Runs one frame first so that the scripts' Awake and Start have run before the press.
        level.Run(Level.FrameTime);
        level.player.OnUpButtonPressed();
        // From the resting 0.8, up is expected to give -0.8 and down 1.6, each returning to 0.8
        // within 0.3 s (15 frames).
        Assert.Equal(-0.8f, body.gravityScale);
        level.Run(0.3f);
        Assert.Equal(0.8f, body.gravityScale);
        level.down.MouseDownEvent();
        Assert.Equal(1.6f, body.gravityScale);
        level.Run(0.3f);
        Assert.Equal(0.8f, body.gravityScale);
        Assert.Equal(new[] { "up", "down" }, Sounds(level));

        level.down.character = null;
        level.down.MouseDownEvent();
        Assert.Equal(0.8f, body.gravityScale);
    }

    [Fact]
    public void PopBalloon() {
        Level level = new Level();
        Collider2D balloon = level.enemyBalloon.GetComponent<Collider2D>();
        level.Run(0.1f);
        // Each touch, with 0.4 s between touches, takes one step off balloonStatus, from 3 down to
        // 0, and plays kill. At 1 the enemy's gravity is -0.8, and at 0 its balloon object is
        // inactive.
        Touch(level.player, balloon);
        Assert.Equal(2, level.enemyBalloon.balloonStatus);
        level.Run(0.4f);
        Touch(level.player, balloon);
        Assert.Equal(1, level.enemyBalloon.balloonStatus);
        Assert.Equal(-0.8f, level.enemy.GetComponent<Rigidbody2D>().gravityScale);
        level.Run(0.4f);
        Touch(level.player, balloon);
        Assert.Equal(0, level.enemyBalloon.balloonStatus);
        Assert.False(level.enemy.isBalloon);
        Assert.False(level.enemyBalloon.gameObject.activeSelf);
        Assert.Equal(new[] { "kill", "kill", "kill" }, Sounds(level));
    }

    [Fact]
    public void HitsWithinFlashTimeAreIgnored() {
        Level level = new Level();
        level.Run(0.1f);
        PopPlayerBalloon(level, 1);
        // After one round the status is 2; this touch counts and makes it 1, and the next touch,
        // 0.1 s later, is expected to be ignored.
        Touch(level.enemy, level.playerBalloon.GetComponent<Collider2D>());
        level.Run(0.1f);
        Touch(level.enemy, level.playerBalloon.GetComponent<Collider2D>());
        Assert.Equal(1, level.playerBalloon.balloonStatus);
    }

    [Fact]
    public void LandAndPump() {
        Level level = new Level();
        Character p = level.player;
        Collider2D ground = Level.Thing("ground", "ground", new Vector3(0, -3, 0));
        level.Run(0.1f);
        PopPlayerBalloon(level, 3);
        Assert.False(p.isBalloon);
        p.transform.position = new Vector3(-3, -3, 0);
        Level.Collide(p, ground);
        level.Run(1);
        // Called by hand: one second after landing, the pump is not yet done. At 2.1 s it refills
        // the balloon to 3 and puts it back at its offset, even though the test moved it.
        p.OnPumpDone();
        Assert.False(p.isBalloon);

        level.Run(1.1f);
        level.playerBalloon.transform.localPosition = new Vector3(1, 1, 0);
        p.OnPumpDone();
        Assert.True(p.isBalloon);
        Assert.True(level.playerBalloon.gameObject.activeSelf);
        Assert.Equal(3, level.playerBalloon.balloonStatus);
        Assert.Equal(new Vector3(0, 0.8f, 0), level.playerBalloon.transform.localPosition);
        Assert.Equal(new[] { "hitgrown", "pumpDone" }, Sounds(level).Skip(4));
    }

    [Fact]
    public void MovingCancelsThePump() {
        Level level = new Level();
        Character p = level.player;
        level.Run(0.1f);
        PopPlayerBalloon(level, 3);
        Level.Collide(p, Level.Thing("ground", "ground", new Vector3(0, -3, 0)));
        level.Run(1.5f);
        // The player moves briefly after 1.5 s on the ground. At 0.6 s later, 2.2 s after landing,
        // the pump is still expected to be undone, and it is done after 2 s more.
        p.isMovingRight = true;
        level.Run(0.1f);
        p.isMovingRight = false;
        level.Run(0.6f);
        p.OnPumpDone();
        Assert.False(p.isBalloon);
        level.Run(2);
        p.OnPumpDone();
        Assert.True(p.isBalloon);
    }

    [Fact]
    public void Die() {
        Level level = new Level();
        level.Run(0.1f);
        PopPlayerBalloon(level, 3);
        level.player.transform.position = new Vector3(-3, -5, 0);
        // The same landing as in LandAndPump but at y -5, where it is expected to kill instead.
        Level.Collide(level.player, Level.Thing("ground", "ground", new Vector3(0, -5, 0)));
        AssertDead(level.player);
        Assert.Equal("death", Sounds(level).Last());
        level.Run(2.5f);
        // A dead fighter is not refilled by the pump, even 2.5 s later.
        level.player.OnPumpDone();
        Assert.False(level.player.isBalloon);

        level = new Level();
        level.Run(0.1f);
        PopPlayerBalloon(level, 3);
        // Without balloons, touching the enemy's body kills. Below, a trigger tagged death kills
        // even with all three balloons.
        Level.Collide(level.player, level.enemy.characterBoxCollider);
        AssertDead(level.player);

        level = new Level();
        level.Run(0.1f);
        Touch(level.player, Level.Thing("water", "death", new Vector3(0, -5, 0)));
        AssertDead(level.player);
    }

    [Fact]
    public void TopZone() {
        Level level = new Level();
        Collider2D top = Level.Thing("top", "top", new Vector3(0, 5, 0));
        level.Run(0.1f);
        // Two seconds in the top zone and then out leaves all three balloons after 2 s more.
        // Touching it again and staying 3.1 s is expected to leave one.
        Touch(level.player, top);
        level.Run(2);
        level.player.SendMessage("OnTriggerExit2D", top);
        level.Run(2);
        Assert.Equal(3, level.playerBalloon.balloonStatus);

        Touch(level.player, top);
        level.Run(3.1f);
        Assert.Equal(1, level.playerBalloon.balloonStatus);
    }

    [Fact]
    public void OneWayPlatform() {
        Level level = new Level();
        Collider2D platform = Level.Thing("platform", "Untagged", new Vector3(0, 0, 0));
        Collider2D trigger = Level.Thing("platformTrigger", "oneway", new Vector3(0, 0, 0));
        // The trigger is a child of the platform. The pair is checked with the player's collider
        // first, because tuple order matters in the set.
        trigger.transform.parent = platform.transform;
        (Collider2D, Collider2D) pair = (level.player.characterBoxCollider, platform);

        level.player.transform.position = new Vector3(0, 1, 0);
        // From above (y 1 over the platform at 0), the collision stays. From below (y -1), the
        // pair is ignored until the player leaves the trigger.
        Touch(level.player, trigger);
        Assert.DoesNotContain(pair, Physics2D.ignored);

        level.player.transform.position = new Vector3(0, -1, 0);
        Touch(level.player, trigger);
        Assert.Contains(pair, Physics2D.ignored);
        level.player.SendMessage("OnTriggerExit2D", trigger);
        Assert.DoesNotContain(pair, Physics2D.ignored);
    }

    [Fact]
    public void Wing() {
        Level level = new Level();
        Touch(level.player, Level.Thing("wing", "wing", new Vector3(0, 0, 0)));
        Assert.Equal(-20f, level.player.GetComponent<Rigidbody2D>().gravityScale, 4);
        Assert.Equal(new[] { "torna" }, Sounds(level));
    }

    [Fact]
    public void Shark() {
        Level level = new Level();
        Collider2D shark = Level.Thing("sharkZone", "shark", new Vector3(0, -4, 0));
        // With a chance of 0, a thousand touches each must start no attack.
        level.player.sharkAttackChance = 0;
        level.enemy.sharkAttackChance = 0;
        for (int i = 0; i < 1000; i++) {
            Touch(level.player, shark);
            Touch(level.enemy, shark);
        }
        Assert.Equal("Player", level.player.name);
        Assert.Equal("Enemy", level.enemy.name);

        level.player.sharkAttackChance = 1;
        // A nonzero speed, so the attack can be seen to stop it.
        level.player.speed = 0.05f;
        // One frame runs before the touch. The next frame is expected to kill the player, as a
        // shark copy's Start finds the fighter by its new name Player_target.
        level.Run(Level.FrameTime);
        Touch(level.player, shark);
        Assert.Equal("Player_target", level.player.name);
        Assert.Equal(0, level.player.speed);
        Assert.True(level.player.GetComponent<Rigidbody2D>().isKinematic);
        level.Run(Level.FrameTime);
        AssertDead(level.player);

        Touch(level.player, shark);
        level.Run(Level.FrameTime);
        // A second touch after death must not play the death sound again.
        Assert.Single(Sounds(level), "death");
    }

    [Fact]
    public void Multiplayer() {
        using UdpClient opponent = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        opponent.Client.ReceiveTimeout = 2000;
        MultiplayerController.Instance.port = ((IPEndPoint)opponent.Client.LocalEndPoint).Port;
        Level level = new Level();
        Character p = level.player;
        p.isMultiplayerCharacter = true;
        level.playerBalloon.isMultiplayerCharacter = true;
        IPEndPoint from = null;
        void Expect(char status) {
            // Compares against the position at the time of receiving, so no frame may run between
            // the send and this call.
            byte[] data = opponent.Receive(ref from);
            Assert.Equal(status, (char)data[0]);
            Assert.Equal(p.transform.position.x, System.BitConverter.ToSingle(data, 1));
            Assert.Equal(p.transform.position.y, System.BitConverter.ToSingle(data, 5));
            Assert.Equal(p.transform.rotation.y, System.BitConverter.ToSingle(data, 9));
        }

        p.isMovingLeft = true;
        level.Run(Level.FrameTime);
        Expect('g');
        p.isMovingLeft = false;
        p.OnUpButtonPressed();
        Expect('u');
        Touch(level.enemy, level.playerBalloon.GetComponent<Collider2D>());
        Expect('1');

        // At timeScale 0 the 50 frames add no game time, and nothing may be sent; after 0.3 s of
        // normal time, a '?' update is due.
        Time.timeScale = 0;
        level.Run(1);
        Assert.Equal(0, opponent.Available);
        Time.timeScale = 1;
        level.Run(0.3f);
        Expect('?');
    }

    [Fact]
    public void EnemyFighter() {
        Level level = new Level();
        level.Run(0.1f);
        PopPlayerBalloon(level, 1);
        // One round costs the player one balloon and one kill sound.
        Assert.Equal(2, level.playerBalloon.balloonStatus);
        Assert.Equal(new[] { "kill" }, Sounds(level));

        Touch(level.enemy, Level.Thing("top", "top", new Vector3(0, 5, 0)));
        // Staying 3.1 s in the top zone is expected to leave the enemy two balloons.
        level.Run(3.1f);
        Assert.Equal(2, level.enemyBalloon.balloonStatus);
    }

    [Fact]
    public void WeaponsArePutAwayOnDeath() {
        foreach (string name in new[] { "EnemyGun", "EnemyBazooka" }) {
            Level level = new Level();
            // The enemy is renamed to each weapon's name before its weapon script is added. After
            // the death trigger, the weapon is expected to be hidden and the balloon gone.
            level.enemy.name = name;
            GameObject weapon = new GameObject("weapon");
            if (name.Contains("Gun")) {
                level.enemy.gameObject.AddComponent<gunScript>().gun = weapon;
            }
            else {
                level.enemy.gameObject.AddComponent<bazookaScript>().bazooka = weapon;
            }
            Touch(level.enemy, Level.Thing("water", "death", new Vector3(0, -5, 0)));
            Assert.False(weapon.activeSelf);
            Assert.True(level.enemy.balloon == null);
        }
    }

    [Fact]
    public void EnemyAIChasesThePlayerWithinViewRange() {
        Level level = new Level();
        level.enemy.transform.position = new Vector3(-1, 0, 0);
        // 0.52 s is 26 frames. At (-1, 0) the enemy is near the player at (-3, -2), which is to
        // its left and below, and it is expected to head left and down (gravity 1.6).
        level.Run(0.52f);
        Assert.True(level.enemy.isMovingLeft);
        Assert.Equal(1.6f, level.enemy.GetComponent<Rigidbody2D>().gravityScale);
    }

    [Fact]
    public void EnemyAIHeadsForItsRandomTargetOutOfRangeOrInDanger() {
        Level level = new Level();
        // Both corners at (10, 5) fix the random target there, so from (8, -2) the enemy is
        // expected to head right and up (gravity -0.8).
        GameObject.Find("randomZoneTopLeft").transform.position = new Vector3(10, 5, 0);
        GameObject.Find("randomZoneBotRight").transform.position = new Vector3(10, 5, 0);
        level.enemy.transform.position = new Vector3(8, -2, 0);
        level.Run(0.52f);
        Assert.True(level.enemy.isMovingRight);
        Assert.Equal(-0.8f, level.enemy.GetComponent<Rigidbody2D>().gravityScale);

        Collider2D danger = Level.Thing("danger", "danger", new Vector3(0, 0, 0));
        level.enemy.transform.position = new Vector3(-1, 0, 0);
        // Near the player but in a danger zone, it keeps heading right. It still does 0.5 s after
        // leaving, and it chases left 1.5 s after.
        Touch(level.enemy, danger);
        level.Run(0.5f);
        Assert.True(level.enemy.isMovingRight);
        level.enemy.SendMessage("OnTriggerExit2D", danger);
        level.Run(0.5f);
        Assert.True(level.enemy.isMovingRight);
        level.Run(1);
        Assert.True(level.enemy.isMovingLeft);

        // Back in danger within the cool-down, or still in an overlapping zone, it stays in danger.
        Collider2D other = Level.Thing("danger2", "danger", new Vector3(0, 0, 0));
        level.enemy.transform.position = new Vector3(-1, 0, 0);
        Touch(level.enemy, danger);
        level.enemy.SendMessage("OnTriggerExit2D", danger);
        level.Run(0.5f);
        Touch(level.enemy, danger);
        Touch(level.enemy, other);
        level.enemy.SendMessage("OnTriggerExit2D", danger);
        level.Run(1.5f);
        Assert.True(level.enemy.isMovingRight);
    }

    [Fact]
    public void BackgroundMusicPlaysOneOfItsClips() {
        Level level = new Level();
        level.Run(Level.FrameTime);
        AudioClip played = Assert.Single(level.music.GetComponent<AudioSource>().played);
        Assert.Contains(played, level.music.arr);
    }

    [Fact]
    public void BordersFitTheScreen() {
        Level level = new Level();
        level.Run(Level.FrameTime);
        // An 800 by 480 screen at orthographicSize 5 gives a view from (-25/3, -5) to (25/3, 5).
        // The flags and canvas match its edges and size, and the top wall is expected to be 25
        // wide with offset 5.5.
        Assert.Equal(25, level.borders.topWall.size.x, 3);
        Assert.Equal(5.5f, level.borders.topWall.offset.y, 3);
        Assert.Equal(-25 / 3f, level.borders.leftFlag.position.x, 3);
        Assert.Equal(5, level.borders.rightFlag.position.y, 3);
        Assert.Equal(50 / 3f, level.borders.canvas.sizeDelta.x, 3);
        Assert.Equal(10, level.borders.canvas.sizeDelta.y, 3);
    }

    [Fact]
    public void Menus() {
        Level level = new Level();
        level.dismiss.DismissAll();
        Assert.Equal("dismiss", Assert.Single(level.dismiss.GetComponent<AudioSource>().played).name);
        Assert.All(level.dismiss.arr, g => Assert.False(g.gameObject.activeSelf));
        level.activeChild.activeChild();
        Assert.True(level.activeChild.child.activeSelf);
    }
}
