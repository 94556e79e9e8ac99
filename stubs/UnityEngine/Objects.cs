// Stand-in for Unity's engine: objects, components, behaviours and the frame loop that the host
// runs. Only the members that the game's scripts call, plus what the host needs.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name;
        internal virtual bool destroyed => false;

        static bool Alive(Object o) => !(o is null) && !o.destroyed;
        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            GameObject copy = original.Copy(null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }
        /// <summary>
        /// Only a GameObject can be destroyed in this stub; a component throws
        /// InvalidCastException, whereas Unity removes just that component. The removal waits for
        /// the first frame whose clock reaches Time.now + t.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Engine.doomed.Add(((GameObject)obj, Time.now + t));
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Live().SelectMany(o => o.components.Prepend<Object>(o)).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object {
        public string tag = "Untagged";
        public readonly Transform transform;
        public bool prefab; // host: a prefab stays out of the scene, with its children
        internal readonly List<Component> components = new List<Component>();
        internal bool dead;
        bool active = true;

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }
        internal override bool destroyed => dead;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null ? !prefab : transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new() {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Inactive children are included here, unlike Unity, whose parameterless
        /// GetComponentsInChildren skips inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => Tree().SelectMany(o => o.components).OfType<T>().ToArray();
        /// <summary>
        /// An undefined tag gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(o => o.tag == tag);

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

        internal GameObject Copy(Transform parent) {
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copy.transform.SetParent(parent);
            copy.transform.local = transform.local;
            copy.transform.rotation = transform.rotation;
            foreach (Component c in components.Skip(1)) {
                Component clone = c.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        internal override bool destroyed => gameObject.dead;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        /// <summary>
        /// A shallow copy: fields of a copied component that point into the copied hierarchy still
        /// point at the original's objects, whereas Unity's Instantiate redirects them to the
        /// copies.
        /// </summary>
        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Transform : Component {
        internal Vector3 local;
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Quaternion rotation;
        // World position: a child moves with its parent.
        public Vector3 position {
            get => parent == null ? local : parent.position + local;
            set => local = parent == null ? value : value - parent.position;
        }
        // Nothing turns here, so right is always +x.
        public Vector3 right => new Vector3(1, 0, 0);
        public void Translate(Vector3 translation) => position += translation;
        public void SetParent(Transform p) {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = world;
        }
    }

    public class MonoBehaviour : Component {
        internal bool started;
        internal override Component Clone() {
            MonoBehaviour b = (MonoBehaviour)base.Clone();
            b.started = false;
            return b;
        }
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.calls.Add(new Engine.Call(this, methodName, Time.now + time, repeatRate));
        public void CancelInvoke(string methodName) =>
            Engine.calls.RemoveAll(c => ReferenceEquals(c.target, this) && c.method == methodName);
        // Unity calls its messages by name, private or not.
        internal void Send(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    /// <summary>
    /// The host's side of the engine (not Unity's API): the scene and its frame loop.
    /// </summary>
    public static class Engine {
        public const float Step = 0.02f;
        internal record Call(MonoBehaviour target, string method, double due, float rate);
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Call> calls = new List<Call>();
        internal static readonly List<(GameObject obj, double due)> doomed = new List<(GameObject, double)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static IEnumerable<GameObject> Live() => objects.Where(o => !o.dead && o.activeInHierarchy);

        // Empties the scene and sets clock, input and the asked-for scene back, for a new level.
        public static void Reset() {
            objects.Clear();
            calls.Clear();
            doomed.Clear();
            touching.Clear();
            Time.now = 0;
            Time.timeScale = 1;
            Input.Clear();
            SceneManagement.SceneManager.requestedScene = null;
        }

        public static void Frame() {
            Time.deltaTime = Step * Time.timeScale;
            Time.now += Time.deltaTime;

            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour b in behaviours)
                if (!b.started && b.gameObject.activeInHierarchy) {
                    b.started = true;
                    b.Send("Start");
                }
            foreach (MonoBehaviour b in behaviours)
                if (b.started && b.gameObject.activeInHierarchy) b.Send("Update");

            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
                rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);

            Collider2D[] cols = Object.FindObjectsOfType<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                    if (cols[i].Overlaps(cols[j])) now.Add((cols[i], cols[j]));
            var entered = now.Where(p => !touching.Contains(p)).ToList();
            touching = now;
            // Any two overlapping boxes send OnTriggerEnter2D to both sides here. Unity sends it
            // only when one collider is a trigger and one side has a Rigidbody2D.
            foreach ((Collider2D a, Collider2D b) in entered) {
                Enter(a, b);
                Enter(b, a);
            }

            for (Call c; (c = calls.Where(x => x.due <= Time.now).OrderBy(x => x.due).FirstOrDefault()) != null;) {
                calls.Remove(c);
                if (c.target == null) continue;
                if (c.rate > 0) calls.Add(c with { due = c.due + c.rate });
                c.target.Send(c.method);
            }

            foreach (var d in doomed.Where(d => d.due <= Time.now).ToList()) {
                doomed.Remove(d);
                d.obj.transform.parent?.children.Remove(d.obj.transform);
                foreach (GameObject o in d.obj.Tree().ToList()) {
                    o.dead = true;
                    objects.Remove(o);
                }
            }
            Input.Clear();
        }

        static void Enter(Collider2D self, Collider2D other) {
            foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                b.Send("OnTriggerEnter2D", other);
        }
    }
}
