using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's one scene, as Unity would load it: the objects, their components and the
/// serialized values of those, the prefabs registered with Resources, and the assets. Each part
/// is built in its own file; the later parts wire themselves into the earlier ones.
/// </summary>
public static partial class GameScene
{
    public static void Build()
    {
        BuildAssets();
        BuildMenus();
        BuildMatch();
        BuildShop();
        BuildArena();
    }

    public static GameObject Node(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static T Node<T>(string name, Transform parent = null) where T : Component
    {
        return Node(name, parent).AddComponent<T>();
    }

    public static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Node<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Makes a finished hierarchy a prefab in Resources, under its name.
    /// </summary>
    public static GameObject Resource(GameObject root)
    {
        Engine.AddResource(root.name, Engine.Prefab(root));
        return root;
    }

    public static Material Paint(Color color)
    {
        return new Material { color = color };
    }
}
