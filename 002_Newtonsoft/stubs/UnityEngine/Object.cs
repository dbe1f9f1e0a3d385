// Plain stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Once set, the object converts to false and compares equal to null, even while references
        /// to it still exist.
        /// </summary>
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o)
        {
            // Truthiness: true only for a non-null reference whose destroyed flag is clear.
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            // Destroyed objects count as null here. Two dead or null objects compare equal, a dead
            // one and a live one do not, and two live ones compare by reference. For example, a
            // destroyed x == null is true.
            bool xAlive = x, yAlive = y;
            if (!xAlive || !yAlive)
            {
                return xAlive == yAlive;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            // Against a non-Object argument, this is true only when that argument is null and this
            // object is destroyed.
            return other is Object o ? this == o : other == null && !this;
        }

        public override int GetHashCode()
        {
            // Identity-based hash, so the value does not change when the object is destroyed or
            // renamed.
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            if (obj)
            {
                // Only queues the object in Engine.pendingDestroy. This method does not set
                // destroyed, so the object stays truthy until the queue is handled. Objects that
                // are already dead are ignored.
                Engine.pendingDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj)
            {
                return;
            }
            // Transform is left out of the component path because GameObject.transform reads
            // components[0]. A Transform falls through to the last branch and only gets its flag
            // set.
            if (obj is Component c && !(obj is Transform))
            {
                // Removing the component from the list first means GetComponent and GetComponents
                // no longer see it. DestroyNow then sends OnDestroy if the component had been
                // awoken.
                c.gameObject.components.Remove(c);
                c.DestroyNow();
            }
            else if (obj is GameObject go)
            {
                // DestroyNow tears down the whole subtree first. Only then is the object detached
                // from its parent and removed from the root list.
                go.DestroyNow();
                go.transform.SetParent(null, false);
                Engine.roots.Remove(go);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Accepts either a GameObject or the owner of a Component; anything else is ignored.
            // The != test uses Object's ==, so a destroyed object is skipped.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.persistent = true;
            }
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Clone(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = Engine.Clone(original);
            // The position and rotation are applied only when the clone is a GameObject or a
            // Component. They replace whatever the clone copied from the original.
            Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return clone;
        }
    }

    public sealed class GameObject : Object
    {
        /// <summary>
        /// The constructor attaches the RectTransform first, so index 0 is the transform. The
        /// transform property depends on this.
        /// </summary>
        internal readonly List<Component> components = new List<Component>();
        /// <summary>
        /// implied and asset copy Engine.building and Engine.buildingAsset at construction.
        /// persistent is set by DontDestroyOnLoad.
        /// </summary>
        internal bool persistent, implied, asset;
        internal string scene;
        bool active = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            implied = Engine.building;
            asset = Engine.buildingAsset;
            // Engine.buildingScene takes priority. Otherwise the object belongs to the scene that
            // is active when it is created.
            scene = Engine.buildingScene ?? SceneManagement.SceneManager.GetActiveScene().name;
            Attach(new RectTransform());
            // Objects built as assets are kept out of Engine.roots, so Find never checks them as
            // roots.
            if (!asset)
            {
                Engine.roots.Add(this);
            }
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            // Recurses up the parent chain: one inactive ancestor makes the whole subtree
            // inactive.
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Every call with true runs Engine.AwakeTree, even when the object was already active.
            // A call with false only clears the flag.
            active = value;
            if (value)
            {
                Engine.AwakeTree(this);
            }
        }

        internal void SetActiveSilently(bool value)
        {
            // Changes the flag without the Engine.AwakeTree call that SetActive makes.
            active = value;
        }

        internal T Attach<T>(T c) where T : Component
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            // Requests for any Transform type return the existing transform, so an object never
            // gets a second one.
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return transform;
            }
            // Passing true to CreateInstance allows non-public parameterless constructors.
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            if (implied)
            {
                Engine.FillFields(c);
            }
            // Awake runs right away only outside a build and while the object is active in the
            // hierarchy.
            if (!Engine.building && activeInHierarchy)
            {
                Engine.Awake(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            // Returns the first live component, in attachment order, whose type is the requested
            // type or derives from it.
            Component found = components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
            // On implied objects a missing concrete component type is created on demand, so for
            // such a type the result is a new component instead of null.
            if (found == null && implied && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                found = AddComponent(type);
            }
            return found;
        }

        public T[] GetComponents<T>()
        {
            // Unlike GetComponent, this neither skips destroyed components nor creates missing
            // ones. It returns an empty array when nothing matches.
            return components.OfType<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            // The callback runs for every object Engine.Walk visits. It collects components only
            // from objects active in the hierarchy, unless includeInactive is set.
            Engine.Walk(this, g => { if (includeInactive || g.activeInHierarchy) list.AddRange(g.components.OfType<T>()); });
            return list.ToArray();
        }

        public static GameObject Find(string name)
        {
            // Roots are checked in list order. A root that matches by name wins before anything
            // beneath it, and a nested match must be active in the hierarchy. The result is null
            // when nothing matches.
            foreach (GameObject root in Engine.roots.ToArray())
            {
                if (!root.activeSelf || root.destroyed)
                {
                    continue;
                }
                if (root.name == name)
                {
                    return root;
                }
                GameObject found = null;
                // The found == null guard keeps the first match the walk reaches.
                Engine.Walk(root, g => { if (found == null && g.name == name && g.activeInHierarchy) found = g; });
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal void DestroyNow()
        {
            // Depth-first: children are torn down before this object's own components, and then
            // the object is flagged.
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in components.ToArray())
            {
                c.DestroyNow();
            }
            destroyed = true;
        }
    }

    public class Component : Object
    {
        /// <summary>
        /// awoken decides whether OnDestroy is sent.
        /// </summary>
        internal bool awoken, started;
        /// <summary>
        /// A coroutine removes itself from this list when it finishes, and DestroyNow clears the
        /// list.
        /// </summary>
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public GameObject gameObject { get; internal set; }

        /// <summary>
        /// transform, name and tag all go through gameObject, which is null until GameObject.Attach
        /// sets it.
        /// </summary>
        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        /// <summary>
        /// Does nothing by default. Rigidbody overrides it to advance its motion.
        /// </summary>
        internal virtual void PhysicsStep(float dt)
        {
        }

        internal void DestroyNow()
        {
            // Safe to call more than once: OnDestroy is sent at most once, and only to a component
            // that was awoken.
            if (destroyed)
            {
                return;
            }
            if (awoken)
            {
                Engine.Send(this, "OnDestroy");
            }
            coroutines.Clear();
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine(this, routine);
            // The coroutine is added before its first Step, so Step's Remove finds it if the
            // routine ends without yielding.
            coroutines.Add(co);
            // The routine runs synchronously up to its first yield before StartCoroutine returns.
            // If it never yields, the returned coroutine is already done.
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            // The method is found by name, value is passed as its only argument, and the method
            // must return an IEnumerator.
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, new[] { value }));
        }

    }

    public class YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext()
        {
            // A coroutine never pushes this as a nested routine. It keeps the object as its wait
            // target and polls keepWaiting in Ready.
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always reports done, so a coroutine that yields it goes on at the next phase-1 check.
        /// </summary>
        public bool isDone { get { return true; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        /// <summary>
        /// Yielding an IEnumerator pushes it and runs it inline. When it ends it is popped and the
        /// outer routine goes on in the same Step.
        /// </summary>
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        /// <summary>
        /// The last value the routine yielded. Ready uses it to decide when the coroutine may run
        /// again.
        /// </summary>
        object waitFor;
        float resumeAt;
        int lastStep;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready(int phase)
        {
            // A coroutine steps at most once per frame. The exception is one waiting on
            // WaitForEndOfFrame, which may step again in the frame that yielded it.
            if (done || (lastStep == Engine.frameCount && !(waitFor is WaitForEndOfFrame)))
            {
                return false;
            }
            switch (waitFor)
            {
                case WaitForFixedUpdate _:
                    return phase == 0;
                case WaitForEndOfFrame _:
                    return phase == 2;
                case WaitForSeconds _:
                    return phase == 1 && Time.time >= resumeAt;
                case Coroutine inner:
                    return phase == 1 && inner.done;
                case CustomYieldInstruction custom:
                    return phase == 1 && !custom.keepWaiting;
                default:
                    // null and any other yielded value, such as an AsyncOperation, resume on the
                    // next phase-1 check.
                    return phase == 1;
            }
        }

        internal void Step()
        {
            lastStep = Engine.frameCount;
            while (!done)
            {
                bool moved;
                try
                {
                    moved = stack.Peek().MoveNext();
                }
                catch (Exception e)
                {
                    // An exception is reported and ends the whole coroutine: clearing the stack
                    // leads to done just below.
                    Engine.Report(e);
                    moved = false;
                    stack.Clear();
                }
                if (!moved)
                {
                    if (stack.Count > 0)
                    {
                        stack.Pop();
                    }
                    // Only the end of the outermost routine finishes the coroutine. A finished
                    // inner routine just hands control back to its caller.
                    if (stack.Count == 0)
                    {
                        done = true;
                        owner.coroutines.Remove(this);
                        return;
                    }
                    continue;
                }
                object current = stack.Peek().Current;
                // A CustomYieldInstruction is an IEnumerator, but it is kept as a wait target
                // instead of being stepped as a routine.
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                waitFor = current;
                if (current is WaitForSeconds w)
                {
                    // The deadline is measured from the moment of the yield. For example,
                    // WaitForSeconds(0.5) yielded at time 2.0 is ready at the first phase-1 check
                    // with Time.time ≥ 2.5.
                    resumeAt = Time.time + w.seconds;
                }
                return;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    public class UnityException : SystemException
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
