using System;
using UnityEngine;

namespace ZaniFalseSon
{
    /// <summary>
    /// The steps that build the skin: each field is filled inside TryCatchThrow, so a failure names the field, and
    /// inside it ThrowIfNull and ThrowIfOutOfBounds name the element that was missing.
    /// </summary>
    internal static class Helpers
    {
        /// <summary>
        /// Runs the action. Any exception comes out as a FieldException whose message is the field and whose inner
        /// exception is the one thrown.
        /// </summary>
        internal static bool TryCatchThrow(string field, Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                throw new FieldException(field, e);
            }
        }

        /// <summary>
        /// Gives back the value, or throws ElementException(index, message) when it is missing by Unity's bool
        /// operator.
        /// </summary>
        internal static T ThrowIfNull<T>(int index, string message, T value) where T : UnityEngine.Object => value ? value : throw new ElementException(index, message);

        /// <summary>Gives back array[i], or throws ElementException(index, message) when i is out of its bounds.</summary>
        internal static T ThrowIfOutOfBounds<T>(int index, string message, T[] array, int i) => i >= 0 && i < array.Length ? array[i] : throw new ElementException(index, message);

        /// <summary>Child index of parent, both returned and given out.</summary>
        internal static Transform GetChild(Transform parent, int index, out Transform child) => child = parent.GetChild(index);

        /// <summary>Adds a T to the object, hands it to the action and gives back the object.</summary>
        internal static GameObject WithComponent<T>(GameObject gameObject, Action<T> action) where T : Component
        {
            action(gameObject.AddComponent<T>());
            return gameObject;
        }

        /// <summary>
        /// A copy of a bundle prefab, so components can be added without changing the bundle's own, under the
        /// prefab's name.
        /// </summary>
        internal static GameObject ClonePrefab(GameObject prefab)
        {
            var clone = UnityEngine.Object.Instantiate(prefab);
            clone.name = prefab.name;
            return clone;
        }
    }

    /// <summary>A skin field that failed; the message is the field's name.</summary>
    internal class FieldException : Exception
    {
        internal FieldException(string field, Exception innerException) : base(field, innerException) { }
    }

    /// <summary>An element of a skin field that was missing.</summary>
    internal class ElementException : Exception
    {
        internal int Index { get; }

        internal ElementException(int index, string message) : base(message) => Index = index;
    }
}
