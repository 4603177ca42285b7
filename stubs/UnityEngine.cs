// Unity stand-in (the host, not rebuilt): the types the scripts use and a frame loop sending Unity's messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening.Core;

namespace UnityEngine
{
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString()
        {
            return $"({x:0.00}, {y:0.00}, {z:0.00})";
        }
    }

    public struct Color
    {
        public float a;
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        readonly List<Transform> _children = new List<Transform>();
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>
        /// Only adds this transform to the new parent's children, unlike Unity, which also removes
        /// it from its old parent.
        /// </summary>
        public void SetParent(Transform parent)
        {
            parent._children.Add(this);
        }

        public Transform Find(string name)
        {
            return _children.Find(child => child.gameObject.name == name);
        }
    }

    public class GameObject
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool Destroyed;
        public string name;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.Objects.Add(this);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            Components.Add(component);
            return component;
        }
    }

    public static class Input
    {
        /// <summary>
        /// Down and up are both true in the same single frame of a click, whereas Unity reports
        /// press and release on their own.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Host.Clicking;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && Host.Clicking;
        }
    }

    public static class Random
    {
        static readonly System.Random _random = new System.Random();

        public static int Range(int min, int max)
        {
            return _random.Next(min, max);
        }

        /// <summary>
        /// Max is never returned here, unlike Unity, whose float Range includes max.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (float)_random.NextDouble() * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Host
    {
        public const float DeltaTime = 0.02f;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly Dictionary<int, Action> _scenes = new Dictionary<int, Action>();
        static readonly HashSet<Component> _started = new HashSet<Component>();
        static GameObject _clicked;
        internal static int? SceneToLoad;
        internal static bool Clicking { get; private set; }
        public static int Scene { get; private set; }

        public static void RegisterScene(int buildIndex, Action build)
        {
            _scenes[buildIndex] = build;
        }

        public static void Click(GameObject target)
        {
            Clicking = true;
            _clicked = target;
        }

        public static void Run(float seconds)
        {
            for (int frame = 0; frame < Math.Round(seconds / DeltaTime); frame++)
                Frame();
        }

        static void Frame()
        {
            Component[] components = Objects.Where(o => o.activeSelf).SelectMany(o => o.Components).ToArray();
            foreach (Component component in components.Where(c => _started.Add(c)))
                Send(component, "Start");
            if (Clicking && _clicked != null && !_clicked.Destroyed && _clicked.activeSelf)
                foreach (Component component in _clicked.Components.ToArray())
                    Send(component, "OnMouseDown");
            foreach (Component component in components)
                Send(component, "Update");
            TweenerCore.UpdateAll(DeltaTime);
            Clicking = false;
            if (SceneToLoad.HasValue)
                Load(SceneToLoad.Value);
        }

        static void Load(int buildIndex)
        {
            Objects.ForEach(o => o.Destroyed = true);
            Objects.Clear();
            _started.Clear();
            SceneToLoad = null;
            Scene = buildIndex;
            _scenes[buildIndex]();
            // Only components created by the scene's build action get Awake. In Unity, a component
            // added later is awoken as soon as it is added.
            foreach (Component component in Objects.SelectMany(o => o.Components).ToArray())
                Send(component, "Awake");
        }

        static void Send(Component component, string message)
        {
            // Only non-public methods are found, unlike Unity, which also calls public Start or
            // Update.
            component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Scrollbar : MonoBehaviour
    {
        public float value;
    }

    public class Image : MonoBehaviour
    {
        public Color color { get; set; } = new Color { a = 1 };
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.SceneToLoad = sceneBuildIndex;
        }
    }
}
