using UnityEngine;

// Builds what a scene file would hold: objects with their components and links.
public static class Scene
{
    public static T Add<T>(string name, Component parent = null) where T : Component
    {
        T component = new GameObject(name).AddComponent<T>();
        // A null parent leaves the object at the scene root.
        component.transform.SetParent(parent != null ? parent.transform : null);
        return component;
    }

    public static Sprite Sprite(string name)
    {
        Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
        // Tests compare sprites by this name.
        sprite.name = name;
        return sprite;
    }
}
