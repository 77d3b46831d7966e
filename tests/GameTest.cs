using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the program afresh through the host, with its own save file, and
/// fails if any script logged an exception.</summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Engine.Quit();
        PlayerPrefs.path = Path.GetTempFileName();
        Engine.Errors.Clear();
        AudioSource.played.Clear();
        UnityEngine.Random.generator = new System.Random(1);
        Host.Start();
    }

    public void Dispose()
    {
        Engine.Quit();
        Assert.Empty(Engine.Errors);
    }

    protected static GameManager GM { get { return GameManager.Instance; } }

    protected static string Run(string command)
    {
        StringWriter output = new StringWriter();
        Host.Run(command, output);
        return output.ToString();
    }

    /// <summary>Quits, then starts again reading a copy of the save file.</summary>
    protected static void Restart()
    {
        Engine.Quit();
        string copy = Path.GetTempFileName();
        File.Copy(PlayerPrefs.path, copy, true);
        PlayerPrefs.path = copy;
        Host.Start();
    }

    protected static GameObject Obj(string name)
    {
        return Engine.objects.First(g => g.name == name);
    }

    protected static T Get<T>(string name) where T : class
    {
        return Obj(name).GetComponent<T>();
    }

    protected static string Text(string name)
    {
        return Get<Text>(name).text;
    }
}
