// Stand-in for the Unity engine, not the engine: the members that this project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
        public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);
        internal N.Vector3 V => new(x, y, z);
        public static Vector3 zero => default;
        public static Vector3 one => new(1, 1, 1);
        public static Vector3 up => new(0, 1, 0);
        public static Vector3 down => new(0, -1, 0);
        public static Vector3 forward => new(0, 0, 1);
        public float magnitude => V.Length();
        public static Vector3 operator +(Vector3 a, Vector3 b) => a.V + b.V;
        public static Vector3 operator -(Vector3 a, Vector3 b) => a.V - b.V;
        public static Vector3 operator *(Vector3 a, float d) => a.V * d;
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public static Vector3 Cross(Vector3 a, Vector3 b) => N.Vector3.Cross(a.V, b.V);
        /// <summary>
        /// A zero-length argument gives NaN here, while Unity's Vector3.Angle returns 0.
        /// </summary>
        public static float Angle(Vector3 a, Vector3 b) => MathF.Acos(Math.Clamp(N.Vector3.Dot(a.V, b.V) / a.magnitude / b.magnitude, -1, 1)) * 180 / MathF.PI;
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        internal N.Quaternion q;

        public static implicit operator Quaternion(N.Quaternion q) => new() { q = q };
        public static Quaternion identity => N.Quaternion.Identity;
        public static Quaternion operator *(Quaternion a, Quaternion b) => a.q * b.q;
        public static Vector3 operator *(Quaternion a, Vector3 v) => N.Vector3.Transform(v.V, a.q);
        public static bool operator ==(Quaternion a, Quaternion b) => N.Quaternion.Dot(a.q, b.q) > 1 - 1e-6f;
        public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
        public static Quaternion Inverse(Quaternion a) => N.Quaternion.Inverse(a.q);
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0, 1));

        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            N.Vector3 a = N.Vector3.Normalize(from.V), b = N.Vector3.Normalize(to.V), axis = N.Vector3.Cross(a, b);
            float w = 1 + N.Vector3.Dot(a, b);
            if (w < 1e-5f)
                axis = N.Vector3.Cross(Math.Abs(a.X) < 0.9f ? N.Vector3.UnitX : N.Vector3.UnitY, a);
            return N.Quaternion.Normalize(new N.Quaternion(axis, w));
        }
    }

    public class GameObject
    {
        public GameObject(string name) => (this.name, transform) = (name, AddComponent<Transform>());

        public string name;
        public Transform transform { get; }
        public int layer;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            PlayerLoop.Components.Add(component);
            return component;
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        private IEnumerable<Transform> Children => PlayerLoop.Components.OfType<Transform>().Where(child => child.parent == this);
        public int childCount => Children.Count();
        public Transform GetChild(int index) => Children.ElementAt(index);
        public Vector3 forward => rotation * Vector3.forward;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                (Vector3 worldPosition, Quaternion worldRotation) = (position, rotation);
                parentTransform = value;
                (position, rotation) = (worldPosition, worldRotation);
            }
        }

        public Vector3 position
        {
            // The parents' localScale is never applied here, unlike Unity, where a parent's scale
            // also scales its children's world positions.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new() { value = value };
    }

    public static class Time
    {
        /// <summary>
        /// This is a writable field set by PlayerLoop.Frame; Unity's Time.deltaTime is read-only
        /// and set by the engine.
        /// </summary>
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class PlayerLoop
    {
        internal static readonly List<Component> Components = new();

        /// <summary>
        /// Only sets deltaTime and calls LateUpdate on each component in the order added, whereas
        /// Unity runs the whole update cycle and promises no order between scripts.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (Component component in Components)
            {
                MethodInfo lateUpdate = null;
                for (Type type = component.GetType(); lateUpdate == null && type != null; type = type.BaseType)
                    lateUpdate = type.GetMethod("LateUpdate", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                lateUpdate?.Invoke(component, null);
            }
        }
    }

    public class BoxCollider : Component
    {
        public Vector3 size;
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        /// <summary>
        /// Tests only axis-aligned boxes around the transform position, ignoring rotation, scale
        /// and any collider centre. A ray starting inside a box hits it at distance 0, whereas
        /// Unity ignores colliders that contain the ray's origin.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            (hitInfo, bool hit) = (default, false);
            N.Vector3 ray = N.Vector3.Normalize(direction.V);
            foreach (BoxCollider box in PlayerLoop.Components.OfType<BoxCollider>())
            {
                Vector3 centre = box.transform.position - origin, half = box.size * 0.5f;
                N.Vector3 near = (centre - half).V / ray, far = (centre + half).V / ray;
                N.Vector3 enter = N.Vector3.Min(near, far), leave = N.Vector3.Max(near, far);
                float distance = Math.Max(Math.Max(enter.X, enter.Y), Math.Max(enter.Z, 0));
                if ((layerMask >> box.gameObject.layer & 1) == 1 && distance <= Math.Min(Math.Min(leave.X, leave.Y), leave.Z) && distance <= maxDistance)
                    (maxDistance, hitInfo.point, hit) = (distance, origin + ray * distance, true);
            }
            return hit;
        }
    }
}
