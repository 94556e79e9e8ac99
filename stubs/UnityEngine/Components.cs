// Stand-in for Unity's engine: 2D physics, sprites, sound and UI. There is no screen, animation or
// sound here: those parts only keep what the game sets.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum ForceMode2D { Force }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        // Mass 1: a force pushes for one fixed step.
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force * Engine.Step;
    }

    // A box: position +- size / 2.
    public class Collider2D : Component {
        public Vector2 size = new Vector2(1, 1);
        internal bool Overlaps(Collider2D o) {
            Vector3 a = transform.position, b = o.transform.position;
            return System.Math.Abs(a.x - b.x) * 2 < size.x + o.size.x && System.Math.Abs(a.y - b.y) * 2 < size.y + o.size.y;
        }
        internal bool Holds(Vector2 p) {
            Vector3 a = transform.position;
            return System.Math.Abs(p.x - a.x) * 2 <= size.x && System.Math.Abs(p.y - a.y) * 2 <= size.y;
        }
    }

    public struct RaycastHit2D {
        public Transform transform;
    }

    public static class Physics2D {
        // The collider that holds the point, nearest the camera (lowest z) first.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D {
            transform = Object.FindObjectsOfType<Collider2D>().Where(c => c.Holds(origin))
                .OrderBy(c => c.transform.position.z).FirstOrDefault()?.transform
        };
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class SpriteRenderer : Component {
        public Color color = Color.white;
        public string sortingLayerName = "Default";
        public Sprite sprite;
    }

    public class Animator : Component {
        public void SetBool(string name, bool value) { }
    }

    public class AudioSource : Component {
        public AudioClip clip;
        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() {
            foreach (UnityAction call in listeners.ToList()) call();
        }
    }
}

namespace UnityEngine.UI {
    public class Button : Component {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Text : Component {
        public string text = "";
    }

    public class Image : Component {
        public Color color = Color.white;
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        public static string requestedScene; // host: the scene the game asked for
        public static void LoadScene(string sceneName) => requestedScene = sceneName;
    }
}
