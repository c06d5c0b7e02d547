// Stand-in for the Unity engine, which can't be had here: objects, components and the engine's services.
// Rendering, collision detection and the editor are not rebuilt.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The copy keeps the original's name, unlike Unity, which appends "(Clone)".
            GameObject copy = Copy(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Host.WakeTree(copy);
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Transform parent, bool instantiateInWorldSpace)
        {
            GameObject copy = Copy(original);
            copy.transform.SetParent(parent, instantiateInWorldSpace);
            Host.WakeTree(copy);
            return copy;
        }

        public static void Destroy(GameObject obj, float t = 0)
        {
            Host.Destroy(obj, Time.time + t);
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.kept = true;
        }

        /// <summary>
        /// Copies the objects first, then the components' fields, so that a field pointing inside
        /// the original points to the same part of the copy.
        /// </summary>
        static GameObject Copy(GameObject original)
        {
            var parts = new Dictionary<Object, Object>();
            GameObject copy = CopyObjects(original, parts);
            foreach (var part in parts)
            {
                if (part.Key is Component from && !(from is Transform))
                {
                    for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
                    {
                        foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            object value = field.GetValue(from);
                            field.SetValue(part.Value, value is Object inner && parts.TryGetValue(inner, out Object mapped) ? mapped : value);
                        }
                    }
                }
            }
            return copy;
        }

        static GameObject CopyObjects(GameObject original, Dictionary<Object, Object> parts)
        {
            var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            parts[original] = copy;
            parts[original.transform] = copy.transform;
            foreach (var component in original.components)
            {
                if (!(component is Transform))
                {
                    var inCopy = (Component)Activator.CreateInstance(component.GetType(), true);
                    copy.Attach(inCopy);
                    parts[component] = inCopy;
                }
            }
            foreach (var child in original.transform.children)
            {
                CopyObjects(child.gameObject, parts).transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform = new Transform();
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, inScene = true, kept;

        /// <summary>
        /// A nameless object is called "GameObject" here, unlike Unity, which names it "New Game
        /// Object".
        /// </summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            Attach(transform);
            Host.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (value)
            {
                Host.WakeTree(this);
            }
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            Host.Wake(component);
            return component;
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (var component in components.ToArray())
            {
                Host.Call(component, methodName, value);
            }
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// This object's components first, then its children's, active objects only.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform at, List<T> found)
        {
            if (!at.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (var component in at.gameObject.components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            foreach (var child in at.children)
            {
                Collect(child, found);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    /// <summary>
    /// Position and rotation, local to the parent; a child follows its parent. No scale.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent => parentTransform;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Matrix4x4 localToWorldMatrix => new Matrix4x4(position, rotation);

        public Vector3 TransformPoint(Vector3 point) => position + rotation * point;

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 oldPosition = position;
            Quaternion oldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = oldPosition;
                rotation = oldRotation;
            }
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1, drag, angularDrag = 0.05f;
        public bool useGravity = true;
        public Vector3 velocity, angularVelocity;
        Vector3 force, torque;

        public void AddForce(Vector3 force)
        {
            this.force += force;
        }

        /// <summary>
        /// Off the object's position the force also turns it.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            this.force += force;
            torque += Vector3.Cross(position - transform.position, force);
        }

        /// <summary>
        /// One physics step: the inertia is taken as the mass, and drag slows both motions.
        /// </summary>
        internal void Step(float dt)
        {
            if (useGravity)
            {
                force += Physics.gravity * mass;
            }
            velocity = (velocity + force / mass * dt) * Mathf.Clamp(1 - drag * dt, 0, 1);
            angularVelocity = (angularVelocity + torque / mass * dt) * Mathf.Clamp(1 - angularDrag * dt, 0, 1);
            force = torque = Vector3.zero;

            transform.position += velocity * dt;
            float turnRate = angularVelocity.magnitude;
            if (turnRate > 0)
            {
                transform.rotation = Quaternion.AngleAxis(turnRate * dt * Mathf.Rad2Deg, angularVelocity / turnRate) * transform.rotation;
            }
        }
    }

    public class Collision
    {
        public GameObject gameObject;

        public Collision(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }
    }

    public class Camera : Component
    {
        /// <summary>
        /// The aspect is fixed at 16:9 here, while Unity derives it from the screen or render
        /// target.
        /// </summary>
        public float fieldOfView = 60, aspect = 16f / 9f;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        /// <summary>
        /// The submesh argument is ignored, and all triangles go into one list, unlike Unity.
        /// </summary>
        public void SetTriangles(List<int> triangles, int submesh) => this.triangles = triangles.ToArray();

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
        }

        /// <summary>
        /// Normals only serve rendering, which the stand-in leaves out.
        /// </summary>
        public void RecalculateNormals()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        internal int sceneBuildIndex;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> buttonsDown = new HashSet<string>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        /// <summary>
        /// Raw and smoothed values are the same here, unlike Unity, where GetAxis eases toward the
        /// input.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    /// <summary>
    /// Records each draw, with its shape, colour and centre in world space, instead of drawing.
    /// </summary>
    public static class Gizmos
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static Color color = Color.white;
        public static readonly List<(string shape, Color color, Vector3 center)> drawn = new List<(string, Color, Vector3)>();

        public static void DrawWireCube(Vector3 center, Vector3 size) => drawn.Add(("WireCube", color, matrix.MultiplyPoint(center)));
        public static void DrawSphere(Vector3 center, float radius) => drawn.Add(("Sphere", color, matrix.MultiplyPoint(center)));
    }

    public class HideInInspector : Attribute
    {
    }

    public class SerializeField : Attribute
    {
    }

    public class SerializeReference : Attribute
    {
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }
}
