// Stand-in for the Unity engine: only the members the mod calls. Game objects hold components,
// coroutines wait on a clock that the host moves with Time.Advance, and the navmesh is a flat floor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Component> Live = new List<Component>();

        public string name { get; set; }

        /// <summary>
        /// Returns every component ever added, in the order added, since nothing is removed; Unity
        /// leaves out inactive objects by default, and a GameObject never appears here because it
        /// is not a Component.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => Live.OfType<T>().ToArray();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsByType<T>(FindObjectsSortMode.None);
    }

    public enum FindObjectsSortMode
    {
        None
    }

    public sealed class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Creates the component and calls its Awake, private or public, as Unity does.</summary>
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            component.name = name;
            _components.Add(component);
            Live.Add(component);
            // Start and OnEnable are never called here, unlike Unity, which runs Start before the
            // first update.
            type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
    }

    public class Behaviour : Component
    {
        public bool isActiveAndEnabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly List<(Coroutine routine, float resumeAt)> Waiting = new List<(Coroutine, float)>();

        /// <summary>Runs the routine to its first yield now; Time.Advance resumes it when its wait is over.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { Routine = routine };
            Step(coroutine);
            return coroutine;
        }

        private static void Step(Coroutine coroutine)
        {
            if (coroutine.Routine.MoveNext())
            {
                // Any yield other than WaitForSeconds counts as a zero wait and resumes at the
                // next Advance, so a yielded coroutine or nested routine is not waited on as Unity
                // would.
                var wait = coroutine.Routine.Current is WaitForSeconds w ? w.Seconds : 0f;
                Waiting.Add((coroutine, Time.time + wait));
            }
        }

        /// <summary>One frame: each routine whose wait is over runs to its next yield.</summary>
        internal static void ResumeDue()
        {
            var due = Waiting.Where(w => w.resumeAt <= Time.time).ToList();
            Waiting.RemoveAll(due.Contains);
            due.ForEach(w => Step(w.routine));
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator Routine;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    public static class Time
    {
        public static float time { get; private set; }

        /// <summary>The host's frame: moves the clock on and resumes the coroutines that are due.</summary>
        public static void Advance(float deltaTime)
        {
            time += deltaTime;
            MonoBehaviour.ResumeDue();
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static bool operator ==(Vector3 a, Vector3 b) => Distance(a, b) < 1e-5f;

        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public static float Distance(Vector3 a, Vector3 b)
        {
            float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z;
            return MathF.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>
        /// Equals uses the same near-match as ==, whereas Unity's Equals compares the three parts
        /// exactly.
        /// </summary>
        public override bool Equals(object obj) => obj is Vector3 other && this == other;

        public override int GetHashCode() => HashCode.Combine(x, y, z);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public static class Random
    {
        private static readonly System.Random Rand = new System.Random();

        /// <summary>A random point inside a sphere of radius 1.</summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var p = new Vector3(Rand.NextSingle() * 2 - 1, Rand.NextSingle() * 2 - 1, Rand.NextSingle() * 2 - 1);
                    if (Vector3.Distance(p, default) <= 1f)
                    {
                        return p;
                    }
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }

    /// <summary>Nothing is drawn or heard here.</summary>
    public class Animator : Behaviour
    {
        public void SetTrigger(string name)
        {
        }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class AudioClip : Object
    {
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>No level here: the navmesh is the whole floor at height 0, as in the game stand-in.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            var found = MathF.Abs(sourcePosition.y) <= maxDistance;
            hit = found ? new NavMeshHit { position = new Vector3(sourcePosition.x, 0f, sourcePosition.z) } : default;
            return found;
        }
    }
}
