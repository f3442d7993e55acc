// Stand-in for the engine (UnityEngine): objects, game objects and components. Not the engine's
// code: only what the game's scripts call, written from those calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// A component is cloned with its whole game object into the scene; a material is copied.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Material material = original as Material;
            if (material != null)
                return new Material(material);

            Component component = original as Component;
            // Any other kind of object throws at this cast, where the engine would clone it.
            GameObject source = component != null ? component.gameObject : (GameObject)original;
            GameObject clone = source.CloneIntoScene(position, rotation);
            return component != null ? clone.components[source.components.IndexOf(component)] : clone;
        }

        /// <summary>
        /// The object goes at the end of the frame, after its OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
                EngineHost.MarkForDestroy(obj);
        }

        public static Object FindObjectOfType(Type type)
        {
            return EngineHost.FindLive(type);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            // Only components can come back, so game objects or materials never appear in the
            // result, unlike the engine.
            return new List<Component>(EngineHost.Live(type)).ToArray();
        }

        /// <summary>
        /// As in the engine, a destroyed object equals null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            // Uses reference equality, so a destroyed object is not Equals to null here, while the
            // engine's Equals follows the same rule as ==.
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool inScene;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; private set; }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Attach(typeof(T));
            EngineHost.Awake(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found && !component.destroyed)
                    return found;
            }
            return null;
        }

        private Component Attach(Type type)
        {
            // Made through its constructor, so a component's private state is its own.
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (inScene)
                EngineHost.Register(component);
            return component;
        }

        internal GameObject CloneIntoScene(Vector3 position, Quaternion rotation)
        {
            GameObject clone = new GameObject(name + "(Clone)");
            clone.transform.CopyFrom(transform);
            // No children are tracked, so, unlike the engine, none are cloned with this object.
            for (int i = 1; i < components.Count; i++)
                clone.Attach(components[i].GetType()).CopyFrom(components[i]);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (Component component in clone.components)
                EngineHost.Awake(component);
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// Takes what the engine's serializer would carry over to a clone: a script's public
        /// fields. Engine components override this with their settings.
        /// </summary>
        internal virtual void CopyFrom(Component source)
        {
            // Values are assigned as they are, so a list held by the original is shared with the
            // clone, whereas the engine's serializer makes a copy.
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                field.SetValue(this, field.GetValue(source));
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component
    {
        private Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // The world position is kept, as the engine does.
                Vector3 world = position;
                parentTransform = value;
                position = world;
            }
        }

        public Vector3 position
        {
            // The parent's rotation and scale, which the engine applies, are ignored here.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        internal override void CopyFrom(Component source)
        {
            Transform other = (Transform)source;
            localPosition = other.localPosition;
            rotation = other.rotation;
            localScale = other.localScale;
        }
    }
}
