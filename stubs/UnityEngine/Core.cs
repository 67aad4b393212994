// Stands in for Unity's object model and player loop, which can't run here: game objects with
// components, a scene, and frames that call Start, Update, coroutines and LateUpdate. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        internal Object Copy()
        {
            return (Object)MemberwiseClone();
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject original is cloned in this stub; a component passed in reaches
            // Clone as null. Unity accepts a component and returns its counterpart on the copy.
            GameObject clone = Player.Clone(original as GameObject, null);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone as T;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Player.Clone(original as GameObject, parent) as T;
        }

        // Deferred to the end of the frame, as in Unity.
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                Player.toDestroy.Add(go);
            }
            else if (obj != null)
            {
                // A destroyed component is only flagged here: it compares equal to null at once
                // and stays in its object's list, where GetComponent can still return it. Unity
                // keeps it non-null until the end of the frame and then removes it from the
                // object.
                obj.destroyed = true;
            }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public bool activeSelf = true;
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Only RectTransform is read from the type list, and any other type passed is ignored,
            // whereas Unity adds every listed component.
            Transform t = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            t.gameObject = this;
            this.components.Add(t);
            Player.roots.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public static GameObject Find(string name)
        {
            // Matches the whole name only, whereas Unity's GameObject.Find also accepts a path
            // through the hierarchy separated by slashes.
            return Player.All().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable runs when a component is added here. OnEnable waits for the
            // next Frame and Awake is never called, whereas Unity calls both at once on an active
            // object.
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
            {
                Player.Activated(this, !was);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal float resumeTime;
        internal int frame;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal bool enabledCalled;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        // The routine runs at once up to its first yield, as in Unity.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { routine = routine };
            if (Step(c))
            {
                coroutines.Add(c);
            }
            return c;
        }

        internal static bool Step(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                return false;
            }
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            c.resumeTime = Time.time + (wait == null ? 0 : wait.seconds);
            c.frame = Player.frame;
            return true;
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        /// <summary>
        /// Each transform stores its own world position, so moving or rotating a parent leaves its
        /// children where they are; in Unity children follow their parent.
        /// </summary>
        public Vector3 position { get; set; }

        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        // The world pose is kept, as Unity does when a parent is set.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                else
                {
                    Player.roots.Remove(gameObject);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                else
                {
                    Player.roots.Add(gameObject);
                }
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToList())
            {
                child.parent = null;
            }
        }

        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public void Rotate(Vector3 eulers)
        {
            rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 forward = worldPosition - position;
            if (forward.magnitude > 1e-6f)
            {
                rotation = Quaternion.LookRotation(forward);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta;

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
            {
                sizeDelta.x = size;
            }
            else
            {
                sizeDelta.y = size;
            }
        }
    }

    /// <summary>
    /// The part of Unity's player that the start, host/, drives: the scene, the frames and the
    /// deferred destroys.
    /// </summary>
    public static class Player
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<GameObject> toDestroy = new List<GameObject>();
        internal static int frame;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Starts an empty scene at game time 0, with no input held.
        /// </summary>
        public static void NewScene()
        {
            roots.Clear();
            toDestroy.Clear();
            frame = 0;
            Time.time = 0;
            Input.Clear();
            Camera.main = null;
            Application.isQuitRequested = false;
        }

        internal static IEnumerable<GameObject> All()
        {
            return roots.ToList().SelectMany(Tree);
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            return new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));
        }

        public static IEnumerable<T> Active<T>()
        {
            return All().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();
        }

        public static void Frame()
        {
            frame++;
            List<MonoBehaviour> behaviours = Active<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.enabledCalled))
            {
                b.enabledCalled = true;
                Call(b, "OnEnable");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            Each(behaviours, b => Call(b, "Update"));
            Each(behaviours, b =>
            {
                foreach (Coroutine c in b.coroutines.ToList())
                {
                    if (c.frame < frame && Time.time >= c.resumeTime && !Run(() => MonoBehaviour.Step(c)))
                    {
                        b.coroutines.Remove(c);
                    }
                }
            });
            Each(behaviours, b => Call(b, "LateUpdate"));
            EndOfFrame();
            Input.NextFrame();
            Time.time = frame * Time.deltaTime;
        }

        static void Each(List<MonoBehaviour> behaviours, Action<MonoBehaviour> action)
        {
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started && !b.destroyed && b.gameObject.activeInHierarchy)
                {
                    action(b);
                }
            }
        }

        /// <summary>
        /// Removes what was destroyed during the frame.
        /// </summary>
        public static void EndOfFrame()
        {
            foreach (GameObject go in toDestroy.ToList())
            {
                if (!go.destroyed)
                {
                    go.transform.parent = null;
                    roots.Remove(go);
                    foreach (GameObject g in Tree(go))
                    {
                        g.destroyed = true;
                        g.components.ForEach(c => c.destroyed = true);
                    }
                }
            }
            toDestroy.Clear();
        }

        // An exception in a script is logged and the frame goes on, as in Unity.
        static bool Run(Func<bool> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                Debug.Log((e is TargetInvocationException ? e.InnerException : e).ToString());
                return false;
            }
        }

        static void Call(MonoBehaviour b, string name)
        {
            (Type, string) key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                m = methods[key] = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            }
            if (m != null)
            {
                Run(() => m.Invoke(b, null) == null);
            }
        }

        internal static void Activated(GameObject go, bool active)
        {
            foreach (MonoBehaviour b in Tree(go).Where(g => g.activeInHierarchy == active).SelectMany(g => g.components.OfType<MonoBehaviour>()))
            {
                b.enabledCalled = active;
                if (active)
                {
                    Call(b, "OnEnable");
                }
                else
                {
                    // OnDisable is not called on deactivation in this stub, though Unity calls it;
                    // only the coroutines are stopped.
                    b.coroutines.Clear();
                }
            }
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, map);
            foreach (Component c in map.Values.OfType<Component>())
            {
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object inside))
                        {
                            f.SetValue(c, inside);
                        }
                    }
                }
            }
            clone.transform.parent = parent;
            Activated(clone, true);
            return clone;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject go = (GameObject)original.Copy();
            map[original] = go;
            go.components = original.components.Select(c =>
            {
                // The copy is a shallow field-by-field clone. A list or array a component holds is
                // shared with the original, and Objects inside arrays keep pointing at the
                // original's. Unity's Instantiate gives the copy its own serialized lists and
                // arrays, with their references remapped.
                Component copy = (Component)c.Copy();
                copy.gameObject = go;
                if (copy is MonoBehaviour b)
                {
                    b.started = false;
                    b.enabledCalled = false;
                    b.coroutines = new List<Coroutine>();
                }
                map[c] = copy;
                return copy;
            }).ToList();
            go.transform.parentTransform = null;
            go.transform.children = new List<Transform>();
            foreach (Transform child in original.transform.children)
            {
                Transform t = Copy(child.gameObject, map).transform;
                t.parentTransform = go.transform;
                go.transform.children.Add(t);
            }
            return go;
        }
    }
}
