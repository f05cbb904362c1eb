// Stand-in for the Unity engine: its objects, components and frame loop, so that the scripts run
// here. It keeps the engine's bookkeeping; it renders, simulates and plays nothing.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable 660, 661
namespace UnityEngine {
    public class Object {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// A destroyed object equals null, as in the engine.
        /// </summary>
        public static bool operator ==(Object a, Object b) {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        public static void Destroy(Object obj) {
            // Marks the object dead at once, whereas Unity waits until the end of the current
            // frame.
            obj.destroyed = true;
            if (obj is GameObject g) {
                Engine.objects.Remove(g);
                g.components.ForEach(c => c.destroyed = true);
                foreach (GameObject child in Engine.objects.Where(o => ReferenceEquals(o.transform.parent, g.transform)).ToList()) {
                    Destroy(child);
                }
            }
        }

        /// <summary>
        /// Copies the original's GameObject with its components into the scene and returns the copy's
        /// matching component (or the copy itself).
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.tag = source.tag;
            // Skip(1) leaves out the Transform, and children are not copied at all, whereas Unity
            // copies the whole hierarchy.
            foreach (Component c in source.components.Skip(1)) {
                Component clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return original is GameObject ? copy as T : copy.components.First(c => c.GetType() == original.GetType()) as T;
        }
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf = true;

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeInHierarchy {
            get { return activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            // Calls no OnEnable or OnDisable, which Unity would.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new() {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Calls the named method, public or private, on every MonoBehaviour of an active object.
        /// </summary>
        public void SendMessage(string methodName, object value = null) {
            if (activeInHierarchy) {
                // A method name that no behaviour has is passed over in silence, whereas Unity's
                // default logs an error when there is no receiver.
                components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Call(methodName, value));
            }
        }

        public static GameObject Find(string name) {
            return Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindWithTag(string tag) {
            return Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public string tag {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public override string name {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        public void SendMessage(string methodName, object value = null) {
            gameObject.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) {
            InvokeRepeating(methodName, time, 0);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) {
            Engine.invokes.Add(new Engine.Pending { target = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke(string methodName) {
            Engine.invokes.RemoveAll(p => ReferenceEquals(p.target, this) && p.method == methodName);
        }

        internal void Call(string methodName, object value = null) {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    public class Transform : Component {
        public Vector3 localPosition;
        /// <summary>
        /// Starts as all zeros rather than Unity's identity (0, 0, 0, 1); here the zero quaternion
        /// turns nothing.
        /// </summary>
        public Quaternion rotation;
        public Transform parent;

        public Vector3 position {
            get { return parent is null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent is null ? value : parent.rotation.inverse * (value - parent.position); }
        }

        /// <summary>
        /// Moves in local space: the rotation turns the offset.
        /// </summary>
        public void Translate(float x, float y, float z) {
            position = position + rotation * new Vector3(x, y, z);
        }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
    }

    /// <summary>
    /// The engine's own part: the scene, the pending invokes and the frame.
    /// </summary>
    public static class Engine {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Pending> invokes = new List<Pending>();

        internal class Pending {
            public MonoBehaviour target;
            public string method;
            public float due, rate;
        }

        public static void Reset() {
            objects.Clear();
            invokes.Clear();
            Physics2D.ignored.Clear();
            Time.time = 0;
            Time.timeScale = 1;
        }

        /// <summary>
        /// Keeps an object out of the scene, as a prefab: only its copies take part.
        /// </summary>
        public static void Prefab(GameObject g) {
            objects.Remove(g);
        }

        /// <summary>
        /// One frame: Awake, then Start, for behaviours not yet run, then Update, then the due invokes.
        /// </summary>
        public static void Frame(float seconds) {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            // Here Awake waits for the next Frame, whereas Unity calls it as soon as the component
            // is added to an active object.
            foreach (MonoBehaviour b in live.Where(b => !b.awoken)) {
                b.awoken = true;
                b.Call("Awake");
            }
            foreach (MonoBehaviour b in live.Where(b => b.enabled && !b.started)) {
                b.started = true;
                b.Call("Start");
            }
            foreach (MonoBehaviour b in live.Where(b => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)) {
                b.Call("Update");
            }
            Pending p;
            while ((p = invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).FirstOrDefault()) != null) {
                if (p.rate > 0) {
                    p.due += p.rate;
                }
                else {
                    invokes.Remove(p);
                }
                if (!p.target.destroyed) {
                    p.target.Call(p.method);
                }
            }
        }
    }
}
