// Stand-in for the Unity engine: the frame loop that calls the scripts' messages, coroutines,
// Invoke and Destroy, with Time, Input, Application, Random and WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scene one fixed step at a time: Awake, Start, Update, coroutines and invokes,
    /// LateUpdate, physics, then the objects whose Destroy is due. The host lays the scene, then calls
    /// Frame or Run.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, double due)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(GameObject target, double due)> doomed = new List<(GameObject, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int frame;
        static bool running;

        /// <summary>
        /// Set by Application.Quit; Run stops when it is.
        /// </summary>
        public static bool quit;

        /// <summary>
        /// Every object in the running scene, in the order they were made.
        /// </summary>
        public static IEnumerable<GameObject> Objects => objects;

        static double now => frame * (double)Time.deltaTime;

        static bool Due(double due) => now + 1e-6 >= due;

        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
            Physics.contacts.Clear();
            Input.Reset();
            frame = 0;
            running = false;
            quit = false;
        }

        /// <summary>
        /// Takes a laid object and its children out of the running scene, to be copied by Instantiate.
        /// </summary>
        public static GameObject Prefab(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (Transform child in prefab.transform.children)
            {
                Prefab(child.gameObject);
            }
            return prefab;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.deltaTime) && !quit; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            running = true;
            foreach (GameObject gameObject in objects.ToArray())
            {
                Wake(gameObject);
            }
            List<MonoBehaviour> behaviours = Live<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (Alive(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            Call(behaviours, "Update");
            foreach (var routine in routines.ToArray())
            {
                GameObject owner = routine.owner.gameObject;
                if (owner.destroyed || !owner.activeInHierarchy || Due(routine.due))
                {
                    routines.Remove(routine);
                    if (!owner.destroyed && owner.activeInHierarchy)
                    {
                        Resume(routine.owner, routine.routine);
                    }
                }
            }
            foreach (var call in invokes.ToArray())
            {
                if (Due(call.due))
                {
                    invokes.Remove(call);
                    if (!call.owner.gameObject.destroyed)
                    {
                        Send(call.owner, call.method);
                    }
                }
            }
            Call(behaviours, "LateUpdate");
            Physics.Simulate();
            foreach (var item in doomed.ToArray())
            {
                if (Due(item.due))
                {
                    doomed.Remove(item);
                    Kill(item.target);
                }
            }
            frame++;
        }

        static void Call(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (Alive(behaviour) && behaviour.started)
                {
                    Send(behaviour, message);
                }
            }
        }

        static bool Alive(MonoBehaviour behaviour)
        {
            return behaviour.enabled && !behaviour.gameObject.destroyed && behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// The components of type T on the live, active objects of the scene.
        /// </summary>
        internal static IEnumerable<T> Live<T>()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());
        }

        /// <summary>
        /// Calls Awake once on the behaviours of an active object and its children, once the loop runs.
        /// </summary>
        internal static void Wake(GameObject gameObject)
        {
            if (!running || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        /// <summary>
        /// Calls a message by name, private or public; an exception is printed and the frame goes on.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            var key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[key] = method;
            }
            try
            {
                method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : arguments);
            }
            catch (TargetInvocationException e)
            {
                MonoBehaviour.print(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        /// <summary>
        /// Runs a coroutine to its next yield; WaitForSeconds waits that long, anything else a frame.
        /// </summary>
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext())
                {
                    float wait = routine.Current is WaitForSeconds seconds ? seconds.seconds : Time.deltaTime;
                    routines.Add((owner, routine, now + wait));
                }
            }
            catch (Exception e)
            {
                MonoBehaviour.print(e.GetType().Name + ": " + e.Message);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add((owner, method, now + time));
        }

        internal static void Doom(GameObject target, float time)
        {
            doomed.Add((target, now + time));
        }

        static void Kill(GameObject target)
        {
            if (target.destroyed)
            {
                return;
            }
            foreach (Transform child in target.transform.children.ToArray())
            {
                Kill(child.gameObject);
            }
            target.transform.parent?.children.Remove(target.transform);
            target.destroyed = true;
            objects.Remove(target);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        /// <summary>
        /// The loop's fixed step.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    /// <summary>
    /// Axes and pads are held by the host, which stands in for the pads.
    /// </summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static string[] pads = new string[0];

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        public static string[] GetJoystickNames()
        {
            return pads;
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static void Connect(int count)
        {
            pads = Enumerable.Range(1, count).Select(i => "Pad " + i).ToArray();
        }

        internal static void Reset()
        {
            axes.Clear();
            pads = new string[0];
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.quit = true;
        }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return generator.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Named by the scripts' usings; nothing in it is called.
    /// </summary>
    public static class SceneManager
    {
    }
}
