using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one global world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>After each test: the game's scripts threw nothing that the engine logged and went past.</summary>
public abstract class GameTest : IDisposable
{
    public void Dispose() => Assert.Empty(Engine.errors);
}

/// <summary>Starts a scene of the example as a fresh run of the game would, and finds what it holds.</summary>
static class Play
{
    public const int MainMenu = 0, Story = 1, Level = 2, VictoryStory = 3, LoseStory = 4;

    /// <summary>Loads the scene and runs its first frame; the game's static state starts as in a new process.</summary>
    public static Host Start(int scene)
    {
        LevelManager.turnLock = false;
        GameController.warriorName = GameController.knightName = GameController.wizardName = GameController.thiefName = null;
        return Host.Start(TextWriter.Null, scene);
    }

    public static List<T> All<T>() => Engine.SceneObjects().Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();

    public static T Find<T>() => All<T>().First();

    public static GridThing Grid => Find<GridThing>();

    public static int Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;

    public static int Seen(string entry) => Engine.log.Count(line => line == entry);

    /// <summary>Runs frames until the condition holds, the heroes ending their turns at once.</summary>
    public static void PassTurns(Host host, Func<bool> until, float seconds = 120)
    {
        for (int frame = 0; !until(); frame++)
        {
            Assert.True(frame * Engine.FrameTime < seconds, "the condition never held");
            GameObject endTurn = Engine.SceneObjects().Find(g => g.name == "End Turn");
            if (endTurn != null && All<Character>().Any(c => c.teamID == 1 && c.isMyTurn && c.movementController.atrest)) host.Run("press End Turn");
            else Engine.Step();
        }
    }
}
