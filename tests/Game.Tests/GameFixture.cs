using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game once per test process, as the host does: the GameManager object with Main,
/// then frames. Errors logged from then on are kept in Errors.
/// </summary>
public class GameFixture
{
    public static readonly List<string> Errors = new List<string>();

    public GameFixture()
    {
        Debug.Logged += (type, message) =>
        {
            if (type == LogType.Error || type == LogType.Exception) Errors.Add(message);
        };
        new GameObject("GameManager").AddComponent<LuaFramework.Main>();
        Player.Run(1f);
    }

    public static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        Assert.True(go != null, "not found: " + path);
        return go;
    }

    /// <summary>
    /// Clicks the object at the path and runs a few frames, so answers sent on the next frame land.
    /// </summary>
    public static void Click(string path)
    {
        EventSystem.Click(Find(path));
        Player.Run(0.1f);
    }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}
