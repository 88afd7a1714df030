// Stand-in for the Unity engine: only the members the plugin calls, plus the messages Unity sends
// (Awake, OnEnable, Start, OnDisable). No scene, frame loop or renderer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; } = "";

        /// <summary>Sends OnDisable to a component, or to every component of an object and its children.</summary>
        public static void Destroy(Object obj)
        {
            // Sends only OnDisable, at once, and the object stays in its parent's children and its
            // components list; Unity destroys it after the current update, sends OnDestroy as
            // well, and it is gone afterwards.
            if (obj is Component component)
                Send(component, "OnDisable");
            else if (obj is GameObject gameObject)
            {
                foreach (var each in gameObject.components)
                    Send(each, "OnDisable");
                foreach (var child in gameObject.transform.children.ToArray())
                    Destroy(child.gameObject);
            }
        }

        internal static void Send(Component component, string message) =>
            component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(component, null);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            // All three messages run inside AddComponent here, whereas Unity sends Start later,
            // just before the component's first frame update.
            Send(component, "Awake");
            Send(component, "OnEnable");
            Send(component, "Start");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new();
        public Transform parent { get; private set; }
        public Transform root => parent == null ? this : parent.root;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    /// <summary>
    /// Reads the placeholder bundle: one asset a line, its name and then the components its blank
    /// GameObject carries. Lines starting with # are comments.
    /// </summary>
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, GameObject> assets = new();

        public static AssetBundle LoadFromStream(Stream stream)
        {
            var bundle = new AssetBundle();
            foreach (var line in new StreamReader(stream).ReadToEnd().Split('\n'))
            {
                var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                    continue;
                var asset = new GameObject(words[0]);
                foreach (var component in words.Skip(1))
                    asset.AddComponent(Type.GetType(component, true));
                bundle.assets[asset.name] = asset;
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object => assets.TryGetValue(name, out var asset) ? asset as T : null;
    }
}
