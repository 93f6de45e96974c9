// Stands in for UnityEngine.GameObject, Component and Behaviour: hierarchy, active state, components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public partial class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfValue = true;
        [NonSerialized] internal bool persistent;
        [NonSerialized] internal bool isPrefab;
        [NonSerialized] internal bool destroying;
        [NonSerialized] internal int sceneHandle;
        [NonSerialized] private string tagValue = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here; Unity accepts only layers 0 to 31 and logs an error
        /// for any other value.
        /// </summary>
        [NonSerialized] public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            isPrefab = prefab || PlayerLoop.creatingPrefab > 0;
            sceneHandle = PlayerLoop.ActiveSceneHandle;
            var tr = new Transform();
            tr.gameObjectRef = this;
            components.Add(tr);
            if (!isPrefab) PlayerLoop.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeSelfValue; } }

        /// <summary>The scene the object stands in; a prefab's is not valid.</summary>
        public SceneManagement.Scene scene { get { return new SceneManagement.Scene { handle = isPrefab ? 0 : sceneHandle }; } }

        [Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public bool activeInHierarchy
        {
            get
            {
                if (isPrefab || destroyed) return false;
                for (Transform t = transform; t != null; t = t.parentRef)
                    if (!t.gameObjectRef.activeSelfValue || t.gameObjectRef.destroying) return false;
                return true;
            }
        }

        /// <summary>
        /// Any string is accepted as a tag and CompareTag tests plain equality here; Unity throws a
        /// UnityException when setting an undefined tag and logs an error when comparing with one.
        /// </summary>
        public string tag { get { return tagValue; } set { tagValue = value; } }

        public bool CompareTag(string tag) { return tagValue == tag; }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            bool after = activeInHierarchy;
            if (before != after) PlayerLoop.ActivationChanged(this, after);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) { return AddComponentAt(type, 0); }

        internal Component AddComponentAt(Type type, int depth)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
                return transform;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && !req.IsInterface && GetComponent(req) == null) AddComponentAt(req, depth);
            Component c;
            PlayerLoop.constructingOwner = this;
            try { c = (Component)Activator.CreateInstance(type, true); }
            finally { PlayerLoop.constructingOwner = null; }
            c.gameObjectRef = this;
            components.Add(c);
            Serializer.Fill(c, this, depth);
            if (c is Behaviour b && activeInHierarchy) PlayerLoop.Awaken(b);
            return c;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }

        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }

        public Component[] GetComponents(Type type) { return components.Where(type.IsInstanceOfType).ToArray(); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(components.OfType<T>()); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive) { return Walk(includeInactive).SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c)); }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Walk(includeInactive).SelectMany(g => g.components).OfType<T>().ToArray(); }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }

        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Walk(includeInactive).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray(); }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }

        public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }

        public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }

        public Component GetComponentInParent(Type type, bool includeInactive) { return Ancestors(includeInactive).SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c)); }

        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return Ancestors(includeInactive).SelectMany(g => g.components).OfType<T>().ToArray(); }

        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (GameObject g in child.gameObjectRef.Walk(includeInactive))
                    yield return g;
        }

        private IEnumerable<GameObject> Ancestors(bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parentRef)
                if (includeInactive || t.gameObjectRef.activeInHierarchy) yield return t.gameObjectRef;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                MethodInfo m = PlayerLoop.FindMethod(c.GetType(), methodName, value == null ? -1 : 1);
                if (m == null) continue;
                received = true;
                var ps = m.GetParameters();
                PlayerLoop.Invoke(c, m, ps.Length == 0 ? null : new[] { value });
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// The options argument is ignored, so no error is logged when nothing receives the
        /// message; Unity logs one under RequireReceiver.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (GameObject g in Walk(false).ToArray()) g.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            bool fromRoot = name.StartsWith("/");
            IEnumerable<GameObject> starts = fromRoot ? PlayerLoop.roots.ToArray() : PlayerLoop.roots.ToArray().SelectMany(r => r.Walk(false));
            foreach (GameObject g in starts)
            {
                if (!g.activeInHierarchy || g.name != parts[0]) continue;
                Transform t = g.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                    t = t.children.FirstOrDefault(c => c.name == parts[i] && c.gameObjectRef.activeInHierarchy);
                if (t != null) return t.gameObjectRef;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

        /// <summary>
        /// An undefined tag just gives an empty array here, whereas Unity throws a UnityException
        /// for a tag missing from the Tag Manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return PlayerLoop.roots.ToArray().SelectMany(r => r.Walk(false)).Where(g => g.tagValue == tag).ToArray();
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) PlayerLoop.ActivationChanged(this, false);
            destroying = true;
            foreach (Transform child in transform.children.ToArray()) child.gameObjectRef.DestroyNow();
            foreach (Component c in components.ToArray().Reverse())
                if (!(c is Transform)) c.DestroyComponent(true);
            Transform tr = transform;
            tr.SetParentRaw(null);
            PlayerLoop.roots.Remove(this);
            tr.destroyed = true;
            PlayerLoop.Unregister(tr);
            base.DestroyNow();
        }
    }

    public partial class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectRef;

        public Component()
        {
            gameObjectRef = PlayerLoop.constructingOwner;
        }

        public GameObject gameObject { get { return gameObjectRef; } }

        public Transform transform { get { return gameObjectRef?.transform; } }

        public string tag { get { return gameObjectRef.tag; } set { gameObjectRef.tag = value; } }

        public bool CompareTag(string tag) { return gameObjectRef.CompareTag(tag); }

        public virtual string DescribeState() { return null; }

        public Component GetComponent(Type type) { return gameObjectRef.GetComponent(type); }

        public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }

        public Component GetComponent(string type) { return gameObjectRef.GetComponent(type); }

        public bool TryGetComponent<T>(out T component) { return gameObjectRef.TryGetComponent(out component); }

        public Component[] GetComponents(Type type) { return gameObjectRef.GetComponents(type); }

        public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }

        public void GetComponents<T>(List<T> results) { gameObjectRef.GetComponents(results); }

        public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentInChildren<T>(includeInactive); }

        public Component GetComponentInChildren(Type type) { return gameObjectRef.GetComponentInChildren(type); }

        public Component GetComponentInChildren(Type type, bool includeInactive) { return gameObjectRef.GetComponentInChildren(type, includeInactive); }

        public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { gameObjectRef.GetComponentsInChildren(includeInactive, results); }

        public void GetComponentsInChildren<T>(List<T> results) { gameObjectRef.GetComponentsInChildren(results); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObjectRef.GetComponentsInChildren(type, includeInactive); }

        public T GetComponentInParent<T>() { return gameObjectRef.GetComponentInParent<T>(); }

        public T GetComponentInParent<T>(bool includeInactive) { return gameObjectRef.GetComponentInParent<T>(includeInactive); }

        public Component GetComponentInParent(Type type) { return gameObjectRef.GetComponentInParent(type); }

        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObjectRef.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { gameObjectRef.SendMessage(methodName); }

        public void SendMessage(string methodName, object value) { gameObjectRef.SendMessage(methodName, value); }

        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectRef.SendMessage(methodName, value, options); }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObjectRef.BroadcastMessage(methodName, parameter, options); }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            // Destroying a Transform here takes its whole object with it; Unity refuses to destroy
            // a Transform component and logs an error telling to destroy the GameObject instead.
            if (this is Transform) { gameObjectRef.DestroyNow(); return; }
            DestroyComponent(false);
        }

        internal void DestroyComponent(bool withObject)
        {
            if (destroyed) return;
            if (this is Behaviour b) PlayerLoop.BehaviourDestroyed(b, withObject);
            gameObjectRef.components.Remove(this);
            base.DestroyNow();
        }
    }

    public partial class Behaviour : Component
    {
        [NonSerialized] internal bool enabledValue = true;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (value == enabledValue) return;
                enabledValue = value;
                if (gameObjectRef != null && gameObjectRef.activeInHierarchy && awoken)
                    PlayerLoop.EnabledChanged(this, value);
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && gameObjectRef != null && gameObjectRef.activeInHierarchy; } }
    }
}
