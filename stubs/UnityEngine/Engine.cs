// Stand-in for the Unity engine: the player loop. It sends the script messages by name (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), runs coroutines, destroys objects at
// the end of the frame, loads scenes, and makes the copies of Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class YieldInstruction
    {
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

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object waitingFor;
        internal float resumeAt;
        internal int yieldFrame;
        internal int yieldTick;
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        internal static string pendingScene;
        internal static int frame;
        private static int tick;

        private const BindingFlags MessageFlags =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Calls a script message the way Unity does: by name, public or not, if the script has it.</summary>
        internal static object Send(MonoBehaviour target, string message)
        {
            string key = target.GetType().AssemblyQualifiedName + ":" + message;
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (Type type = target.GetType(); method == null && type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (MethodInfo candidate in type.GetMethods(MessageFlags))
                    {
                        if (candidate.Name == message && candidate.GetParameters().Length == 0)
                        {
                            method = candidate;
                            break;
                        }
                    }
                }
                messages[key] = method;
            }
            if (method == null)
            {
                return null;
            }
            // An exception from a script escapes here and ends the rest of the frame, where Unity
            // logs it and goes on with the other scripts.
            try
            {
                return method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Brings the scripts under a game object in line with its activation: Awake on first
        /// activation, OnEnable and OnDisable as they become active or not. A deactivated object's
        /// coroutines stop.
        /// </summary>
        internal static void Refresh(GameObject root)
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            CollectBehaviours(root, found);
            foreach (MonoBehaviour behaviour in found)
            {
                Refresh(behaviour);
            }
        }

        internal static void Refresh(MonoBehaviour behaviour)
        {
            if (behaviour.destroyed || (object)behaviour.owner == null)
            {
                return;
            }
            bool active = behaviour.owner.activeInHierarchy;
            if (active && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            bool wanted = active && behaviour.enabledFlag && !behaviour.destroyed;
            if (wanted && !behaviour.live)
            {
                behaviour.live = true;
                Send(behaviour, "OnEnable");
            }
            else if (!wanted && behaviour.live)
            {
                behaviour.live = false;
                Send(behaviour, "OnDisable");
            }
            if (!active)
            {
                StopCoroutines(behaviour);
            }
        }

        private static void CollectBehaviours(GameObject go, List<MonoBehaviour> found)
        {
            foreach (Component component in go.components)
            {
                if (component is MonoBehaviour)
                {
                    found.Add((MonoBehaviour)component);
                }
            }
            foreach (Transform child in go.transformComponent.children)
            {
                CollectBehaviours(child.owner, found);
            }
        }

        private static void CollectObjects(GameObject go, List<GameObject> found)
        {
            found.Add(go);
            foreach (Transform child in go.transformComponent.children)
            {
                CollectObjects(child.owner, found);
            }
        }

        internal static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            go.activeSelfFlag = true;
            objects.Remove(go);
            Refresh(go);
        }

        // ---- one frame ----

        internal static void Frame(float seconds)
        {
            frame++;
            Time.Advance(seconds);

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.live && !behaviour.started && !behaviour.destroyed)
                {
                    behaviour.started = true;
                    object result = Send(behaviour, "Start");
                    if (result is IEnumerator)
                    {
                        StartCoroutine(behaviour, (IEnumerator)result);
                    }
                }
            }
            // No FixedUpdate message is ever sent. A coroutine waiting for WaitForFixedUpdate
            // resumes at most once per frame, where Unity runs fixed steps by elapsed time.
            ResumeCoroutines(typeof(WaitForFixedUpdate));
            Broadcast("Update");
            ResumeCoroutines(null);
            Broadcast("LateUpdate");
            ResumeCoroutines(typeof(WaitForEndOfFrame));
            DestroyPending();
            LoadPendingScene();
            Input.EndFrame();
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.live && behaviour.started && !behaviour.destroyed)
                {
                    Send(behaviour, message);
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // Starts the routine even when the owner's object is inactive, where Unity refuses
            // with an error. Such a routine runs to its first yield and is dropped at the next
            // resume point.
            Coroutine coroutine = new Coroutine();
            coroutine.owner = owner;
            coroutine.routine = routine;
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine coroutine)
        {
            if (coroutine != null && coroutine.owner == owner)
            {
                coroutine.done = true;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if ((object)coroutine.owner == (object)owner)
                {
                    coroutine.done = true;
                }
            }
        }

        private static void Step(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutine.done = true;
                return;
            }
            object current = coroutine.routine.Current;
            coroutine.yieldFrame = frame;
            coroutine.yieldTick = tick;
            if (current is IEnumerator && !(current is CustomYieldInstruction))
            {
                current = StartCoroutine(coroutine.owner, (IEnumerator)current);
            }
            coroutine.waitingFor = current;
            if (current is WaitForSeconds)
            {
                coroutine.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
            }
        }

        /// <summary>
        /// Resumes the coroutines that wait for this point of the frame: fixed update, after the
        /// Updates (null, seconds, a custom instruction, another coroutine) or the end of the frame.
        /// </summary>
        private static void ResumeCoroutines(Type point)
        {
            tick++;
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.done || coroutine.yieldTick >= tick)
                {
                    continue;
                }
                if (coroutine.owner.destroyed || !coroutine.owner.owner.activeInHierarchy)
                {
                    coroutine.done = true;
                    continue;
                }
                object wait = coroutine.waitingFor;
                bool resume;
                if (point != null)
                {
                    resume = wait != null && wait.GetType() == point && (point == typeof(WaitForEndOfFrame) || coroutine.yieldFrame < frame);
                }
                else if (wait is WaitForEndOfFrame || wait is WaitForFixedUpdate)
                {
                    resume = false;
                }
                else if (wait is WaitForSeconds)
                {
                    resume = coroutine.yieldFrame < frame && Time.time >= coroutine.resumeAt;
                }
                else if (wait is CustomYieldInstruction)
                {
                    resume = !((CustomYieldInstruction)wait).keepWaiting;
                }
                else if (wait is Coroutine)
                {
                    resume = ((Coroutine)wait).done;
                }
                else
                {
                    resume = coroutine.yieldFrame < frame;
                }
                if (resume)
                {
                    Step(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- destroying ----

        internal static void Destroy(Object obj)
        {
            if ((object)obj != null && !obj.destroyed && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        private static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            // A Transform falls through every branch and is left as it is, without the error Unity
            // gives for destroying one.
            if ((object)go != null)
            {
                List<MonoBehaviour> found = new List<MonoBehaviour>();
                CollectBehaviours(go, found);
                Retire(found);
                List<GameObject> tree = new List<GameObject>();
                CollectObjects(go, tree);
                foreach (GameObject member in tree)
                {
                    member.destroyed = true;
                    foreach (Component part in member.components)
                    {
                        part.destroyed = true;
                    }
                    objects.Remove(member);
                }
                Transform t = go.transformComponent;
                if ((object)t.parentTransform != null)
                {
                    t.parentTransform.children.Remove(t);
                    t.parentTransform = null;
                }
            }
            else if ((object)component != null && !(component is Transform))
            {
                if (component is MonoBehaviour)
                {
                    Retire(new List<MonoBehaviour> { (MonoBehaviour)component });
                }
                component.destroyed = true;
                component.owner.components.Remove(component);
            }
            else if ((object)component == null)
            {
                obj.destroyed = true;
            }
        }

        private static void Retire(List<MonoBehaviour> found)
        {
            foreach (MonoBehaviour behaviour in found)
            {
                if (behaviour.live)
                {
                    behaviour.live = false;
                    Send(behaviour, "OnDisable");
                }
            }
            foreach (MonoBehaviour behaviour in found)
            {
                StopCoroutines(behaviour);
                behaviours.Remove(behaviour);
                if (behaviour.awoken && !behaviour.destroyed)
                {
                    behaviour.destroyed = true;
                    Send(behaviour, "OnDestroy");
                }
                behaviour.destroyed = true;
            }
        }

        // ---- scenes ----

        private static void LoadPendingScene()
        {
            if (pendingScene == null)
            {
                return;
            }
            string sceneName = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && (object)go.transformComponent.parentTransform == null && !go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            DestroyPending();
            SceneManager.Activate(sceneName);
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original)
        {
            if ((object)original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component component = original as Component;
            if ((object)go == null && (object)component == null)
            {
                return original.CloneAsset();
            }
            GameObject source = (object)go != null ? go : component.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            Refresh(copy);
            return (object)go != null ? (Object)copy : map[component];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transformComponent is RectTransform, false);
            map[source] = copy;
            map[source.transformComponent] = copy.transformComponent;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.hideFlags = source.hideFlags;
            source.transformComponent.CopyTo(copy.transformComponent);
            foreach (Component part in source.components)
            {
                if (part is Transform)
                {
                    continue;
                }
                Component partCopy = (Component)Activator.CreateInstance(part.GetType(), true);
                copy.Attach(partCopy);
                map[part] = partCopy;
            }
            foreach (Transform child in source.transformComponent.children)
            {
                GameObject childCopy = CopyTree(child.owner, map);
                childCopy.transformComponent.parentTransform = copy.transformComponent;
                copy.transformComponent.children.Add(childCopy.transformComponent);
            }
            return copy;
        }

        /// <summary>
        /// Copies what Unity serializes: the public fields (and Behaviour.enabled), with references
        /// to parts of the copied tree pointed at their copies.
        /// </summary>
        private static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
        {
            if (source is Behaviour)
            {
                ((Behaviour)copy).enabledFlag = ((Behaviour)source).enabledFlag;
            }
            for (Type type = source.GetType(); type != null && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
            {
                // Only public fields are copied here. Unity also copies private fields marked
                // SerializeField, and it leaves out public fields of types it can't serialize,
                // such as dictionaries.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        continue;
                    }
                    field.SetValue(copy, CopyValue(field.GetValue(source), map));
                }
            }
            CopyEngineFields(source, copy, map);
        }

        /// <summary>The stand-in's own components keep their data in properties; copy those too.</summary>
        private static void CopyEngineFields(Object source, Object copy, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != null && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                if (type.Assembly != typeof(Object).Assembly)
                {
                    continue;
                }
                foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                    {
                        property.SetValue(copy, CopyValue(property.GetValue(source), map));
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object reference = value as Object;
            if ((object)reference != null)
            {
                Object mapped;
                return map.TryGetValue(reference, out mapped) ? mapped : reference;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return arrayCopy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    listCopy.Add(CopyValue(item, map));
                }
                return listCopy;
            }
            // Any other object is shared between the original and the copy, where Unity gives the
            // copy its own instance of a serializable class.
            return value;
        }
    }
}
