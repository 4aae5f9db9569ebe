// Stand-in for the Unity engine: objects, components and the value types the plugin uses. A frame is
// the host calling MonoBehaviour.RunFrame, which runs Update on the live behaviours.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public enum HideFlags { None = 0, HideAndDontSave = 61 }

public enum KeyCode { None = 0, B = 98 }

public class Object
{
    public virtual string name { get; set; } = "";
    public HideFlags hideFlags;

    /// <summary>A copy of the object and of each of its components, under the given parent.</summary>
    public static GameObject Instantiate(GameObject original, Transform parent)
    {
        var clone = new GameObject(original.name, original.transform.GetType());
        if (original.transform is RectTransform rect) ((RectTransform)clone.transform).anchoredPosition = rect.anchoredPosition;
        foreach (var component in original.Components.Where(component => component is not Transform))
            clone.Attach((Component)component.MemberwiseClone());
        clone.transform.parent = parent;
        return clone;
    }

    public static void Destroy(Object obj) => GameObject.All.Remove(obj as GameObject);

    public static void DontDestroyOnLoad(Object target) { }

    internal static void Call(object target, string method) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, null);
}

public sealed class GameObject : Object
{
    internal static readonly List<GameObject> All = new();
    internal readonly List<Component> Components = new();

    public GameObject(string name = "", params Type[] components)
    {
        this.name = name;
        transform = Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
        All.Add(this);
    }

    public Transform transform { get; }

    /// <summary>Adds the component and calls its Awake, as the engine does.</summary>
    public T AddComponent<T>() where T : Component, new()
    {
        var component = Attach(new T());
        Call(component, "Awake");
        return component;
    }

    public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => Components.OfType<T>().ToArray();
    public static GameObject Find(string name) => All.FirstOrDefault(gameObject => gameObject.name == name);

    internal T Attach<T>(T component) where T : Component
    {
        component.gameObject = this;
        Components.Add(component);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Transform parent;
    public Vector3 position;
    public Vector3 forward = new() { z = 1 };
}

public class RectTransform : Transform
{
    public Vector2 anchoredPosition;
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    /// <summary>One frame: Update on each enabled behaviour of the live objects, then the key is up.</summary>
    public static void RunFrame()
    {
        foreach (var behaviour in GameObject.All.ToArray().SelectMany(g => g.GetComponents<MonoBehaviour>()))
            if (behaviour.enabled) Call(behaviour, "Update");
        Input.KeyDownThisFrame = KeyCode.None;
    }
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
}

public struct Vector3
{
    public float x, y, z;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new() { x = a.x + b.x, y = a.y + b.y, z = a.z + b.z };
}

public struct Quaternion
{
    public static Quaternion identity => default;
}

public struct Color
{
    public float r, g, b, a;
    public static Color yellow => new() { r = 1, g = 0.92f, b = 0.016f, a = 1 };
    public static Color cyan => new() { g = 1, b = 1, a = 1 };
}

public static class Input
{
    /// <summary>Set by the host: the key that goes down in the next frame.</summary>
    public static KeyCode KeyDownThisFrame;
    public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == KeyDownThisFrame;
}
