using UnityEngine;

// Builds what a scene file would hold: objects with their components and links.
public static class Scene
{
    public static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    public static Sprite Sprite(string name)
    {
        Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }
}
