// Stand-in for the Unity engine's host part: the scenes by build index and the frame loop. After a
// scene is built each new component gets Awake, then Start before its first Update; each frame is
// a fixed step scaled by Time.timeScale, with FixedUpdate while time runs, Update and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const double Step = 0.02;
        public const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        public static readonly List<GameObject> Objects = new List<GameObject>();
        internal static double time;
        internal static int? pending;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double until;
        }
        static readonly List<Routine> routines = new List<Routine>();

        // As if the program were started again: every object gone, saved settings read anew.
        public static void Reset()
        {
            Objects.ToList().ForEach(Object.Destroy);
            routines.Clear();
            time = 0;
            pending = null;
            Time.timeScale = 1;
            RenderSettings.skybox = null;
            PlayerPrefs.Reload();
        }

        // Destroys every object not kept by DontDestroyOnLoad and builds the scene.
        public static void Load(int index)
        {
            pending = null;
            Vectrosity.VectorLine.drawn = null;
            foreach (var o in Objects.ToArray())
                if (!o.Root.kept)
                    Object.Destroy(o);
            Scenes[index]();
            Awaken();
        }

        static List<MonoBehaviour> Behaviours() =>
            Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();

        internal static void Awaken()
        {
            foreach (var b in Behaviours())
                if (!b.awoken && !b.destroyed)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
        }

        public static void Frame()
        {
            time += Step * Time.timeScale;
            Awaken();
            foreach (var b in Behaviours())
                if (!b.started && !b.destroyed)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            if (Time.timeScale > 0)
                Each("FixedUpdate");
            Each("Update");
            foreach (var r in routines.ToArray())
            {
                if (r.owner.destroyed)
                    routines.Remove(r);
                else if (time + 1e-6 >= r.until)
                    Advance(r);
            }
            if (pending is int index)
                Load(index);
        }

        static void Each(string message)
        {
            foreach (var b in Behaviours())
                if (b.started && !b.destroyed)
                    Send(b, message);
        }

        public static void Run(double seconds)
        {
            for (int i = 0; i < Math.Ceiling(seconds / Step - 1e-6); i++)
                Frame();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps) =>
            Advance(new Routine { owner = owner, steps = steps });

        static void Advance(Routine r)
        {
            routines.Remove(r);
            if (!Try(() => r.steps.MoveNext(), r.owner.GetType().Name))
                return;
            r.until = time + (r.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
            routines.Add(r);
        }

        // Calls a message (public or not) as Unity does; a script's exception is logged and play goes on.
        public static object Send(Component target, string method, params object[] args)
        {
            var m = target.GetType().GetMethod(method, Any);
            return m == null ? null : Try(() => m.Invoke(target, args), target.GetType().Name + "." + method);
        }

        static T Try<T>(Func<T> call, string where)
        {
            try
            {
                return call();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(where + ": " + (e.InnerException ?? e).Message);
                return default;
            }
        }
    }
}
