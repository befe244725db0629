// Stand-in for Unity's object model (UnityEngine: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, SerializeField). It is not Unity: a plain replacement written from
// what src/ and the example call, so the game's scripts can run in a console host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Object
    {
        internal bool m_destroyed;

        public virtual string name { get; set; }

        #region Null Semantics

        /// <summary>
        /// As in Unity, a destroyed object compares equal to null.
        /// </summary>
        private static bool IsAlive(Object p_object)
        {
            return !ReferenceEquals(p_object, null) && !p_object.m_destroyed;
        }

        public static bool operator ==(Object p_left, Object p_right)
        {
            if (ReferenceEquals(p_left, null)) return !IsAlive(p_right);
            if (ReferenceEquals(p_right, null)) return !IsAlive(p_left);
            return ReferenceEquals(p_left, p_right);
        }

        public static bool operator !=(Object p_left, Object p_right)
        {
            return !(p_left == p_right);
        }

        public static implicit operator bool(Object p_object)
        {
            return IsAlive(p_object);
        }

        public override bool Equals(object p_other)
        {
            return ReferenceEquals(this, p_other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        /// <summary>
        /// Destruction happens at the end of the frame; a GameObject goes with its children. The
        /// scripts destroy only GameObjects.
        /// </summary>
        public static void Destroy(Object p_object)
        {
            Host.QueueDestroy((GameObject) p_object);
        }

        public static void DontDestroyOnLoad(Object p_object)
        {
            ((GameObject) p_object).m_kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        private readonly List<Component> m_components = new List<Component>();
        private bool m_activeSelf = true;
        internal bool m_kept;

        public GameObject(string p_name)
        {
            name = p_name;
            transform = new Transform();
            transform.Attach(this);
            m_components.Add(transform);
            Host.Register(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public int layer { get; set; }

        public string tag { get; set; } = "Untagged";

        internal bool activeSelf => m_activeSelf;

        public bool activeInHierarchy => m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal IEnumerable<Component> Components => m_components.Where(p_component => !p_component.m_destroyed);

        public bool CompareTag(string p_tag)
        {
            return tag == p_tag;
        }

        /// <summary>
        /// Awake runs for every behaviour that becomes active in the hierarchy for the first time.
        /// </summary>
        public void SetActive(bool p_value)
        {
            if (m_activeSelf == p_value) return;
            m_activeSelf = p_value;
            if (activeInHierarchy) Awaken();
        }

        private void Awaken()
        {
            foreach (var behaviour in Components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.AwakeOnce();
            }

            foreach (var child in transform.Children.Where(p_child => p_child.gameObject.activeSelf).ToList())
            {
                child.gameObject.Awaken();
            }
        }

        public T GetComponent<T>() where T : class
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.Attach(this);
            m_components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                behaviour.LoadDefaults();
                if (activeInHierarchy) behaviour.AwakeOnce();
            }

            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; private set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        internal void Attach(GameObject p_gameObject)
        {
            gameObject = p_gameObject;
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        public bool CompareTag(string p_tag)
        {
            return gameObject.CompareTag(p_tag);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;

        internal void AwakeOnce()
        {
            if (m_awoken) return;
            m_awoken = true;
            Host.Call(this, "Awake");
        }

        /// <summary>
        /// Like Unity's loader, a serialized string or list that the scene leaves unset is empty,
        /// not null.
        /// </summary>
        internal void LoadDefaults()
        {
            foreach (var field in Host.SerializedFields(GetType()))
            {
                if (field.GetValue(this) != null) continue;
                if (field.FieldType == typeof(string))
                    field.SetValue(this, "");
                else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    field.SetValue(this, Activator.CreateInstance(field.FieldType));
            }
        }

        /// <summary>
        /// Runs the routine to its first yield at once, then one step a frame after Update, until it
        /// ends or its object is destroyed.
        /// </summary>
        public void StartCoroutine(IEnumerator p_routine)
        {
            Host.StartCoroutine(this, p_routine);
        }
    }

    /// <summary>
    /// Position and scale only; a child's world position follows its parent's.
    /// </summary>
    public sealed class Transform : Component
    {
        private Transform m_parent;
        private readonly List<Transform> m_children = new List<Transform>();

        internal IEnumerable<Transform> Children => m_children;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        internal Vector3 lossyScale => m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale);

        public Vector3 position
        {
            get => m_parent == null ? localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, localPosition);
            set
            {
                if (m_parent == null)
                {
                    localPosition = value;
                    return;
                }

                var offset = value - m_parent.position;
                var scale = m_parent.lossyScale;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        /// <summary>
        /// Setting the parent keeps the world position.
        /// </summary>
        public Transform parent
        {
            get => m_parent;
            set
            {
                var world = position;
                m_parent?.m_children.Remove(this);
                m_parent = value;
                m_parent?.m_children.Add(this);
                position = world;
            }
        }
    }
}
