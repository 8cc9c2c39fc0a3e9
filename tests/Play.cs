using System;
using System.IO;
using System.Linq;
using NAudio.Wave;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start does, from empty PlayerPrefs kept in a folder of the tests' own,
/// and types the start's commands.
/// </summary>
public abstract class Play : IDisposable
{
    static readonly string home = Directory.CreateTempSubdirectory("game-tests").FullName;
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected Play()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
        Environment.SetEnvironmentVariable("HOME", home);
        Console.SetOut(output);
        PlayerPrefs.DeleteAll();
        Restart();
    }

    public void Dispose() => Console.SetOut(console);

    /// <summary>A new run of the program: its statics, the loading screen, then the main scene.</summary>
    protected void Restart(string lang = "en_US.UTF-8")
    {
        Environment.SetEnvironmentVariable("LANG", lang);
        typeof(Preferences).TypeInitializer.Invoke(null, null);
        Host.Start();
        Engine.Run(2.1f);
    }

    /// <summary>Types the commands and returns what the program printed meanwhile.</summary>
    protected string Type(params string[] commands) => Said(() => Array.ForEach(commands, Host.Command));

    protected string Said(Action action)
    {
        int from = output.GetStringBuilder().Length;
        action();
        return output.ToString().Substring(from);
    }

    /// <summary>The first object of that name, active or not.</summary>
    protected static GameObject Obj(string name) => Engine.Objects().First(g => g.name == name);

    protected static bool Locked(string name) => VLab.findChildObj(Obj(name).transform, "lock").activeSelf;

    /// <summary>A WAV file of a tone: what the microphone hears when somebody speaks.</summary>
    protected static string Voice()
    {
        string file = Path.Combine(home, "voice.wav");
        using (var writer = new WaveFileWriter(file, new WaveFormat(16000, 1)))
            writer.WriteSamples(Enumerable.Range(0, 48000).Select(i => 0.5f * (float)Math.Sin(i * 0.1)).ToArray(), 0, 48000);
        return file;
    }
}
