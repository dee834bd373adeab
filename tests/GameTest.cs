using System;
using System.IO;
using System.Reflection;
using Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh from the Menu scene, as the example does, with its own saved
/// progress and remote config file, and fails if a script threw.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected static readonly string Dir = Path.Combine(Path.GetTempPath(), "tankgame-tests");
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Directory.CreateDirectory(Dir);
        Directory.SetCurrentDirectory(Dir);
        Engine.Reset();
        PlayerPrefs.path = Path.Combine(Dir, "prefs.txt");
        PlayerPrefs.DeleteAll();
        Firebase.RemoteConfig.FirebaseRemoteConfig.ServerFile = Path.Combine(Dir, "remote.txt");
        File.Delete(Firebase.RemoteConfig.FirebaseRemoteConfig.ServerFile);
        typeof(InGameUI).GetField("recoverCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 1);
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.Empty(Engine.Errors);
    }

    protected string Log
    {
        get { return log.ToString(); }
    }

    protected static GameManager Game
    {
        get { return GameManager._gameManager; }
    }

    protected static LevelScript Level
    {
        get { return Object.FindObjectOfType<LevelScript>(); }
    }

    protected static InGameUI UI
    {
        get { return Object.FindObjectOfType<InGameUI>(); }
    }

    protected static LevelParam Param
    {
        get { return LevelParam.instance; }
    }

    protected static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    protected static void Start(int level = 1)
    {
        if (level > 1)
        {
            PlayerPrefs.SetInt(GameDataManager.NewLevel, level);
        }
        Program.Start();
    }

    /// <summary>Quits and starts the game again; the saved progress stays.</summary>
    protected static void Restart()
    {
        Engine.Reset();
        Program.Start();
    }

    protected static void Play(int level = 1)
    {
        Start(level);
        Do("click Play", "wait 0.5");
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.Equal("> ok", Answer(command));
        }
    }

    /// <summary>What the example answers to a typed command; the game goes on.</summary>
    protected static string Answer(string command)
    {
        StringWriter answer = new StringWriter();
        Assert.True(Program.Command(command, answer));
        return answer.ToString().TrimEnd();
    }

    protected static GameObject Find(string name)
    {
        return Program.Find(name);
    }

    /// <summary>Holds the press on the game area until done, within the seconds given.</summary>
    protected static void HoldUntil(Func<bool> done, float seconds = 40)
    {
        Input.Press();
        for (float t = 0; t < seconds && !done(); t += Program.Frame)
        {
            Engine.Step(Program.Frame);
        }
        Input.Release();
        Assert.True(done());
    }

    protected static void Win()
    {
        HoldUntil(() => Game.LevelComplete);
        Do("wait 2.5");
    }

    /// <summary>Sends a shot of the prefab into the object named, from just in front of it.</summary>
    protected static void Shoot(string prefab, string at)
    {
        GameObject shot = Object.Instantiate(Resources.Load<GameObject>(prefab), Find(at).transform.position - Vector3.forward * 0.4f, Quaternion.identity);
        shot.GetComponent<Rigidbody>().velocity = Vector3.forward * 20;
        Do("wait 0.1");
    }

    protected static void RunOutOfEnergy()
    {
        Level.playerControl.timefirfire = 0.1f;
        Do("press", "wait 0.2", "release", "wait 0.6");
    }
}
