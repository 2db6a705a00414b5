// The host's part: does what Unity does when it starts the game. It registers a builder for each
// scene that GameConstConfig names, creates the persistent objects the first scene would hold,
// loads the main menu and then plays the commands of a file (or standard input).
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        Start();
        using TextReader input = args.Length > 0 ? File.OpenText(args[0]) : System.Console.In;
        Player.Run(input, System.Console.Out);
        return 0;
    }

    /// <summary>Registers the scenes, makes the persistent objects and loads the main menu.</summary>
    public static void Start()
    {
        Engine.Reset();
        Screen.SetResolution(1920, 1080, true);
        GameConstConfig config = Resources.Load<GameConstConfig>("Configs/GameConstConfig");
        SceneManager.RegisterScene(config.mainMenuSceneIndex, () => Scene("MainMenu"));
        SceneManager.RegisterScene(config.mapSceneIndex, () => Scene("Map"));
        SceneManager.RegisterScene(config.techMapSceneIndex, () => Scene("TechMap"));
        SceneManager.RegisterScene(config.battleSceneIndex, () => Scene("Battle"));
        foreach (string name in new[] { "DontDesOnLoad", "DontDesOnLoad2", "DontDesOnLoad3" })
        {
            GameObject persistent = Object.Instantiate(Resources.Load<GameObject>("Scenes/" + name));
            persistent.name = name;
            Object.DontDestroyOnLoad(persistent);
        }
        SceneManager.LoadScene(config.mainMenuSceneIndex);
        Engine.Step();
    }

    /// <summary>A scene's builder: its root objects, each a prefab under Scenes/NAME/ listed in
    /// Scenes/NAME.json (their components and serialized fields are in the prefabs).</summary>
    static void Scene(string name)
    {
        foreach (string root in Resources.Load<SceneRoots>("Scenes/" + name).roots)
        {
            GameObject go = Object.Instantiate(Resources.Load<GameObject>("Scenes/" + name + "/" + root));
            go.name = root;
        }
    }
}
