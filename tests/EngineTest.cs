using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh engine and its own persistentDataPath for each test.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string dataPath;

    protected EngineTest()
    {
        Engine.Reset();
        dataPath = Path.Combine(Path.GetTempPath(), "bunny-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Engine.persistentDataPath = dataPath;
    }

    public void Dispose()
    {
        Engine.Reset();
        Engine.persistentDataPath = null;
        Directory.Delete(dataPath, true);
    }

    /// <summary>Starts the game as the example does: the main scene loads and opens the saved
    /// room (Room1 on a first start), then frames run until it is up.</summary>
    protected static GameController StartGame()
    {
        GameScenes.Register();
        SceneManager.LoadSceneAsync("Main");
        Engine.Run(0.5f);
        return GameScenes.Game;
    }

    /// <summary>Taps a world point as a player would (the example's tap).</summary>
    protected static void Tap(Vector3 world)
    {
        Program.Tap(world);
    }

    /// <summary>The component of that type on the object of that name under root.</summary>
    protected static T Named<T>(Component root, string name) where T : Component
    {
        foreach (T c in root.GetComponentsInChildren<T>(true))
            if (c.name == name) return c;
        throw new InvalidOperationException("No " + typeof(T).Name + " named " + name);
    }

    /// <summary>Adds a component to an inactive object and sets its fields, as a scene file does;
    /// the caller activates the object.</summary>
    protected static T Make<T>(GameObject go, params object[] fields) where T : Component
    {
        T component = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
            Engine.SetField(component, (string)fields[i], fields[i + 1]);
        return component;
    }
}
