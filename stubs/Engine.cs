// Stand-in for the Unity engine's player loop: it holds the open scene, the registered scenes and
// prefabs, and plays frames, messages and coroutines as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The open scene's objects in creation order; prefabs are not in it.</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<(MonoBehaviour owner, IEnumerator body, double wait)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        internal static string pendingScene;

        /// <summary>Registers a scene; its index is the order of registration.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));
        internal static string SceneName(int index) => scenes[index].name;

        /// <summary>Takes an object out of the scene and keeps it for Resources.Load.</summary>
        public static void AddPrefab(GameObject prefab)
        {
            foreach (var g in Tree(prefab))
                objects.Remove(g);
            prefabs[prefab.name] = prefab;
        }

        /// <summary>Ends the frame: a scene load asked for happens here.</summary>
        public static void EndFrame()
        {
            while (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                var build = scenes.FirstOrDefault(s => s.name == name).build ?? throw new ArgumentException("no scene " + name);
                foreach (var g in objects.ToList())
                    Kill(g);
                objects.Clear();
                routines.Clear();
                build();
                foreach (var script in Scripts())
                    if (!script.awoken && script && script.gameObject.activeInHierarchy)
                        Awake(script);
            }
        }

        public static void Load(string sceneName)
        {
            pendingScene = sceneName;
            EndFrame();
        }

        /// <summary>Runs frames of 0.02 s for that many seconds of real time.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / 0.02f); i++)
                Frame(0.02f);
        }

        static void Frame(float dt)
        {
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.fixedTime += Time.deltaTime;
            var scripts = Scripts();
            // All scripts get one FixedUpdate pass per frame, then one Update pass; Unity instead
            // runs FixedUpdate as many times, zero or more, as fixed steps have come due since the
            // last frame.
            foreach (string message in new[] { "Start", "FixedUpdate", "Update" })
                foreach (var script in scripts)
                    if (script.enabled && script && script.gameObject.activeInHierarchy)
                    {
                        if (!script.started)
                        {
                            script.started = true;
                            Send(script, "Start");
                        }
                        if (message != "Start")
                            Send(script, message);
                    }
            for (int i = 0; i < routines.Count; i++)
            {
                var (owner, body, wait) = routines[i];
                wait -= Time.deltaTime;
                if (!owner || !owner.gameObject.activeInHierarchy || wait <= 1e-5 && !Advance(owner, body, out wait))
                    routines.RemoveAt(i--);
                else
                    routines[i] = (owner, body, wait);
            }
            EndFrame();
        }

        internal static void StartCoroutine(MonoBehaviour owner, string methodName)
        {
            var body = (IEnumerator)Method(owner, methodName).Invoke(owner, null);
            if (Advance(owner, body, out double wait))
                routines.Add((owner, body, wait));
        }

        /// <summary>Runs a coroutine to its next yield; false when it has ended.</summary>
        static bool Advance(MonoBehaviour owner, IEnumerator body, out double wait)
        {
            wait = 0;
            try
            {
                if (!body.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Report(e, owner, "coroutine");
                return false;
            }
            // Only WaitForSeconds delays a coroutine here; any other yielded value, a nested
            // coroutine included, resumes it on the next frame, whereas Unity waits for a yielded
            // coroutine to finish.
            if (body.Current is WaitForSeconds w)
                wait = w.seconds;
            return true;
        }

        static MethodInfo Method(MonoBehaviour script, string name) =>
            script.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        /// <summary>Calls a message on a script if it has it; an exception is printed as one line.</summary>
        internal static void Send(MonoBehaviour script, string message, object value = null)
        {
            var method = Method(script, message);
            try
            {
                method?.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException, script, message);
            }
        }

        static void Report(Exception e, MonoBehaviour script, string message) =>
            Console.WriteLine($"{e.GetType().Name}: {e.Message} ({script.GetType().Name}.{message})");

        static void Awake(MonoBehaviour script)
        {
            script.awoken = true;
            Send(script, "Awake");
        }

        /// <summary>Wakes the scripts of a scene object just activated, and of its active children.</summary>
        internal static void AwakeTree(GameObject root)
        {
            if (!objects.Contains(root))
                return;
            foreach (var script in Tree(root).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                if (!script.awoken)
                    Awake(script);
        }

        static List<MonoBehaviour> Scripts() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        internal static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        /// <summary>A name, or a path "a/b/c" whose first part may be any object.</summary>
        public static GameObject Find(string path, bool inactiveToo)
        {
            string[] parts = path.Split('/');
            var found = objects.FirstOrDefault(g => g.name == parts[0] && (inactiveToo || g.activeInHierarchy));
            foreach (string part in parts.Skip(1))
                found = found?.transform.children.Select(c => c.gameObject).FirstOrDefault(g => g.name == part && (inactiveToo || g.activeInHierarchy));
            return found;
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            g.components.ForEach(c => c.destroyed = true);
        }

        internal static void Destroy(Object obj)
        {
            // The object and its children leave the scene at once, whereas Unity's Object.Destroy
            // delays destruction until after the current Update loop.
            if (obj is GameObject root)
            {
                root.transform.SetParent(null);
                foreach (var g in Tree(root).ToList())
                {
                    objects.Remove(g);
                    Kill(g);
                }
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
        }

        /// <summary>
        /// Copies an object with its children and components; references inside the copy point into
        /// the copy. The copy is a root of the scene and its active scripts wake at once.
        /// </summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original, map);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var component in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object inner && map.TryGetValue(inner, out Object innerCopy))
                            field.SetValue(component, innerCopy);
            AwakeTree(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var g = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            g.transform.position = original.transform.position;
            g.transform.rotation = original.transform.rotation;
            map[original] = g;
            map[original.transform] = g.transform;
            foreach (var component in original.components.Skip(1))
            {
                var c = component.Copy();
                c.gameObject = g;
                if (c is MonoBehaviour script)
                    script.awoken = script.started = false;
                g.components.Add(c);
                map[component] = c;
            }
            foreach (Transform child in original.transform)
                Copy(child.gameObject, map).transform.SetParent(g.transform);
            return g;
        }
    }
}
