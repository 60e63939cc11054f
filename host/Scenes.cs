// Plays Unity's part for levels: the objects a level starts with are the view "scenes/<level>"
// under Resources (a prefab whose root is the level's object), made when Application.LoadLevel
// loads the level. A level without a view, like "Blank", starts empty.
using UnityEngine;

public static class Scenes
{
    static bool hooked;

    /// <summary>Loads the first level, with the game's [RuntimeInitializeOnLoadMethod] methods
    /// run before and after it, as the engine does at start.</summary>
    public static void Start(string firstLevel)
    {
        if (!hooked)
        {
            hooked = true;
            EngineLoop.LevelLoaded += Build;
        }
        var game = typeof(Logger).Assembly;
        EngineLoop.RunInitializeOnLoadMethods(game, RuntimeInitializeLoadType.BeforeSceneLoad);
        EngineLoop.LoadLevelNow(firstLevel);
        EngineLoop.RunInitializeOnLoadMethods(game, RuntimeInitializeLoadType.AfterSceneLoad);
    }

    static void Build(string level)
    {
        var view = Resources.Load<GameObject>("scenes/" + level);
        if (view == null) { return; }
        var root = (GameObject)Object.Instantiate(view);
        root.name = view.name;
    }
}
