// Stand-in for the game engine's player loop: the part the host drives. It builds scenes that the
// host registers, runs fixed frames of 1/60 s (Start before the first Update, Update, coroutines,
// destruction at the end of the frame), sends the scripts their messages (Awake, OnEnable, Start,
// Update, OnDisable, OnDestroy, OnApplicationPause, OnApplicationQuit, the mouse messages) to the
// most derived method of that name, and delivers clicks and drags.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        internal static bool s_AssetMode;
        static List<GameObject> s_Pending;
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static readonly List<AsyncOperation> s_Loads = new List<AsyncOperation>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

        public static string ActiveScene { get; private set; }
        public static bool QuitRequested { get; private set; }
        // What the stand-ins report (an ad shown, a URL opened...), and the errors the scripts raised.
        public static readonly List<string> Messages = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static bool Echo;

        public static void Log(string line)
        {
            Messages.Add(line);
            if (Echo)
                Console.WriteLine(line);
        }

        internal static void Error(string text)
        {
            Errors.Add(text);
            Console.Error.WriteLine("error: " + text);
        }

        public static void RegisterScene(string sceneName, Action build)
        {
            s_Scenes[sceneName] = build;
        }

        // Builds an asset (a prefab): its objects are not in any scene and receive no messages.
        public static GameObject Prefab(Func<GameObject> build)
        {
            s_AssetMode = true;
            try
            {
                return build();
            }
            finally
            {
                s_AssetMode = false;
            }
        }

        public static IEnumerable<GameObject> Roots
        {
            get
            {
                foreach (GameObject go in s_Objects.ToArray())
                {
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                        yield return go;
                }
            }
        }

        // Everything is destroyed and forgotten, as at a fresh start of the player.
        public static void Reset()
        {
            foreach (GameObject go in Roots)
                DestroyNow(go);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_DestroyQueue.Clear();
            s_Loads.Clear();
            Messages.Clear();
            Errors.Clear();
            ActiveScene = null;
            QuitRequested = false;
            Time.time = 0;
        }

        public static void LoadScene(string sceneName)
        {
            // The old scene is torn down and the new one built before this returns, whereas
            // Unity's SceneManager.LoadScene takes effect in the next frame.
            foreach (GameObject go in Roots)
            {
                if (!go.m_Kept)
                    DestroyNow(go);
            }
            ActiveScene = sceneName;
            s_Pending = new List<GameObject>();
            try
            {
                s_Scenes[sceneName]();
            }
            finally
            {
                // As at a scene load, Awake and OnEnable run once every object is in place.
                List<GameObject> built = s_Pending;
                s_Pending = null;
                foreach (GameObject go in built)
                {
                    if (go.activeInHierarchy)
                    {
                        foreach (Component c in go.m_Components.ToArray())
                            Enable(c);
                    }
                }
            }
        }

        public static void Frame()
        {
            // Every frame advances time by exactly 1/60 s, while Unity's deltaTime follows the
            // real time of each frame.
            Time.deltaTime = 1.0f / 60.0f;
            Time.time += Time.deltaTime;

            foreach (AsyncOperation op in s_Loads.ToArray())
            {
                if (op.allowSceneActivation)
                {
                    s_Loads.Remove(op);
                    LoadScene(op.m_Scene);
                    op.isDone = true;
                }
            }
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Started && Runs(mb))
                {
                    mb.m_Started = true;
                    Send(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started && Runs(mb))
                    Send(mb, "Update");
            }
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (!Runs(co.m_Owner))
                    s_Coroutines.Remove(co);
                else if (!(co.m_Routine.Current is AsyncOperation op && !op.isDone) && !Advance(co))
                    s_Coroutines.Remove(co);
            }
            while (s_DestroyQueue.Count > 0)
            {
                Object[] queue = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object o in queue)
                    DestroyNow(o);
            }
        }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null);
            QuitRequested = true;
        }

        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
        }

        static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Awoken && !mb.m_Destroyed)
                    Send(mb, message, arg);
            }
        }

        // A click as the event system delivers it: to every click handler of the object.
        public static void Click(GameObject go)
        {
            // Only this object's handlers are called, with no raycast and no search up its
            // parents, whereas Unity's event system sends the click to the nearest object in the
            // hierarchy that handles it.
            Execute<IPointerClickHandler>(go, h => h.OnPointerClick(Pointer(go.transform.position)));
        }

        // A drag from one screen point to another; over runs while the pointer is at the end point.
        public static void Drag(GameObject go, Vector3 from, Vector3 to, Action over)
        {
            // Each phase is sent once within this call, with a single OnDrag at the end point,
            // whereas Unity sends OnDrag every frame in which the pointer moves and starts a drag
            // only past a threshold.
            Execute<IBeginDragHandler>(go, h => h.OnBeginDrag(Pointer(from)));
            Execute<IDragHandler>(go, h => h.OnDrag(Pointer(to)));
            if (over != null)
                over();
            Execute<IEndDragHandler>(go, h => h.OnEndDrag(Pointer(to)));
        }

        // The mouse messages (OnMouseDown, OnMouseEnter, OnMouseUp) to an object's scripts.
        public static void Mouse(GameObject go, string message)
        {
            // No collider or raycast is needed here, whereas Unity sends these messages only for
            // objects with a collider under the mouse.
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.enabled)
                    Send(mb, message);
            }
        }

        static PointerEventData Pointer(Vector3 position)
        {
            PointerEventData data = new PointerEventData();
            data.position = new Vector2(position.x, position.y);
            return data;
        }

        static void Execute<T>(GameObject go, Action<T> call)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (c is T && (b == null || b.enabled) && !c.m_Destroyed)
                {
                    try
                    {
                        call((T)(object)c);
                    }
                    catch (Exception e)
                    {
                        Error(e.ToString());
                    }
                }
            }
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.m_EnableSent && mb.m_GameObject.activeInHierarchy;
        }

        static MethodInfo Find(Type type, string message)
        {
            string key = type.FullName + ":" + message;
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == message && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_Methods[key] = found;
            return found;
        }

        internal static bool Send(MonoBehaviour mb, string message, object arg = null)
        {
            MethodInfo m = Find(mb.GetType(), message);
            if (m == null)
                return false;
            try
            {
                // The return value is dropped, so a Start written as an IEnumerator only builds an
                // iterator that never runs, whereas Unity runs such a Start as a coroutine.
                m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Error(e.InnerException.ToString());
            }
            return true;
        }

        internal static void Register(GameObject go)
        {
            if (go.m_Asset)
                return;
            s_Objects.Add(go);
            if (s_Pending != null)
                s_Pending.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.m_GameObject.m_Asset)
                return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
                s_Behaviours.Add(mb);
            if (s_Pending == null && c.m_GameObject.activeInHierarchy)
                Enable(c);
        }

        static void Enable(Component c)
        {
            if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy)
                return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                c.EngineEnable();
                return;
            }
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.m_EnableSent && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_EnableSent = true;
                Send(mb, "OnEnable");
            }
        }

        static void Disable(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.m_EnableSent)
            {
                mb.m_EnableSent = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (go.m_Asset || s_Pending != null || wasActive == go.activeInHierarchy)
                return;
            if (wasActive)
                ForTree(go, Disable);
            else
                ForTree(go, Enable);
        }

        // The object and those of its children that are active themselves.
        static void ForTree(GameObject go, Action<Component> action)
        {
            foreach (Component c in go.m_Components.ToArray())
                action(c);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                    ForTree(child.m_GameObject, action);
            }
        }

        internal static void Keep(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).m_GameObject;
            while (go.m_Transform.m_Parent != null)
                go = go.m_Transform.m_Parent.m_GameObject;
            go.m_Kept = true;
        }

        internal static List<T> FindAll<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (go is T)
                    list.Add((T)(Object)go);
                foreach (Component c in go.m_Components)
                {
                    if (c is T)
                        list.Add((T)(Object)c);
                }
            }
            return list;
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.m_Destroyed)
                s_DestroyQueue.Add(obj);
        }

        static void DestroyNow(Object o)
        {
            if (o.m_Destroyed)
                return;
            GameObject go = o as GameObject;
            Component comp = o as Component;
            if (go != null)
            {
                if (go.activeInHierarchy)
                    ForTree(go, Disable);
                foreach (Transform child in go.m_Transform.m_Children.ToArray())
                    DestroyNow(child.m_GameObject);
                foreach (Component c in go.m_Components.ToArray())
                    Drop(c);
                if (go.m_Transform.m_Parent != null)
                    go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                go.m_Destroyed = true;
                s_Objects.Remove(go);
            }
            else if (comp != null && !(comp is Transform))
            {
                Disable(comp);
                Drop(comp);
                comp.m_GameObject.m_Components.Remove(comp);
            }
            else
            {
                // A Transform, or any Object that is neither a GameObject nor a Component, is only
                // marked destroyed here; Unity refuses to destroy a Transform and logs an error.
                o.m_Destroyed = true;
            }
        }

        static void Drop(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.m_Awoken)
                Send(mb, "OnDestroy");
            c.m_Destroyed = true;
            if (mb != null)
                s_Behaviours.Remove(mb);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Routine = routine;
            if (Advance(co))
                s_Coroutines.Add(co);
            return co;
        }

        static bool Advance(Coroutine co)
        {
            try
            {
                return co.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Error(e.ToString());
                return false;
            }
        }

        // Instantiate: the whole tree is copied and references inside it point at the copies.
        internal static T Clone<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject src = original as GameObject ?? ((Component)(Object)original).m_GameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> made = new List<GameObject>();
            GameObject root = CloneTree(src, map, made);
            foreach (object o in map.Values)
            {
                if (o is Component && !(o is Transform))
                    Remap(o, map);
            }
            root.m_Transform.m_Parent = null;
            root.m_Transform.m_LocalPosition = position;
            root.m_Transform.m_LocalRotation = rotation;
            foreach (GameObject go in made)
            {
                Register(go);
                foreach (Component c in go.m_Components)
                {
                    if (c is MonoBehaviour)
                        s_Behaviours.Add((MonoBehaviour)c);
                }
            }
            if (s_Pending == null && root.m_ActiveSelf)
                ForTree(root, Enable);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<GameObject> made)
        {
            GameObject go = (GameObject)src.CloneShallow();
            go.m_Asset = false;
            go.m_Kept = false;
            go.m_Components = new List<Component>();
            map[src] = go;
            made.Add(go);
            foreach (Component c in src.m_Components)
            {
                Component k = (Component)c.CloneShallow();
                k.m_GameObject = go;
                MonoBehaviour mb = k as MonoBehaviour;
                if (mb != null)
                    mb.m_Awoken = mb.m_Started = mb.m_EnableSent = false;
                go.m_Components.Add(k);
                map[c] = k;
            }
            go.m_Transform = (Transform)map[src.m_Transform];
            go.m_Transform.m_Children = new List<Transform>();
            foreach (Transform child in src.m_Transform.m_Children)
            {
                GameObject copy = CloneTree(child.m_GameObject, map, made);
                copy.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(copy.m_Transform);
            }
            return go;
        }

        static void Remap(object target, Dictionary<object, object> map)
        {
            for (Type t = target.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object v = f.GetValue(target);
                    if (v is Object || v is Array || v is IList || v is Events.UnityEvent)
                        f.SetValue(target, Copy(v, map));
                }
            }
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            object mapped;
            if (v is Object)
                return map.TryGetValue(v, out mapped) ? mapped : v;
            if (v is Events.UnityEvent)
                return ((Events.UnityEvent)v).Copy(map);
            IList src = (IList)v;
            IList list = v is Array ? (IList)((Array)v).Clone() : (IList)Activator.CreateInstance(v.GetType());
            for (int i = 0; i < src.Count; i++)
            {
                object item = src[i] is Object ? Copy(src[i], map) : src[i];
                if (v is Array)
                    list[i] = item;
                else
                    list.Add(item);
            }
            return list;
        }
    }
}
