// Stand-in for the Unity engine (UnityEngine.dll): objects, game objects, components and scripts.
// Unity can't run here; this keeps what the game's scripts rely on: null checks that see destroyed
// objects, components on game objects, the script messages and Instantiate's copies.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        private string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public HideFlags hideFlags { get; set; }

        private static bool IsAlive(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        // As in Unity, a destroyed object equals null, and two live objects are equal only when
        // they are the same object.
        private static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = (object)lhs == null;
            bool rhsNull = (object)rhs == null;
            if (lhsNull && rhsNull)
            {
                return true;
            }
            if (rhsNull)
            {
                return !IsAlive(lhs);
            }
            if (lhsNull)
            {
                return !IsAlive(rhs);
            }
            return ReferenceEquals(lhs, rhs);
        }

        public static bool operator ==(Object x, Object y)
        {
            return CompareBaseObjects(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !CompareBaseObjects(x, y);
        }

        public static implicit operator bool(Object exists)
        {
            return IsAlive(exists);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return CompareBaseObjects(this, other as Object);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>A copy of an object that is not a game object or a component (a material, say).</summary>
        internal virtual Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.destroyed = false;
            copy.name = name + "(Clone)";
            return copy;
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Instantiate(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Instantiate(original);
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            // This stub flags any game object, child or root. Unity keeps only root game objects
            // (or components on them) across scene loads and warns otherwise.
            if ((object)go != null)
            {
                go.keepOnLoad = true;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool activeSelfFlag = true;
        internal bool isAsset;
        internal bool keepOnLoad;
        private string tagName = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, null)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Attach(rect ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
            if (components != null)
            {
                foreach (Type type in components)
                {
                    if (!typeof(Transform).IsAssignableFrom(type))
                    {
                        AddComponent(type);
                    }
                }
            }
        }

        /// <summary>A game object made without any script message: a copy being built, or an asset.</summary>
        internal GameObject(string name, bool rect, bool asset)
        {
            this.name = name;
            isAsset = asset;
            Attach(rect ? new RectTransform() : new Transform());
            if (!asset)
            {
                Engine.objects.Add(this);
            }
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            if (component is Transform)
            {
                transformComponent = (Transform)component;
                components.Insert(0, component);
            }
            else
            {
                components.Add(component);
            }
            MonoBehaviour behaviour = component as MonoBehaviour;
            if ((object)behaviour != null)
            {
                Engine.behaviours.Add(behaviour);
            }
        }

        public Transform transform
        {
            get { return transformComponent; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return tagName; }
            // Any string is stored here. Unity throws when the tag has not been defined in the
            // project.
            set { tagName = value; }
        }

        /// <summary>
        /// Any int is stored here. Unity only accepts layers 0 to 31 and reports an error for other
        /// values.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        /// <summary>Active here and in every parent; an asset (a prefab) is never in the scene.</summary>
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformComponent; (object)t != null; t = t.parentTransform)
                {
                    GameObject go = t.owner;
                    if (!go.activeSelfFlag || go.isAsset)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>Active within its own tree, asset or not (what GetComponentsInChildren looks at).</summary>
        internal bool ActiveInTree
        {
            get
            {
                for (Transform t = transformComponent; (object)t != null; t = t.parentTransform)
                {
                    if (!t.owner.activeSelfFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal bool InAsset
        {
            get
            {
                for (Transform t = transformComponent; (object)t != null; t = t.parentTransform)
                {
                    if (t.owner.isAsset)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
            {
                return;
            }
            activeSelfFlag = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return transformComponent;
            }
            foreach (object attribute in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent require = (RequireComponent)attribute;
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (component is MonoBehaviour)
            {
                Engine.Refresh((MonoBehaviour)component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.ActiveInTree)
            {
                return;
            }
            foreach (Component component in go.components)
            {
                if (component is T)
                {
                    found.Add((T)(object)component);
                }
            }
            foreach (Transform child in go.transformComponent.children)
            {
                Collect(child.owner, includeInactive, found);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return (object)owner == null ? null : owner.transformComponent; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return owner.GetComponent(type);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                if (this is MonoBehaviour)
                {
                    Engine.Refresh((MonoBehaviour)this);
                }
            }
        }

    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool live;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.StopCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }
}
