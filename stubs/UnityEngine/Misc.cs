// Stand-in for the rest of the game engine that the scripts call: time, screen, camera,
// application, saved preferences, logging, sound, animation, meshes, sprites, attributes, the
// Java bridge and scene loading. Plain data and plain rules; art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    // A fixed portrait screen.
    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public class Canvas : Behaviour
    {
    }

    // An orthographic camera: world units map to screen pixels around the camera's position.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Takes the first Camera found, unlike Unity, which returns the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return Object.FindObjectOfType<Camera>(); }
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float ppu = Screen.height / (2 * orthographicSize);
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * ppu + Screen.width * 0.5f, (p.y - c.y) * ppu + Screen.height * 0.5f, p.z - c.z);
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        // The device's network; the host switches it.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Only logs the address in this stub; Unity hands it to the device to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Engine.Log("[device] open " + url);
        }

        public static void Quit()
        {
            Engine.Log("[device] quit");
            Engine.Quit();
        }
    }

    // Kept in a file, PLAYERPREFS_PATH if set, else in the user's local application data.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> s_Values;
        static string s_Loaded;

        static string FilePath()
        {
            string p = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
            if (string.IsNullOrEmpty(p))
                p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "standin-player", "playerprefs.txt");
            return p;
        }

        static Dictionary<string, int> Values()
        {
            string p = FilePath();
            if (s_Loaded != p)
            {
                s_Loaded = p;
                s_Values = new Dictionary<string, int>();
                if (File.Exists(p))
                {
                    foreach (string line in File.ReadAllLines(p))
                    {
                        int eq = line.LastIndexOf('=');
                        if (eq > 0)
                            s_Values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
                    }
                }
            }
            return s_Values;
        }

        public static bool HasKey(string key)
        {
            return Values().ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            int v;
            return Values().TryGetValue(key, out v) ? v : 0;
        }

        /// <summary>
        /// Writes the whole file on every call, unlike Unity, which keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(s_Loaded)));
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> kv in s_Values)
                lines.Add(kv.Key + "=" + kv.Value);
            File.WriteAllLines(s_Loaded, lines);
        }
    }

    // The scripts' log goes to standard error when ENGINE_LOG is set.
    public static class Debug
    {
        public static void Log(object message)
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ENGINE_LOG")))
                Console.Error.WriteLine(message);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so adding this component adds nothing else, unlike Unity, which
        /// also adds the required component.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    // A blank clip: a name and a length.
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public AudioClip(string clipName, float clipLength)
        {
            name = clipName;
            length = clipLength;
        }
    }

    // Plays nothing aloud; isPlaying lasts as long as the clip would.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1.0f;
        float m_End = -1;
        float m_Left = -1;
        public AudioClip Playing { get; private set; }

        public bool isPlaying
        {
            get { return enabled && m_GameObject.activeInHierarchy && m_Left < 0 && Time.time < m_End; }
        }

        public void Play()
        {
            if (clip == null || !enabled)
                return;
            Playing = clip;
            m_Left = -1;
            m_End = loop ? float.MaxValue : Time.time + clip.length;
        }

        public void PlayOneShot(AudioClip shot)
        {
            if (shot == null || !enabled)
                return;
            Playing = shot;
            m_Left = -1;
            m_End = Math.Max(m_End, Time.time + shot.length);
        }

        public void Stop()
        {
            m_End = -1;
            m_Left = -1;
        }

        public void Pause()
        {
            if (m_Left < 0 && Time.time < m_End)
                m_Left = m_End - Time.time;
        }

        public void UnPause()
        {
            if (m_Left >= 0)
                m_End = Time.time + m_Left;
            m_Left = -1;
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    // One state a controller, half a second long; it plays from the moment the animator runs or
    // Play is called, until Stop.
    public class Animator : Behaviour
    {
        const float StateLength = 0.5f;
        float m_Start;
        bool m_Stopped;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        internal override void EngineEnable()
        {
            m_Start = Time.time;
        }

        public void Play(string stateName)
        {
            m_Stopped = false;
            m_Start = Time.time;
        }

        public void Stop()
        {
            m_Stopped = true;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            if (!m_Stopped && runtimeAnimatorController != null)
                info.normalizedTime = (Time.time - m_Start) / StateLength;
            return info;
        }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;

        public Material(string materialName)
        {
            name = materialName;
        }
    }

    public class MeshRenderer : Behaviour
    {
        public Material material { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.name = texture.name;
            return s;
        }
    }

    // The Java side is an ordinary object: Call invokes its method of that name.
    public class AndroidJavaObject
    {
        readonly object m_Java;

        public AndroidJavaObject(object javaObject)
        {
            m_Java = javaObject;
        }

        public void Call(string methodName, params object[] args)
        {
            Call<object>(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            MethodInfo m = m_Java.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public);
            return (T)m.Invoke(m_Java, args);
        }
    }

    public class AsyncOperation
    {
        internal string m_Scene;
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is built at the start of the first frame that allows its activation.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            op.m_Scene = sceneName;
            Engine.s_Loads.Add(op);
            return op;
        }
    }
}
