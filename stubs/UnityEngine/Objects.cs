// A stand-in for the Unity engine: objects, components and the frame the engine runs. No rendering,
// gravity, drag or solid collisions; colliders are spheres that only trigger.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>Copies the object into the scene; the copies' references to the original's
        /// components point at the copy's.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = (GameObject)original.MemberwiseClone();
            copy.components = original.components.Select(c => (Component)c.MemberwiseClone()).ToList();
            foreach (Component c in copy.components)
            {
                c.gameObject = copy;
                foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    int i = original.components.IndexOf(field.GetValue(c) as Component);
                    if (i >= 0) field.SetValue(c, copy.components[i]);
                }
            }
            Scene.objects.Add(copy);
            return copy;
        }

        /// <summary>Takes the object out of the scene at the end of the frame.</summary>
        public static void Destroy(GameObject gameObject) => Scene.destroyed.Add(gameObject);
    }

    public class GameObject : Object
    {
        public string name;
        public string tag;
        internal List<Component> components = new List<Component>();

        /// <summary>A new object joins the scene; the host takes a prefab out of Scene.objects.</summary>
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Scene.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public void SetActive(bool value) => activeSelf = value;
        public Transform transform => GetComponent<Transform>();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Scene.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    /// <summary>Turns only about the up axis: forward is kept, and a child's local position turns
    /// with its parent.</summary>
    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        private Vector3 facing = new Vector3(0, 0, 1);

        public Vector3 forward { get => facing; set => facing = value.normalized; }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.Turn(localPosition, 1);
            set => localPosition = parent == null ? value : parent.Turn(value - parent.position, -1);
        }

        public void Rotate(float x, float y, float z)
        {
            double angle = y * Math.PI / 180;
            facing = Turn(facing, (float)Math.Sin(angle), (float)Math.Cos(angle));
        }

        private Vector3 Turn(Vector3 v, int sign)
        {
            Vector2 heading = new Vector2(facing.x, facing.z).normalized;
            return Turn(v, sign * heading.x, heading.y);
        }

        private static Vector3 Turn(Vector3 v, float sin, float cos) => new Vector3(v.x * cos + v.z * sin, v.y, v.z * cos - v.x * sin);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collider : Component
    {
        public float radius = 0.5f;
    }

    public class AudioSource : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public class ScriptableObject : Object
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    public class HideInInspectorAttribute : Attribute
    {
    }

    /// <summary>The host's side: the level's objects and the frame.</summary>
    public static class Scene
    {
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> destroyed = new List<GameObject>();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>Empties the scene for a new level: no objects, keys or paused time.</summary>
        public static void Clear()
        {
            objects.Clear();
            touching.Clear();
            Input.held.Clear();
            Time.timeScale = 1;
        }

        /// <summary>Runs one frame: Start, Update, FixedUpdate, the physics step with its
        /// OnTriggerEnter messages, then the frame's Destroy calls.</summary>
        public static void Step(float seconds)
        {
            Time.deltaTime = Time.fixedDeltaTime = seconds * Time.timeScale;
            List<MonoBehaviour> behaviours = Live<MonoBehaviour>();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            behaviours.ForEach(b => Send(b, "Update"));
            behaviours.ForEach(b => Send(b, "FixedUpdate"));
            foreach (Rigidbody body in Live<Rigidbody>())
            {
                body.transform.position += body.velocity * Time.fixedDeltaTime;
            }
            List<Collider> colliders = Live<Collider>();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    Trigger(a, b);
                    Trigger(b, a);
                }
            }
            touching = now;
            objects.RemoveAll(destroyed.Contains);
            destroyed.Clear();
        }

        private static void Trigger(Collider self, Collider other)
        {
            foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>()) Send(m, "OnTriggerEnter", other);
        }

        private static List<T> Live<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToList();

        /// <summary>Calls the script's method of that name, where it has one.</summary>
        internal static void Send(Component target, string message, params object[] args) =>
            target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
    }
}
