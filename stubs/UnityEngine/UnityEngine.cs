// Stand-in for Unity's UnityEngine: objects, game objects, components and transforms with no engine behind them
// (no frames, no active state, no world space, no rendering).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// A destroyed Unity object also converts to false; here only null does, since nothing can
        /// be destroyed.
        /// </summary>
        public static implicit operator bool(Object obj) => obj is not null;

        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !ReferenceEquals(a, b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Copies a GameObject's hierarchy and components, naming the copy "name(Clone)".</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var copy = ((GameObject)(Object)original).transform.Copy().gameObject;
            copy.name += "(Clone)";
            return (T)(Object)copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = [];

        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = Bind(new Transform());
        }

        /// <summary>Adds the component and, as the stand-in has no frames, calls its own Awake and then Start at once.</summary>
        public T AddComponent<T>() where T : Component
        {
            var component = Bind(Activator.CreateInstance<T>());
            foreach (var message in new[] { "Awake", "Start" })
            {
                typeof(T).GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(component, null);
            }
            return component;
        }

        internal T Bind<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Unity's overload without arguments skips inactive objects; this stub always includes
        /// them.
        /// </summary>
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(true).FirstOrDefault();

        /// <summary>Itself first, then its children depth first; every object counts as active.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) => transform.Tree().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal void CopyTo(GameObject target) => target.Bind((Component)MemberwiseClone());
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component
    {
        private readonly List<Transform> children = [];

        public Transform parent { get; private set; }

        public int childCount => children.Count;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform GetChild(int index) => children[index];

        /// <summary>The descendant at a path of child names joined by '/', or null.</summary>
        public Transform Find(string path)
        {
            var found = this;
            foreach (var childName in path.Split('/'))
            {
                found = found?.children.FirstOrDefault(c => c.name == childName);
            }
            return found;
        }

        /// <summary>Moves the transform under another, keeping its local position and scale.</summary>
        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        internal IEnumerable<Transform> Tree() => children.SelectMany(c => c.Tree()).Prepend(this);

        internal Transform Copy()
        {
            var copy = new GameObject(name).transform;
            copy.localPosition = localPosition;
            copy.localScale = localScale;
            foreach (var component in gameObject.components.Where(c => c != this))
            {
                component.CopyTo(copy.gameObject);
            }
            foreach (var child in children)
            {
                child.Copy().SetParent(copy);
            }
            return copy;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Renderer : Component { }

    public class SkinnedMeshRenderer : Renderer { }

    public class MeshRenderer : Renderer { }

    public class Light : Behaviour { }

    public class Material : Object
    {
        public Shader shader { get; set; }
    }

    public class Shader : Object { }

    public class Mesh : Object { }

    public class Sprite : Object { }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new(0, 0, 0);

        public static Vector3 one => new(1, 1, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);

        public override string ToString() => FormattableString.Invariant($"({x}, {y}, {z})");
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
