// Stand-in for Unity's object model (UnityEngine): objects, game objects, components, transforms,
// the script attributes and scenes. A plain stand-in: it renders nothing; Engine runs the lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>Like Unity's: a destroyed object is false and equals null.</summary>
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool aLive = a, bLive = b;
            return aLive && bLive ? ReferenceEquals(a, b) : aLive == bLive;
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Instantiate(original, parent);
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;

        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool asRoot)
        {
            this.name = name;
            transform = new RectTransform { go = this };
            components.Add(transform);
            scene = SceneManager.GetActiveScene();
            if (asRoot)
                Engine.roots.Add(this);
        }

        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Scene scene { get; }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            activeSelfValue = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>Calls the named method on every script of this object, as a native plug-in's callback does.</summary>
        public void SendMessage(string methodName)
        {
            foreach (var c in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(c, methodName);
        }

        public static GameObject Find(string name) => Engine.Objects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();

        /// <summary>Searches this object and the children below it, skipping those set inactive when includeInactive is false.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Engine.Tree(go, includeInactive).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool enabledValue = true;
        internal bool awoken, live, started;

        public bool enabled
        {
            get => enabledValue;
            set { enabledValue = value; Engine.Refresh(go); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(string methodName) => Engine.StartCoroutine(this, methodName, (IEnumerator)Engine.Call(this, methodName));
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, null, routine);
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);
    }

    public class ScriptableObject : Object { }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal double resumeTime;
        internal bool endOfFrame;
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] Vector3 localPositionValue;
        [SerializeField] Vector3 localScaleValue = Vector3.one;
        [SerializeField] Quaternion localRotationValue = Quaternion.identity;

        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }
        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }
        public Quaternion localRotation { get => localRotationValue; set => localRotationValue = value; }
        public Quaternion rotation { get => localRotationValue; set => localRotationValue = value; }
        /// <summary>World position: the parents' offsets added up (no rotation or scale: nothing is drawn).</summary>
        public Vector3 position
        {
            get => parentValue == null ? localPositionValue : parentValue.position + localPositionValue;
            set => localPositionValue = parentValue == null ? value : value - parentValue.position;
        }

        public Transform parent { get => parentValue; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parentValue == null ? Engine.roots.IndexOf(go) : parentValue.children.IndexOf(this);

        /// <summary>Moves the object under another parent, keeping its local values; its scripts wake or sleep as it becomes (in)active.</summary>
        public void SetParent(Transform newParent)
        {
            if (parentValue != null)
                parentValue.children.Remove(this);
            else
                Engine.roots.Remove(go);
            parentValue = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            else
                Engine.roots.Add(go);
            Engine.Refresh(go);
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] Vector2 sizeDeltaValue = new Vector2(100, 100);
        [SerializeField] Vector2 pivotValue = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 sizeDelta { get => sizeDeltaValue; set => sizeDeltaValue = value; }
        public Vector2 pivot { get => pivotValue; set => pivotValue = value; }
        /// <summary>The rectangle around the pivot, in local coordinates.</summary>
        public Rect rect => new Rect(-pivotValue.x * sizeDeltaValue.x, -pivotValue.y * sizeDeltaValue.y, sizeDeltaValue.x, sizeDeltaValue.y);
    }

    public static class RectTransformUtility
    {
        /// <summary>Screen space is world space here (an overlay canvas), so the local point is the offset from the rect's pivot.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static Scene active;
        public static Scene GetActiveScene() => active;
        /// <summary>Loads at the end of the frame, after destroying the current scene.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
    }
}
