// Stand-in for Unity's player loop: it wakes scripts (Awake, OnEnable, Start, Update, OnDisable,
// OnDestroy), fills their serialized fields, copies objects, runs frames of game time with coroutines,
// timers and tweens, destroys objects and loads scenes. The host (example/) and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame advances game time by exactly a sixtieth of a second, whereas Unity's frame
        /// time varies with the device, so Run(1) always runs 60 frames.
        /// </summary>
        public const float FrameTime = 1f / 60;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static int? pendingScene;
        internal static int frameCount;
        internal static double now;
        internal static KeyCode keyDown = KeyCode.None;

        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly List<Behaviour> startQueue = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static bool loading;

        /// <summary>Set by Application.Quit: the host ends its run.</summary>
        public static bool quit;

        /// <summary>The WAV file the microphone hears; null: no microphone.</summary>
        public static string microphoneFile;

        /// <summary>Registers what a scene file holds: build makes its objects, which wake once it returns.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

        public static void LoadScene(int buildIndex)
        {
            pendingScene = buildIndex;
            LoadPending();
        }

        /// <summary>Destroys every object and forgets all timers, tweens and time, as a new run of the player.</summary>
        public static void Reset()
        {
            pendingScene = null;
            foreach (var root in roots.ToList())
                DestroyNow(root);
            startQueue.Clear();
            coroutines.Clear();
            timers.Clear();
            destroyQueue.Clear();
            DG.Tweening.DOTween.KillAll();
            now = 0;
            frameCount = 0;
            quit = false;
            keyDown = KeyCode.None;
            SceneManager.active = default;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            microphoneFile = null;
            PlayerPrefs.Reload();
        }

        /// <summary>The key is down during the next frame.</summary>
        public static void PressKey(KeyCode key) => keyDown = key;

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime) && !quit; i++)
                Frame();
        }

        public static void Frame()
        {
            frameCount++;
            now = frameCount * (double)FrameTime;

            while (startQueue.Count > 0)
            {
                var batch = startQueue.ToList();
                startQueue.Clear();
                foreach (var b in batch.Where(b => b.live && !b.started))
                {
                    b.started = true;
                    // A Start declared as IEnumerator only creates its iterator here, and the
                    // result is dropped, so its body never runs; Unity runs such a Start as a
                    // coroutine.
                    Call(b, "Start");
                }
            }

            foreach (var b in Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>().ToList())
                if (b.live && b.started)
                    Call(b, "Update");

            foreach (var co in coroutines.ToList())
                if (coroutines.Contains(co) && !co.endOfFrame && frameCount >= co.resumeFrame && now >= co.resumeTime - 1e-6)
                    Step(co);

            foreach (var timer in timers.ToList())
            {
                if (timers.Contains(timer) && frameCount >= timer.dueFrame && now >= timer.due - 1e-6)
                {
                    timers.Remove(timer);
                    Guard(timer.action);
                }
            }

            DG.Tweening.DOTween.Step(FrameTime);

            foreach (var co in coroutines.Where(c => c.endOfFrame).ToList())
                Step(co);

            while (destroyQueue.Count > 0)
            {
                var o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }

            LoadPending();
            keyDown = KeyCode.None;
        }

        /// <summary>Every object of the loaded scenes, active or not, in hierarchy order.</summary>
        public static IEnumerable<GameObject> Objects() => roots.ToList().SelectMany(r => Tree(r, true));

        internal static IEnumerable<GameObject> Tree(GameObject g, bool includeInactive)
        {
            yield return g;
            foreach (var child in g.transform.children.ToList())
                if (includeInactive || child.go.activeSelf)
                    foreach (var d in Tree(child.go, includeInactive))
                        yield return d;
        }

        static void LoadPending()
        {
            if (pendingScene == null)
                return;
            int index = pendingScene.Value;
            pendingScene = null;
            foreach (var root in roots.ToList())
                DestroyNow(root);
            SceneManager.active = new Scene { name = scenes[index].name };
            loading = true;
            try
            {
                scenes[index].build();
            }
            finally
            {
                loading = false;
            }
            foreach (var root in roots.ToList())
                Refresh(root);
        }

        /// <summary>Wakes and sleeps the scripts below g as their object and they are (in)active: Awake once, then OnEnable / OnDisable.</summary>
        internal static void Refresh(GameObject g)
        {
            if (loading)
                return;
            foreach (var obj in Tree(g, true).ToList())
                Wake(obj);
        }

        static void Wake(GameObject obj)
        {
            foreach (var b in obj.components.OfType<Behaviour>().ToList())
            {
                if (b.destroyed)
                    continue;
                if (obj.activeInHierarchy && !b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                bool shouldLive = obj.activeInHierarchy && b.enabled && !b.destroyed;
                if (shouldLive && !b.live)
                {
                    b.live = true;
                    Call(b, "OnEnable");
                    if (!b.started)
                        startQueue.Add(b);
                }
                else if (!shouldLive && b.live)
                {
                    b.live = false;
                    if (!obj.activeInHierarchy)
                        coroutines.RemoveAll(c => c.owner == b);
                    Call(b, "OnDisable");
                }
            }
        }

        internal static Component AddComponent(GameObject g, Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (g.GetComponent(required.type) == null)
                    AddComponent(g, required.type);
            if (g.GetComponent(type) is Transform existing)
                return existing;
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = g;
            Fill(c, 0);
            g.components.Add(c);
            if (!loading)
                Wake(g);
            return c;
        }

        internal static void Destroy(Object o) => destroyQueue.Add(o);

        static void DestroyNow(Object o)
        {
            if (!o)
                return;
            if (o is GameObject g)
            {
                var tree = Tree(g, true).ToList();
                g.activeSelfValue = false;
                Refresh(g);
                foreach (var obj in tree)
                {
                    foreach (var c in obj.components.ToList())
                    {
                        if (c is Behaviour b && b.awoken)
                            Call(b, "OnDestroy");
                        c.destroyed = true;
                    }
                    obj.destroyed = true;
                }
                if (g.transform.parentValue != null)
                    g.transform.parentValue.children.Remove(g.transform);
                else
                    roots.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.live)
                    {
                        b.live = false;
                        Call(b, "OnDisable");
                    }
                    if (b.awoken)
                        Call(b, "OnDestroy");
                }
                // Coroutines owned by a script destroyed on its own keep stepping here, since
                // nothing removes them, whereas Unity stops a script's coroutines when it is
                // destroyed.
                c.destroyed = true;
                c.go.components.Remove(c);
            }
        }

        /// <summary>Copies the object and its subtree; references into the subtree point at the copies.</summary>
        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            if (parent != null)
            {
                copy.transform.parentValue = parent;
                parent.children.Add(copy.transform);
            }
            else
                roots.Add(copy);
            Refresh(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false) { activeSelfValue = source.activeSelfValue };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CloneTree(child.go, map);
                childCopy.transform.parentValue = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        // Unity's serializer: public or [SerializeField] fields of the class and its bases.
        static FieldInfo[] SerializedFields(Type type)
        {
            if (!fields.TryGetValue(type, out var list))
            {
                var found = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    found.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly));
                fields[type] = list = found.ToArray();
            }
            return list;
        }

        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Object).IsAssignableFrom(t)
            && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;

        /// <summary>Gives null serialized strings, lists, arrays and [Serializable] classes empty instances.</summary>
        static void Fill(object o, int depth)
        {
            foreach (var f in SerializedFields(o.GetType()))
            {
                if (f.GetValue(o) != null)
                    continue;
                Type t = f.FieldType;
                // Nested [Serializable] classes are given instances only down to seven levels,
                // whereas Unity's serializer goes down to ten.
                object v = t == typeof(string) ? ""
                    : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
                    : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(t)
                    : depth < 7 && IsSerializableClass(t) ? Activator.CreateInstance(t) : null;
                if (v != null && IsSerializableClass(t))
                    Fill(v, depth + 1);
                if (v != null)
                    f.SetValue(o, v);
            }
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, CloneValue(f.GetValue(from), map));
        }

        static object CloneValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                        array.SetValue(CloneValue(a.GetValue(i), map), i);
                    return array;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in l)
                        list.Add(CloneValue(item, map));
                    return list;
            }
            if (!IsSerializableClass(v.GetType()))
                return v;
            // UnityEvent's runtime listeners are not serialized, so a copied event has none.
            var copy = Activator.CreateInstance(v.GetType());
            CopyFields(v, copy, map);
            return copy;
        }

        /// <summary>Calls a script's message (Awake, Update, ...) if it has one; like Unity, an exception is logged and the frame goes on.</summary>
        internal static object Call(Component c, string name)
        {
            var key = (c.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (Type t = c.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            object result = null;
            if (m != null)
                Guard(() => result = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null));
            return result;
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, string name, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, methodName = name, routine = routine };
            if (routine != null)
            {
                coroutines.Add(co);
                Step(co);
            }
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name) => coroutines.RemoveAll(c => c.owner == owner && c.methodName == name);

        static void Step(Coroutine co)
        {
            bool more = false;
            Guard(() => more = co.routine.MoveNext());
            if (!more)
            {
                coroutines.Remove(co);
                return;
            }
            object current = co.routine.Current;
            // Only WaitForEndOfFrame and WaitForSeconds are told apart. Any other yielded value,
            // such as a Coroutine or a WaitUntil, resumes on the next frame, whereas Unity waits
            // for the nested coroutine to finish or for the condition to hold.
            co.endOfFrame = current is WaitForEndOfFrame;
            co.resumeTime = current is WaitForSeconds wait ? now + wait.seconds : 0;
            co.resumeFrame = frameCount + 1;
        }

        /// <summary>Runs action on the frame loop once delay has passed and at least delayFrames (one at least) frames have run.</summary>
        internal static IDisposable Schedule(TimeSpan delay, int delayFrames, Action action)
        {
            var timer = new Timer { due = now + delay.TotalSeconds, dueFrame = frameCount + Math.Max(delayFrames, 1), action = action };
            timers.Add(timer);
            return timer;
        }

        sealed class Timer : IDisposable
        {
            internal double due;
            internal int dueFrame;
            internal Action action;
            public void Dispose() => timers.Remove(this);
        }
    }
}
