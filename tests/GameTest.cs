using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of every test: a fresh engine, fresh stand-ins, the game's static state back to its
// initial values, a prefs file of its own and a fixed seed; Console output captured.
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter Output = new StringWriter();
    readonly TextWriter consoleOut = Console.Out;
    protected readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

    // The game's static fields as they were before any test ran, put back before each test.
    static readonly (FieldInfo, object)[] initialStatics = typeof(DataManager).Assembly.GetTypes()
        .Where(t => !t.IsGenericTypeDefinition)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => { object v = f.GetValue(null); return (f, v is ICloneable c && !(v is string) ? c.Clone() : v); })
        .ToArray();

    protected GameTest()
    {
        Engine.Reset();
        StandInAccounts.Reset();
        foreach (var (field, value) in initialStatics)
            field.SetValue(null, value is ICloneable copy && !(value is string) ? copy.Clone() : value);
        Engine.PrefsFile = PrefsPath;
        UnityEngine.Random.InitState(1);
        Console.SetOut(Output);
    }

    protected string Printed => Output.ToString();

    // Loads a scene of the test's own, built by the given code, as build index 0.
    protected static void Scene(Action build)
    {
        Engine.RegisterScene("Test", 0, build);
        Engine.LoadFirstScene();
    }

    GameServer.DataServer server;

    // Starts the example as its command line would, with its own prefs file.
    protected void StartGame(params string[] args)
    {
        server?.Stop();
        server = Program.Start(args.Concat(new[] { "--prefs", PrefsPath }).ToArray());
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands) Program.Command(command);
    }

    protected static string Screen => Program.Show();

    // Posts a form to the data server the game is pointed at, as the game's scripts do.
    protected static string Post(string endpoint, string field, string value)
    {
        using var http = new System.Net.Http.HttpClient();
        var form = new System.Net.Http.FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>(field, value) });
        return http.PostAsync(DataManager.dataServerAddress + endpoint, form).Result.Content.ReadAsStringAsync().Result;
    }

    public void Dispose()
    {
        server?.Stop();
        Console.SetOut(consoleOut);
        Engine.Reset();
        File.Delete(PrefsPath);
    }
}
