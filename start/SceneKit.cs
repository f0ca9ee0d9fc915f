using System;
using System.Reflection;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Small helpers for building scenes by code: named objects, the prefab holder and blank
/// serialized references.
/// </summary>
public static class SceneKit
{
    /// <summary>
    /// A named object under parent (null: a root) with the given components; a UI object (with a
    /// RectTransform) when the parent is one.
    /// </summary>
    public static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        GameObject go = parent is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    /// <summary>
    /// A UI object (RectTransform) at a local position under parent.
    /// </summary>
    public static GameObject UI(string name, Transform parent, float x, float y, params Type[] components)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    /// <summary>
    /// A UI button whose click calls call, saved with the scene (copies call their own copy).
    /// </summary>
    public static Button Btn(string name, Transform parent, float x, float y, UnityAction call)
    {
        Button button = UI(name, parent, x, y, typeof(Image), typeof(Button)).GetComponent<Button>();
        Wire(button, call);
        return button;
    }

    public static void Wire(Button button, UnityAction call)
    {
        UnityEventTools.AddPersistentListener(button.onClick, call);
    }

    /// <summary>
    /// A named object with component T, returning the component.
    /// </summary>
    public static T Add<T>(string name, Transform parent) where T : Component
    {
        return Obj(name, parent, typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// The inactive root "Prefabs" whose children are assets: not found, not woken, kept over
    /// scene loads (as assets are).
    /// </summary>
    public static Transform Prefabs()
    {
        foreach (GameObject root in EngineHost.Roots())
        {
            if (root.name == "Prefabs")
            {
                return root.transform;
            }
        }
        GameObject holder = new GameObject("Prefabs");
        holder.SetActive(false);
        Object.DontDestroyOnLoad(holder);
        return holder.transform;
    }

    /// <summary>
    /// Fills every still-empty object reference the inspector would show (public or
    /// [SerializeField], not hidden) with a blank of its type named after the field: objects and
    /// components as children of parent (default: the component's own object; GameObjects come
    /// inactive, as the panels and effects they mostly are), art as blank assets. Arrays are left.
    /// </summary>
    public static void FillBlanks(Component component, Transform parent = null)
    {
        if (parent == null)
        {
            parent = component.transform;
        }
        for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                bool shown = (field.IsPublic && !field.IsDefined(typeof(NonSerializedAttribute))) || field.IsDefined(typeof(SerializeField));
                if (!shown || field.IsDefined(typeof(HideInInspector)) || !typeof(Object).IsAssignableFrom(field.FieldType))
                {
                    continue;
                }
                if (field.GetValue(component) as Object != null)
                {
                    continue;
                }
                field.SetValue(component, Blank(field.FieldType, field.Name, parent));
            }
        }
    }

    static Object Blank(Type type, string name, Transform parent)
    {
        if (type == typeof(GameObject))
        {
            GameObject go = Obj(name, parent);
            go.SetActive(false);
            return go;
        }
        if (type == typeof(Transform))
        {
            return Obj(name, parent).transform;
        }
        if (type == typeof(RectTransform))
        {
            return UI(name, parent, 0, 0).transform;
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            GameObject go = typeof(Graphic).IsAssignableFrom(type) || typeof(Selectable).IsAssignableFrom(type)
                ? UI(name, parent, 0, 0) : Obj(name, parent);
            return go.AddComponent(type);
        }
        return Art(type, name);
    }

    /// <summary>
    /// A blank art asset (sprite, material, clip...) named name.
    /// </summary>
    public static T Art<T>(string name) where T : Object
    {
        return (T)Art(typeof(T), name);
    }

    static Object Art(Type type, string name)
    {
        Object asset = (Object)Activator.CreateInstance(type, true);
        asset.name = name;
        return asset;
    }
}
