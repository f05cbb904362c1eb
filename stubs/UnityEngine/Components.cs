// Stand-in for the Unity engine: the components that the scripts use. Physics, rendering,
// animation and sound are not simulated; what the scripts tell them is kept to be read.
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// An orthographic camera.
    /// </summary>
    public class Camera : Behaviour {
        public float orthographicSize = 5;

        public Vector3 ScreenToWorldPoint(Vector3 p) {
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (2 * p.x / Screen.width - 1) * w, c.y + (2 * p.y / Screen.height - 1) * h, c.z + p.z);
        }
    }

    public class Rigidbody2D : Component {
        public float gravityScale = 1;
        public bool isKinematic;
    }

    public class Collider2D : Behaviour {
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
    }

    public class Collision2D {
        public GameObject gameObject;
        public Collider2D collider;
    }

    public static class Physics2D {
        /// <summary>
        /// The collider pairs whose collisions are ignored.
        /// </summary>
        public static HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true) {
            if (ignore) {
                ignored.Add((a, b));
            }
            else {
                ignored.Remove((a, b));
            }
        }
    }

    public class SpriteRenderer : Component {
        public Color color = new Color(1, 1, 1);
    }

    public class Animator : Behaviour {
        /// <summary>
        /// Each trigger set, by name, and each bool set, as "name=value".
        /// </summary>
        public List<string> log = new List<string>();

        public void SetTrigger(string name) {
            log.Add(name);
        }

        public void SetBool(string name, bool value) {
            log.Add(name + "=" + value);
        }
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        /// <summary>
        /// Each clip played, in order.
        /// </summary>
        public List<AudioClip> played = new List<AudioClip>();

        public void Play() {
            played.Add(clip);
        }

        public void PlayOneShot(AudioClip clip) {
            played.Add(clip);
        }
    }
}
