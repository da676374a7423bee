using UnityEngine;

/// <summary>
/// Builds in code the scene the engine would load: camera, light, effects, audio, the characters,
/// both worlds, the game controller and every menu. Everything is built under an inactive root and
/// activated at the end, as the engine wakes a loaded scene with its fields already set. Prefabs
/// are active objects under an inactive holder, so they are never updated or hit.
/// </summary>
public static partial class SceneBuilder
{
    public static GameObject root;
    public static GameObject prefabs;

    public static GameController Build()
    {
        root = new GameObject("Scene");
        root.SetActive(false);
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        Camera camera = Make<Camera>("Main Camera");
        camera.transform.localPosition = new Vector3(0, 60, -40);
        Light light = Make<Light>("Directional Light");

        BuildEffects(camera);
        PlayerController[] characters = BuildCharacters();
        WorldCityManager city = BuildCityWorld();
        FantasyWorldManager fantasy = BuildFantasyWorld();
        GameController gameController = BuildGameController(characters, city, fantasy, camera);
        BuildMenus(gameController, characters, light);

        root.SetActive(true);
        return gameController;
    }

    public static GameObject Make(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent != null ? parent : root.transform;
        return go;
    }

    public static T Make<T>(string name, Transform parent = null) where T : Component
    {
        return Make(name, parent).AddComponent<T>();
    }

    public static GameObject MakePrefab(string name)
    {
        return Make(name, prefabs.transform);
    }

    public static T MakePrefab<T>(string name) where T : Component
    {
        return Make<T>(name, prefabs.transform);
    }

    /// <summary>
    /// A box collider of the given size on its own child on that layer, its base at the parent's
    /// origin.
    /// </summary>
    public static BoxCollider AddBox(GameObject go, Vector3 size, int layer, bool onChild = false)
    {
        GameObject holder = onChild ? Make("Collider", go.transform) : go;
        holder.layer = layer;
        BoxCollider box = holder.AddComponent<BoxCollider>();
        box.size = size;
        box.center = new Vector3(0, size.y / 2, 0);
        return box;
    }
}
