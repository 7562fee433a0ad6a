// A stand-in for the Unity engine and TextMeshPro, not the engine itself: only the members that
// src/ calls, and the frame call, events and scene loading that the player in example/ drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class Object
    {
        public string name;

        /// <summary>
        /// Removes the component at once; Unity's Destroy waits until the end of the current frame.
        /// </summary>
        public static void Destroy(Component component) => component.gameObject.components.Remove(component);

        public static T FindObjectOfType<T>() where T : Object => Engine.Active<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
    }

    public class GameObject : Object
    {
        public bool activeSelf = true;
        public List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value) => activeSelf = value;
    }

    // Runs the frames: Update, then the coroutines whose wait is over, then Awake and Start of what is new.
    public static class Engine
    {
        public static float time;
        public static List<GameObject> objects = new();
        internal static List<(IEnumerator routine, float until)> waits = new();

        public static void Frame(float seconds)
        {
            time += seconds;
            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>().Where(b => b.started))
            {
                Call(behaviour, "Update");
            }
            foreach (var wait in waits.Where(w => w.until <= time).ToList())
            {
                waits.Remove(wait);
                Resume(wait.routine);
            }
            // Awake and Start run together at the end of a frame, after that frame's Update calls;
            // Unity calls Awake as the object is loaded.
            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Awake");
                Call(behaviour, "Start");
            }
        }

        internal static List<T> Active<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().ToList();

        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                // Only WaitForSeconds yields work here: a yielded null throws, where Unity waits
                // one frame.
                waits.Add((routine, time + ((WaitForSeconds)routine.Current).seconds));
            }
        }

        static void Call(MonoBehaviour behaviour, string method) =>
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Animator : Component
    {
        public string trigger;

        public void SetTrigger(string name) => trigger = name;
    }

    public class Sprite : Object { }

    public static class Random
    {
        static System.Random random = new();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Mathf
    {
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static float Log10(float f) => MathF.Log10(f);
        public static float Pow(float f, float p) => MathF.Pow(f, p);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory for this process only, unlike Unity, which saves the keys to disk.
        /// </summary>
        static Dictionary<string, float> values = new();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => (int)values.GetValueOrDefault(key);
        public static float GetFloat(string key) => values.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Only raises quitting; Unity's Quit also ends the player.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action listeners;

        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }

    public class UnityEvent<T>
    {
        Action<T> listeners;

        public void AddListener(Action<T> call) => listeners += call;
        public void Invoke(T value) => listeners?.Invoke(value);
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public UnityEvent onClick = new();
    }

    public class Toggle : Component
    {
        public UnityEvent<bool> onValueChanged = new();
        bool on;

        public bool isOn
        {
            get => on;
            set
            {
                if (value != on)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Slider : Component
    {
        public UnityEvent<float> onValueChanged = new();
        float current;

        public float value
        {
            get => current;
            set
            {
                // The range is fixed at 0 to 1; Unity clamps to the slider's minValue and
                // maxValue.
                value = Math.Clamp(value, 0f, 1f);
                if (value != current)
                {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> values = new();

        public void SetFloat(string name, float value) => values[name] = value;

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The player sets it: it lays out the named scene.
        public static Action<string> layout;

        /// <summary>
        /// Swaps the scene at once; Unity's LoadScene completes during the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.objects.Clear();
            Engine.waits.Clear();
            layout(sceneName);
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
