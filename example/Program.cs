using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: builds the level and plays the engine's part for five seconds of game time, with the
/// player's input, a balloon touch and a landing, printing the fighters once a second.
/// </summary>
public static class Program {
    public static void Main() {
        Level level = new Level();
        Character player = level.player;
        Collider2D ground = Level.Thing("ground", "ground", new Vector3(0, -2.5f, 0));
        AudioSource sounds = level.sm.GetComponent<AudioSource>();
        int heard = 0;
        player.isMovingRight = true;
        for (int frame = 1; frame <= 250; frame++) {
            Engine.Frame(Level.FrameTime);
            if (frame == 45) {
                player.OnUpButtonPressed();
            }
            if (frame == 95) {
                level.down.MouseDownEvent();
            }
            if (frame == 120) {
                player.SendMessage("OnTriggerEnter2D", level.enemyBalloon.GetComponent<Collider2D>());
            }
            if (frame == 200) {
                Level.Collide(player, ground);
            }
            if (frame % 50 == 0) {
                Console.WriteLine($"t={frame * Level.FrameTime:F0}s");
                Console.WriteLine($"  player {player.transform.position} speed {player.speed:F3} gravity {player.GetComponent<Rigidbody2D>().gravityScale:F2} balloon {level.playerBalloon.balloonStatus}");
                Console.WriteLine($"  enemy  {level.enemy.transform.position} speed {level.enemy.speed:F3} gravity {level.enemy.GetComponent<Rigidbody2D>().gravityScale:F2} balloon {level.enemyBalloon.balloonStatus}");
                Console.WriteLine($"  sounds {string.Join(", ", sounds.played.Skip(heard).Select(c => c.name))}");
                heard = sounds.played.Count;
            }
        }
    }
}
