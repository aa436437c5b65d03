using System.IO;
using System.IO.Compression;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays from a fresh scene that example/ builds, with a data folder of its own, through the player's commands.
public abstract class Play
{
    protected Play()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        NewScene();
    }

    protected static void NewScene()
    {
        Host.Reset();
        Scene.Build();
        Run("space up");
    }

    protected static void Run(params string[] lines)
    {
        foreach (var line in lines)
            Commands.Run(line);
    }

    // Starts a run in which only the named thing, if any, is ever chosen ahead.
    protected static void Ride(string only = null)
    {
        Run("space down");
        foreach (var thing in InteractableManager.Instance.prefabs)
            thing.weight = thing.prefabName == only ? 1 : 0;
        Run("space up");
    }

    protected static Player Rider => Player.Instance;
    protected static GameObject Find(string path) => GameObject.Find(path);
    protected static string Text(string path) => Find(path).GetComponent<TextMeshProUGUI>().text;
    protected static bool Shown(string path) => Find(path).GetComponent<CanvasGroup>().alpha > 0;
    protected static bool Playing(string clip) => Commands.Screen().Contains("sound: " + clip);
    protected static string SavedScores()
    {
        using var zip = ZipFile.OpenRead(Path.Combine(Application.persistentDataPath, "scores.dat"));
        return new StreamReader(zip.GetEntry("scores.json").Open()).ReadToEnd();
    }

    // A copy of the thing's prefab, placed at the given distance ahead of the rider.
    protected static GameObject Place(string thing, float ahead, float above = 0)
    {
        var copy = Object.Instantiate(InteractableManager.Instance.prefabs.Find(p => p.prefabName == thing).prefab, Find("World/Interactables").transform);
        copy.transform.position = Rider.transform.position + new Vector3(ahead, above);
        return copy;
    }

    // The rider runs into the thing in the next frame.
    protected static GameObject Meet(string thing)
    {
        var copy = Place(thing, 0);
        Run("wait 0");
        return copy;
    }
}
