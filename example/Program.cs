using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game as the engine would and plays it as a player and the physics engine would:
/// hits that hurt the bunny, taps on the hearts it drops until it bursts, four taps on the egg
/// that comes, and the close of the new bunny panel. Progress is saved in the folder given as
/// the first argument, else in "bunny-example" under the system's temp folder.
/// </summary>
public static class Program
{
    private static GameController game;

    public static int Main(string[] args)
    {
        Engine.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "bunny-example");
        GameScenes.Register();
        SceneManager.LoadSceneAsync("Main");
        if (!RunUntil(() => GameScenes.Game != null && GameScenes.Game.currentRoom != null, 5f))
        {
            Console.WriteLine("the room did not open");
            return 1;
        }
        game = GameScenes.Game;
        Console.WriteLine("room: " + game.currentSceneReferences.sceneName);
        PrintFeet();

        if (game.currentBunny == null)
        {
            Console.WriteLine("an egg is in the room");
            if (!HatchEgg()) return 1;
        }
        PrintBunny();

        Bunny bunny = game.currentBunny;
        Collider2D part = bunny.colliders[0];
        for (int hit = 0; hit < 100 && ReferenceEquals(game.currentBunny, bunny); hit++)
        {
            // A fall onto the floor at 300 units a second: 3 damage.
            Engine.Contact(part, GameScenes.Floor, ContactPhase.Enter, part.transform.position, new Vector2(0f, 300f));
            Engine.Contact(part, GameScenes.Floor, ContactPhase.Exit);
            Engine.Frame();
            foreach (HeartItem heart in UnityEngine.Object.FindObjectsOfType<HeartItem>())
            {
                Tap(heart.transform.position);
            }
            if (ReferenceEquals(game.currentBunny, bunny))
            {
                Console.WriteLine("hearts: " + game.currentBunnyCollectedHearts + "/" + game.GetTotalHeartsFromBunny(bunny));
            }
        }
        if (ReferenceEquals(game.currentBunny, bunny))
        {
            Console.WriteLine("the bunny did not burst");
            return 1;
        }
        Console.WriteLine("bunny finished: " + bunny.codeName);
        Engine.Run(0.5f);
        PrintFeet();

        if (!HatchEgg()) return 1;
        PrintBunny();
        PrintFeet();
        return 0;
    }

    /// <summary>
    /// Waits for the egg to land, cracks it with four taps, reports the bunny shown and closes
    /// the panel, which places the bunny in the room.
    /// </summary>
    private static bool HatchEgg()
    {
        EggInteraction egg = GameScenes.Egg;
        if (!RunUntil(() => egg.gameObject.activeSelf && egg.GetComponent<iTween>() == null, 5f))
        {
            Console.WriteLine("the egg did not land");
            return false;
        }
        for (int i = 0; i < 4; i++)
        {
            Tap(egg.transform.position);
        }

        NewBunnyPanel panel = game.bunniesController.newBunnyPanel;
        if (!RunUntil(() => panel.IsShown(), 5f))
        {
            Console.WriteLine("the egg did not hatch");
            return false;
        }
        Bunny found = game.GetBunnyPrefabWithCodeName(game.gameDataSerializer.GetData().currentBunnyCodeName);
        int level = game.bunniesData.GetLevel(found);
        Console.WriteLine("new bunny: " + found.codeName + (level == 1 ? " (first find)" : " (level up to " + level + ")"));

        GameScenes.NewBunnyCloseButton.onClick.Invoke();
        if (!RunUntil(() => game.currentBunny != null, 3f))
        {
            Console.WriteLine("the bunny was not placed");
            return false;
        }
        return true;
    }

    /// <summary>
    /// A tap at a point in the world: the button down for one frame, up the next.
    /// </summary>
    public static void Tap(Vector3 worldPosition)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(worldPosition);
        Engine.SetMouse(true, screen);
        Engine.Frame();
        Engine.SetMouse(false, screen);
        Engine.Frame();
    }

    private static bool RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0f; t < seconds && !done(); t += 1f / 60)
        {
            Engine.Frame();
        }
        return done();
    }

    private static void PrintFeet()
    {
        Console.WriteLine("feet: " + game.gameDataSerializer.GetData().feet);
    }

    private static void PrintBunny()
    {
        Bunny bunny = game.currentBunny;
        Console.WriteLine("bunny: " + bunny.codeName + " level " + game.bunniesData.GetLevel(bunny) + ", hearts "
            + game.currentBunnyCollectedHearts + "/" + game.GetTotalHeartsFromBunny(bunny));
    }
}
