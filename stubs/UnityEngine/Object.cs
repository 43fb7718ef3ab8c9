// Stand-in for the Unity engine: objects, game objects and components, with Unity's rule that a
// destroyed object equals null. Player runs their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name;
        internal bool m_Destroyed;

        public string name
        {
            get { return this is Component component ? component.gameObject.m_Name : m_Name; }
            set { m_Name = value; }
        }

        public static void Destroy(GameObject gameObject)
        {
            Player.Destroy(gameObject);
        }

        public static GameObject Instantiate(GameObject original)
        {
            // This copies only the name, position and rotation onto a bare new GameObject, while
            // Unity's Instantiate also copies every component and child.
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Player.s_Components.OfType<T>().ToArray();
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = a is null || a.m_Destroyed;
            bool bIsNull = b is null || b.m_Destroyed;
            return aIsNull || bIsNull ? aIsNull == bIsNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        private bool m_ActiveSelf = true;

        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            Player.s_Objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // This only stores the flag, while Unity also calls OnEnable or OnDisable on the
            // object's components.
            m_ActiveSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private Component AddComponent(Type type)
        {
            // RequireComponent: the required component comes first, so Awake finds it
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type) == null)
                {
                    AddComponent(require.m_Type);
                }
            }

            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            m_Components.Add(component);
            Player.Added(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        private Component GetComponent(Type type)
        {
            return m_Components.FirstOrDefault(component => !component.m_Destroyed && type.IsInstanceOfType(component));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// Positions are world positions: a child does not follow its parent.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Transform parent { get; set; }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Player.StartCoroutine(this, routine);
            return new Coroutine { m_Steps = routine };
        }

        public void StopCoroutine(Coroutine routine)
        {
            Player.StopCoroutine(routine.m_Steps);
        }

        public void StartCoroutine(string methodName)
        {
            StartCoroutine((IEnumerator)Player.Send(this, methodName));
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator m_Steps;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type;

        public RequireComponent(Type type)
        {
            m_Type = type;
        }
    }
}
