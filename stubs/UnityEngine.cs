// Stand-in for the Unity engine: only the members that the scripts and the example host call.
// Coroutines run to their end at once, WWW reads file:// URLs, and an asset bundle gives blank GameObjects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        private bool mDestroyed;

        public static implicit operator bool(Object exists)
        {
            return exists != null && !exists.mDestroyed;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Unlike Unity, which copies the whole object with its components and children, this
            // returns a new empty GameObject named after the original plus "(Clone)".
            return (T)(Object)new GameObject(original.name + "(Clone)");
        }

        public static void Destroy(Object obj)
        {
            obj.mDestroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            // Unlike Unity, which resumes a coroutine frame by frame, this runs it to its end at
            // once and ignores what it yields, so loads finish inside the call.
            while (routine.MoveNext())
            {
            }
        }
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localEulerAngles;
    }

    public class GameObject : Object
    {
        private readonly List<Component> mComponents = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            mComponents.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in mComponents)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        // Calls the named method on each component, as the engine does with Awake, Start, Update and LateUpdate.
        public void SendMessage(string methodName)
        {
            foreach (Component component in mComponents.ToArray())
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                method?.Invoke(component, null);
            }
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;
    }

    public struct Color
    {
        public static readonly Color black = new Color();
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum KeyCode { None, Escape }

    public enum TouchPhase { Began, Ended }

    public struct Touch
    {
        public TouchPhase phase;
    }

    // The host presses a key or touches the screen for one frame.
    public static class Input
    {
        public static KeyCode keyDown;
        public static int touchCount;

        public static bool GetKeyDown(KeyCode key)
        {
            return key == keyDown;
        }

        public static Touch GetTouch(int index)
        {
            // The index is ignored and every touch is in the Began phase, unlike Unity, which
            // reports the real touch.
            return new Touch { phase = TouchPhase.Began };
        }
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;

        public static event Action quitting;

        public static void Quit()
        {
            Debug.Log("Application quits");
            quitting?.Invoke();
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }
    }

    public static class Random
    {
        private static readonly System.Random sRandom = new System.Random();

        public static float value
        {
            get { return (float)sRandom.NextDouble(); }
        }
    }

    public enum FullScreenMovieControlMode { Full }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Debug.Log("Full-screen movie " + path);
            return true;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class WWW
    {
        private readonly byte[] mBytes;

        public WWW(string url)
        {
            try
            {
                Uri uri = new Uri(url);
                // Unlike Unity's WWW, which downloads asynchronously and handles http URLs, this
                // reads only local files and does so at once in the constructor.
                if (!uri.IsFile)
                {
                    error = "Only file:// URLs are read here: " + url;
                    return;
                }
                mBytes = File.ReadAllBytes(uri.LocalPath);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string error { get; private set; }

        public string text
        {
            get { return Encoding.UTF8.GetString(mBytes); }
        }

        public AssetBundle assetBundle
        {
            // Any bytes that were read give an asset bundle, and its LoadAsset returns a new empty
            // GameObject with the asked name even if no such asset exists, where Unity returns
            // null.
            get { return mBytes == null ? null : new AssetBundle(); }
        }
    }

    public class AssetBundle
    {
        public T LoadAsset<T>(string name) where T : Object
        {
            return new GameObject(name) as T;
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Component
    {
        public string url;

        public void Play()
        {
            Debug.Log("VideoPlayer plays " + url);
        }

        public void Pause()
        {
            Debug.Log("VideoPlayer pauses " + url);
        }
    }
}
