// The engine's side for the stand-ins: not Unity's API. A console host uses it to register and
// load scenes, set a frame's input, send mouse and pointer events and run frames in Unity's order
// (Start, FixedUpdate and the physics step, Update, coroutines, then destroys and scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        internal const float c_frameTime = 0.02f;
        private const BindingFlags c_members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> m_objects = new List<GameObject>();
        private static readonly List<GameObject> m_destroyQueue = new List<GameObject>();
        private static readonly List<(MonoBehaviour, IEnumerator)> m_coroutines = new List<(MonoBehaviour, IEnumerator)>();
        private static readonly Dictionary<int, (string, Action)> m_scenes = new Dictionary<int, (string, Action)>();
        private static (int, AsyncOperation)? m_pendingLoad;

        internal static string m_activeScene = "";

        public static IReadOnlyList<GameObject> Objects => m_objects;

        #region Play Mode And Scenes

        /// <summary>
        /// Starts play afresh: every object goes, and the scripts' statics return to their defaults,
        /// as the domain reload on entering play mode does.
        /// </summary>
        public static void EnterPlayMode()
        {
            foreach (var gameObject in m_objects.ToList()) DestroyNow(gameObject);
            m_destroyQueue.Clear();
            m_coroutines.Clear();
            m_scenes.Clear();
            m_pendingLoad = null;
            Physics2D.Reset();
            var stubs = typeof(Host).Assembly;
            var scripts = AppDomain.CurrentDomain.GetAssemblies()
                .Where(p_assembly => p_assembly.GetReferencedAssemblies().Any(p_name => p_name.Name == stubs.GetName().Name))
                .SelectMany(p_assembly => p_assembly.GetTypes())
                .Where(p_type => p_type.IsSubclassOf(typeof(MonoBehaviour)));
            foreach (var field in scripts.SelectMany(p_type => p_type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
            {
                if (field.IsInitOnly || field.IsLiteral) continue;
                // Unlike a Unity domain reload, which reruns static initializers, this sets every
                // non-readonly static field of the scripts to zero or null, even when it is
                // declared with an initializer. Readonly static fields keep whatever they held.
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
        }

        public static void RegisterScene(int p_buildIndex, string p_name, Action p_build)
        {
            m_scenes[p_buildIndex] = (p_name, p_build);
        }

        public static void LoadScene(int p_buildIndex)
        {
            QueueLoad(p_buildIndex);
            EndOfFrame();
        }

        internal static AsyncOperation QueueLoad(int p_buildIndex)
        {
            m_pendingLoad = (p_buildIndex, new AsyncOperation());
            return m_pendingLoad.Value.Item2;
        }

        internal static AsyncOperation QueueLoad(string p_name)
        {
            return QueueLoad(m_scenes.First(p_scene => p_scene.Value.Item1 == p_name).Key);
        }

        #endregion

        #region Objects

        internal static void Register(GameObject p_gameObject)
        {
            m_objects.Add(p_gameObject);
        }

        internal static void QueueDestroy(GameObject p_gameObject)
        {
            m_destroyQueue.Add(p_gameObject);
        }

        private static void DestroyNow(GameObject p_gameObject)
        {
            if (p_gameObject.m_destroyed) return;
            p_gameObject.m_destroyed = true;
            foreach (var child in p_gameObject.transform.Children.ToList()) DestroyNow(child.gameObject);
            foreach (var each in p_gameObject.Components) each.m_destroyed = true;
            p_gameObject.transform.parent = null;
            m_objects.Remove(p_gameObject);
        }

        /// <summary>
        /// Live components of a type on objects active in the hierarchy.
        /// </summary>
        internal static IEnumerable<T> Live<T>() where T : Component
        {
            return m_objects.Where(p_object => p_object.activeInHierarchy)
                .SelectMany(p_object => p_object.Components.OfType<T>()).ToList();
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type p_type)
        {
            for (var type = p_type; type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(c_members).Where(p_field => p_field.IsDefined(typeof(SerializeField))))
                    yield return field;
            }
        }

        #endregion

        #region Messages

        private static bool Receives(MonoBehaviour p_behaviour)
        {
            return !p_behaviour.m_destroyed && p_behaviour.enabled && p_behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Calls the most derived method of that name, private or not, as Unity calls its messages;
        /// an exception is written to the console and the frame goes on.
        /// </summary>
        internal static void Call(MonoBehaviour p_behaviour, string p_method, params object[] p_arguments)
        {
            for (var type = p_behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethods(c_members).FirstOrDefault(p_info => p_info.Name == p_method && p_info.GetParameters().Length == p_arguments.Length);
                if (method == null) continue;
                Guard(() => method.Invoke(p_behaviour, p_arguments));
                return;
            }
        }

        private static void Guard(Action p_action)
        {
            try
            {
                p_action();
            }
            catch (Exception exception)
            {
                var inner = exception is TargetInvocationException { InnerException: { } cause } ? cause : exception;
                Console.WriteLine($"Exception: {inner.GetType().Name}: {inner.Message}");
            }
        }

        /// <summary>
        /// Sends a message (OnMouseDown, OnMouseEnter, OnMouseExit, ...) to the object's behaviours.
        /// </summary>
        public static void SendMessage(GameObject p_target, string p_method, object p_argument = null)
        {
            var arguments = p_argument == null ? Array.Empty<object>() : new[] { p_argument };
            foreach (var behaviour in p_target.Components.OfType<MonoBehaviour>().Where(Receives).ToList())
            {
                Call(behaviour, p_method, arguments);
            }
        }

        /// <summary>
        /// The pointer enters or leaves a UI panel.
        /// </summary>
        public static void Pointer(GameObject p_panel, bool p_enter)
        {
            foreach (var behaviour in p_panel.Components.OfType<MonoBehaviour>().Where(Receives).ToList())
            {
                if (p_enter && behaviour is IPointerEnterHandler enter) Guard(() => enter.OnPointerEnter(new PointerEventData()));
                if (!p_enter && behaviour is IPointerExitHandler exit) Guard(() => exit.OnPointerExit(new PointerEventData()));
            }
        }

        #endregion

        #region Frames

        internal static void StartCoroutine(MonoBehaviour p_owner, IEnumerator p_routine)
        {
            if (p_routine.MoveNext()) m_coroutines.Add((p_owner, p_routine));
        }

        /// <summary>
        /// Runs one frame with this input; a button or key is down for this frame only.
        /// </summary>
        public static void RunFrame(float p_horizontal = 0, float p_vertical = 0, string p_button = null, KeyCode p_key = KeyCode.None)
        {
            Input.m_horizontal = p_horizontal;
            Input.m_vertical = p_vertical;
            Input.m_button = p_button;
            Input.m_key = p_key;

            foreach (var behaviour in Live<MonoBehaviour>().Where(p_behaviour => !p_behaviour.m_started))
            {
                if (!Receives(behaviour)) continue;
                behaviour.m_started = true;
                Call(behaviour, "Start");
            }

            // Unity runs FixedUpdate zero or more times a frame to keep pace with real time; here
            // each frame runs it exactly once and steps physics by a fixed 0.02 seconds.
            Each("FixedUpdate");
            Physics2D.Step(c_frameTime);
            Each("Update");

            foreach (var (owner, routine) in m_coroutines.ToList())
            {
                // Each live coroutine is resumed once every frame after Update, whatever it
                // yielded. In Unity, a yielded wait instruction such as WaitForSeconds holds it
                // back.
                if (owner.m_destroyed || !routine.MoveNext()) m_coroutines.Remove((owner, routine));
            }

            EndOfFrame();
            Input.m_button = null;
            Input.m_key = KeyCode.None;
        }

        private static void Each(string p_method)
        {
            foreach (var behaviour in Live<MonoBehaviour>().Where(p_behaviour => p_behaviour.m_started))
            {
                if (Receives(behaviour)) Call(behaviour, p_method);
            }
        }

        private static void EndOfFrame()
        {
            while (m_destroyQueue.Count > 0 || m_pendingLoad != null)
            {
                foreach (var each in m_destroyQueue.ToList()) DestroyNow(each);
                m_destroyQueue.Clear();
                if (m_pendingLoad is not var (buildIndex, operation)) continue;
                m_pendingLoad = null;
                // Unlike Unity's LoadSceneAsync, which completes over later frames, a queued load
                // finishes within this end of frame: unkept root objects go, the scene's build
                // code runs, and only then is the operation marked done.
                foreach (var gameObject in m_objects.Where(p_object => p_object.transform.parent == null && !p_object.m_kept).ToList())
                    DestroyNow(gameObject);
                var (name, build) = m_scenes[buildIndex];
                m_activeScene = name;
                build();
                operation.isDone = true;
            }
        }

        #endregion
    }
}
