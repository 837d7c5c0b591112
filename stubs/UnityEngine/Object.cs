// Stand-in for the Unity engine: objects, components and transforms, holding what the scripts set
// so that it can be read back. No rendering; a transform's scale does not change its children.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        // As in the engine, a destroyed object counts as null.
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Only a GameObject is accepted here, so passing a component throws an invalid cast, and
        /// the object and its children go at once, whereas Unity also destroys single components
        /// and waits until the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            ((GameObject)obj).DestroyTree();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // The root of a child object is kept here, whereas Unity applies DontDestroyOnLoad
            // only to root objects and warns for any other.
            go.transform.root.gameObject.kept = true;
        }

        // Copies the object and its components under parent; with instantiateInWorldSpace false the
        // original's local placement is kept relative to parent.
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            GameObject src = (GameObject)original;
            GameObject go = new GameObject(src.name + "(Clone)") { tag = src.tag };
            go.SetActive(src.activeSelf);
            // Only the original's own components are copied, as shallow member copies, and its
            // children are left out, whereas Unity clones the whole hierarchy.
            foreach (Component c in src.components.Skip(1))
            {
                Component copy = (Component)c.MemberwiseClone();
                copy.gameObject = go;
                go.components.Add(copy);
                EngineHost.Added(copy);
            }
            go.transform.localScale = src.transform.localScale;
            if (instantiateInWorldSpace)
            {
                go.transform.parent = parent;
                go.transform.position = src.transform.position;
                go.transform.eulerAngles = src.transform.eulerAngles;
            }
            else
            {
                go.transform.SetParent(parent, false);
                go.transform.localPosition = src.transform.localPosition;
                go.transform.localEulerAngles = src.transform.localEulerAngles;
            }
            return go;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;

        public string tag { get; set; } = "Untagged";
        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            EngineHost.objects.Add(this);
        }

        /// <summary>
        /// No OnEnable or OnDisable is sent here, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public bool CompareTag(string value) => tag == value;

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            if (c is Transform t)
            {
                // A RectTransform takes the place of the plain transform, as on a UI object.
                Transform old = transform;
                t.CopyFrom(old);
                components[0] = t;
                old.destroyed = true;
                return c;
            }
            components.Add(c);
            EngineHost.Added(c);
            return c;
        }

        // Calls the named method on each component of this object, as the engine does for messages.
        public void SendMessage(string methodName, object value = null)
        {
            // A method name that no component has is ignored here, while Unity logs an error for a
            // message without a receiver.
            foreach (Component c in components.ToList())
                if (!c.destroyed) EngineHost.Call(c, methodName, value);
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToList()) child.gameObject.DestroyTree();
            transform.SetParent(null, true);
            destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            EngineHost.objects.Remove(this);
        }

        static IEnumerable<GameObject> Active => EngineHost.objects.Where(o => o.activeInHierarchy);

        /// <summary>
        /// Only the whole name is matched, whereas Unity also follows a path written with slashes.
        /// </summary>
        public static GameObject Find(string name) => Active.FirstOrDefault(o => o.name == name);
        public static GameObject FindWithTag(string tag) => Active.FirstOrDefault(o => o.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Active.Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string value) => gameObject.CompareTag(value);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal new object MemberwiseClone() => base.MemberwiseClone();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Changing this calls no OnEnable or OnDisable here, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 local;
        double[] localRot = Rotation.Identity;

        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);
        public Transform root => parent == null ? this : parent.root;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);

        public Transform parent { get => parentTransform; set => SetParent(value, true); }

        public void SetParent(Transform value, bool worldPositionStays)
        {
            Vector3 pos = position;
            double[] rot = WorldRotation;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                WorldRotation = rot;
            }
        }

        internal double[] WorldRotation
        {
            get => parent == null ? localRot : Rotation.Multiply(parent.WorldRotation, localRot);
            set => localRot = parent == null ? value : Rotation.Multiply(Rotation.Transpose(parent.WorldRotation), value);
        }

        public Vector3 localPosition { get => local; set => local = value; }

        public Vector3 position
        {
            get => parent == null ? local : parent.position + Rotation.Apply(parent.WorldRotation, local);
            set => local = parent == null ? value : Rotation.Apply(Rotation.Transpose(parent.WorldRotation), value - parent.position);
        }

        // Read back within 0..360, as the engine does.
        public Vector3 eulerAngles { get => Rotation.ToEuler(WorldRotation); set => WorldRotation = Rotation.FromEuler(value); }
        public Vector3 localEulerAngles { get => Rotation.ToEuler(localRot); set => localRot = Rotation.FromEuler(value); }

        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            float yaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
            float pitch = -Mathf.Atan2(d.y, Mathf.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg;
            eulerAngles = new Vector3(pitch, yaw, 0f);
        }

        internal void Rotate(Vector3 axis, float radians)
        {
            WorldRotation = Rotation.Multiply(Rotation.AxisAngle(axis, radians), WorldRotation);
        }

        internal void CopyFrom(Transform other)
        {
            parentTransform = other.parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(other)] = this;
            children.AddRange(other.children);
            foreach (Transform child in children) child.parentTransform = this;
            local = other.local;
            localRot = other.localRot;
            localScale = other.localScale;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta;

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // sizeDelta takes size whatever the anchors are, while in Unity that holds only when
            // the anchors on that axis coincide.
            if (axis == Axis.Horizontal) sizeDelta.x = size;
            else sizeDelta.y = size;
        }
    }

    // Rotations as row-major 3x3 matrices, applied in the engine's order: z, then x, then y.
    static class Rotation
    {
        internal static readonly double[] Identity = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
        const double Rad = System.Math.PI / 180.0;

        internal static double[] FromEuler(Vector3 e)
        {
            double[] rx = AxisAngle(new Vector3(1f, 0f, 0f), e.x * Rad);
            double[] ry = AxisAngle(new Vector3(0f, 1f, 0f), e.y * Rad);
            double[] rz = AxisAngle(new Vector3(0f, 0f, 1f), e.z * Rad);
            return Multiply(ry, Multiply(rx, rz));
        }

        internal static Vector3 ToEuler(double[] m)
        {
            double x = System.Math.Asin(System.Math.Clamp(-m[5], -1.0, 1.0));
            double y, z;
            if (System.Math.Abs(m[5]) < 0.999999)
            {
                y = System.Math.Atan2(m[2], m[8]);
                z = System.Math.Atan2(m[3], m[4]);
            }
            else
            {
                y = System.Math.Atan2(-m[6], m[0]);
                z = 0;
            }
            return new Vector3(Wrap(x / Rad), Wrap(y / Rad), Wrap(z / Rad));
        }

        static float Wrap(double degrees)
        {
            double d = System.Math.Round(degrees, 4) % 360.0;
            return (float)(d < 0 ? d + 360.0 : d);
        }

        internal static double[] AxisAngle(Vector3 axis, double angle)
        {
            double len = System.Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            double x = axis.x / len, y = axis.y / len, z = axis.z / len;
            double c = System.Math.Cos(angle), s = System.Math.Sin(angle), t = 1 - c;
            return new[]
            {
                t * x * x + c, t * x * y - s * z, t * x * z + s * y,
                t * x * y + s * z, t * y * y + c, t * y * z - s * x,
                t * x * z - s * y, t * y * z + s * x, t * z * z + c,
            };
        }

        internal static double[] Multiply(double[] a, double[] b)
        {
            double[] r = new double[9];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    r[i * 3 + j] = a[i * 3] * b[j] + a[i * 3 + 1] * b[3 + j] + a[i * 3 + 2] * b[6 + j];
            return r;
        }

        internal static double[] Transpose(double[] m) => new[] { m[0], m[3], m[6], m[1], m[4], m[7], m[2], m[5], m[8] };

        internal static Vector3 Apply(double[] m, Vector3 v) => new Vector3(
            (float)(m[0] * v.x + m[1] * v.y + m[2] * v.z),
            (float)(m[3] * v.x + m[4] * v.y + m[5] * v.z),
            (float)(m[6] * v.x + m[7] * v.y + m[8] * v.z));
    }
}
