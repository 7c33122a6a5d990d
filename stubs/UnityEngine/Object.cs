// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): a plain engine, not Unity, whose hierarchy, activation, messages, Instantiate,
// Destroy and Unity's null work as the game's scripts expect. Frames are run by Stubs.Driver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Stubs;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        string m_name = string.Empty;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject;
            // Unlike Unity, which also clones a component by copying its whole GameObject, this
            // stub throws for anything but a GameObject.
            if (source == null)
                throw new ArgumentException("Instantiate: only GameObjects are cloned here");

            var map = new Dictionary<Object, Object>();
            GameObject clone = GameObject.CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Value is Component)
                    ((Component)pair.Value).Remap(map);
            }
            clone.name = source.name + "(Clone)";
            Driver.s_roots.Add(clone);
            clone.m_inScene = true;
            clone.RefreshTree();
            return clone;
        }

        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null))
                Driver.s_pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!ReferenceEquals(obj, null))
                obj.DestroyNow();
        }

        /// <summary>
        /// Empty body: Unity keeps the target across scene loads; here nothing is marked.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        internal virtual void DestroyNow()
        {
            m_destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_inScene;
        readonly Transform m_transform;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool atRoot)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (atRoot)
            {
                m_inScene = true;
                Driver.s_roots.Add(this);
            }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_activeSelf)
                    return false;
                Transform parent = m_transform.m_parent;
                return ReferenceEquals(parent, null) ? m_inScene : parent.gameObject.activeInHierarchy;
            }
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in Driver.s_roots.ToArray())
            {
                GameObject found = root.find(parts);
                if (found != null)
                    return found;
            }
            return null;
        }

        GameObject find(string[] parts)
        {
            if (!activeInHierarchy)
                return null;
            GameObject node = name == parts[0] ? this : null;
            for (int i = 1; node != null && i < parts.Length; i++)
            {
                Transform child = node.transform.FindChild(parts[i]);
                node = child != null && child.gameObject.activeInHierarchy ? child.gameObject : null;
            }
            if (node != null)
                return node;
            foreach (Transform child in m_transform.m_children)
            {
                GameObject found = child.gameObject.find(parts);
                if (found != null)
                    return found;
            }
            return null;
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            m_activeSelf = value;
            RefreshTree();
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_components)
            {
                if (component is T && !component.m_destroyed)
                    return (T)(object)component;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            collect(result, includeInactive);
            return result.ToArray();
        }

        void collect<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (Component component in m_components)
            {
                if (component is T && !component.m_destroyed)
                    result.Add((T)(object)component);
            }
            foreach (Transform child in m_transform.m_children)
                child.gameObject.collect(result, includeInactive);
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.m_gameObject = this;
            m_components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
                behaviour.Refresh();
            return component;
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component component in m_components.ToArray())
            {
                // There is no activity check here, so an inactive object's scripts still get the
                // message, while Unity sends no messages to inactive objects.
                if (!(component is MonoBehaviour) || component.m_destroyed)
                    continue;
                MethodInfo method = Driver.FindMethod(component.GetType(), methodName);
                if (method == null)
                    continue;
                received = true;
                object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
                Driver.Invoke(component, method, args);
            }
            if (!received)
                Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        internal void RefreshTree()
        {
            if (Driver.s_loading)
                return;
            foreach (Component component in m_components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null)
                    behaviour.Refresh();
            }
            foreach (Transform child in m_transform.m_children.ToArray())
                child.gameObject.RefreshTree();
        }

        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, false);
            clone.m_activeSelf = source.m_activeSelf;
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.m_localPosition = source.transform.m_localPosition;
            clone.transform.m_localScale = source.transform.m_localScale;
            foreach (Component component in source.m_components)
            {
                if (component is Transform || component.m_destroyed)
                    continue;
                Component copy = component.CloneComponent();
                copy.m_gameObject = clone;
                clone.m_components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.m_children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.m_parent = clone.transform;
                clone.transform.m_children.Add(childClone.transform);
            }
            return clone;
        }

        internal override void DestroyNow()
        {
            if (m_destroyed)
                return;
            m_activeSelf = false;
            RefreshTree();
            foreach (Transform child in m_transform.m_children.ToArray())
                child.gameObject.DestroyNow();
            foreach (Component component in m_components.ToArray())
                component.DestroyNow();
            Transform parent = m_transform.m_parent;
            if (!ReferenceEquals(parent, null))
                parent.m_children.Remove(m_transform);
            Driver.s_roots.Remove(this);
            m_destroyed = true;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public override string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Collider2D collider2D
        {
            get { return GetComponent<Collider2D>(); }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        internal virtual Component CloneComponent()
        {
            return (Component)MemberwiseClone();
        }

        // Points fields that referred into the copied tree at their copies, as Unity's Instantiate does.
        internal void Remap(Dictionary<Object, Object> map)
        {
            for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Object value = field.GetValue(this) as Object;
                    Object copy;
                    if (!ReferenceEquals(value, null) && field.Name != "m_gameObject" && map.TryGetValue(value, out copy))
                        field.SetValue(this, copy);
                }
            }
        }

        internal override void DestroyNow()
        {
            m_destroyed = true;
            if (!ReferenceEquals(m_gameObject, null))
                m_gameObject.m_components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                m_enabled = value;
                MonoBehaviour behaviour = this as MonoBehaviour;
                if (behaviour != null)
                    behaviour.Refresh();
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator m_routine;
        internal int m_frame;
        internal double m_until = -1;
        internal bool m_endOfFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_enabledCalled;
        internal bool m_started;
        internal List<Coroutine> m_coroutines = new List<Coroutine>();
        internal List<KeyValuePair<string, double>> m_invokes = new List<KeyValuePair<string, double>>();

        internal bool isActiveAndEnabled
        {
            get { return !m_destroyed && enabled && gameObject.activeInHierarchy; }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { m_routine = routine };
            m_coroutines.Add(coroutine);
            Driver.Advance(this, coroutine);
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Driver.FindMethod(GetType(), methodName);
            // With no method of that name, method is null and this throws, where Unity logs that
            // the coroutine couldn't be started.
            return StartCoroutine((IEnumerator)method.Invoke(this, null));
        }

        public void Invoke(string methodName, float time)
        {
            m_invokes.Add(new KeyValuePair<string, double>(methodName, Time.s_time + Math.Max(time, 0.0001)));
        }

        internal override Component CloneComponent()
        {
            var copy = (MonoBehaviour)base.CloneComponent();
            copy.m_awoken = copy.m_enabledCalled = copy.m_started = false;
            copy.m_coroutines = new List<Coroutine>();
            copy.m_invokes = new List<KeyValuePair<string, double>>();
            return copy;
        }

        // Sends Awake, OnEnable and OnDisable as the object's state now asks for.
        internal void Refresh()
        {
            if (m_destroyed || Driver.s_loading)
                return;
            if (!m_awoken && gameObject.activeInHierarchy)
            {
                m_awoken = true;
                Driver.s_behaviours.Add(this);
                Driver.Send(this, "Awake");
            }
            bool on = m_awoken && isActiveAndEnabled;
            if (on && !m_enabledCalled)
            {
                m_enabledCalled = true;
                Driver.Send(this, "OnEnable");
            }
            else if (!on && m_enabledCalled)
            {
                m_enabledCalled = false;
                Driver.Send(this, "OnDisable");
            }
            if (!gameObject.activeInHierarchy)
                m_coroutines.Clear();
        }

        internal override void DestroyNow()
        {
            if (m_destroyed)
                return;
            if (m_enabledCalled)
            {
                m_enabledCalled = false;
                Driver.Send(this, "OnDisable");
            }
            if (m_awoken)
                Driver.Send(this, "OnDestroy");
            m_coroutines.Clear();
            m_invokes.Clear();
            base.DestroyNow();
        }
    }
}
