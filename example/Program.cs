/*
 * Runs the game from the console. Start reads settings given as name/value pairs and starts an
 * in-process data server when no address is given. It then registers both scenes and loads the
 * first one. Main passes each input line to Command, which feeds pointer, key or button input into
 * Engine and advances frames, until a quit is requested or input ends. Main then shuts the engine
 * down and stops the server. Show prints a text snapshot of the active scene.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The host: does what Unity's build settings and player would do. It builds the scenes, loads the
// Splash scene and runs frames while it reads typed commands from standard input.
public static class Program
{
    public static int Main(string[] args)
    {
        // The invariant culture makes number parsing and formatting use "." on every machine, e.g.
        // 1.5 rather than 1,5.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        GameServer.DataServer server = Start(args);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // A failing command, such as one missing its argument, prints an error and the loop
            // goes on.
            try { Command(line); }
            catch (Exception e) { Console.WriteLine("[error] " + e.Message); }
        }
        // When input ends without a quit command, the quit is requested here before shutdown.
        if (!Engine.QuitRequested) Application.Quit();
        Engine.Shutdown();
        server?.Stop();
        return 0;
    }

    // Applies the settings, registers the scenes and loads the first one. Returns the data server
    // it started in-process, if any.
    public static GameServer.DataServer Start(string[] args)
    {
        string prefs = "playerprefs.txt", address = null;
        // Arguments are read in pairs, so a trailing name without a value is ignored: for --prefs
        // a.txt --seed, --seed is dropped.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string value = args[i + 1];
            switch (args[i])
            {
                case "--prefs": prefs = value; break;
                case "--server": address = value; break;
                case "--google": (StandInAccounts.GoogleId, StandInAccounts.GoogleName) = Account(value); break;
                case "--facebook": (StandInAccounts.FacebookId, StandInAccounts.FacebookName) = Account(value); break;
                // A comma-separated list of id:name entries, each parsed by Account.
                case "--friends": StandInAccounts.Friends = value.Split(',').Select(Account).ToList(); break;
                case "--seed": UnityEngine.Random.InitState(int.Parse(value)); break;
                default: throw new ArgumentException("unknown setting " + args[i]);
            }
        }
        GameServer.DataServer server = null;
        if (address == null)
        {
            server = GameServer.DataServer.Start(0);
            address = server.Address;
        }
        DataManager.dataServerAddress = address;
        Engine.PrefsFile = prefs;
        Engine.RegisterScene("Splash", 0, SplashScene.Create);
        Engine.RegisterScene("Game", 1, GameScene.Create);
        Engine.LoadFirstScene();
        return server;
    }

    static (string, string) Account(string idAndName)
    {
        // Splits at the first colon only, so "7:Ann:B" gives ("7", "Ann:B"). With no colon, "7"
        // gives ("7", "7").
        string[] parts = idAndName.Split(':', 2);
        return (parts[0], parts.Length > 1 ? parts[1] : parts[0]);
    }

    public static void Command(string line)
    {
        // Words are separated by spaces, and repeated spaces are ignored. A missing argument
        // throws, and Main reports it.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        switch (w[0])
        {
            // A tap is a down, a frame, an up and another frame, so the press and the release land
            // in separate frames.
            case "tap": Engine.PointerDown(F(w[1]), F(w[2])); Engine.Frame(); Engine.PointerUp(); Engine.Frame(); break;
            case "down": Engine.PointerDown(F(w[1]), F(w[2])); Engine.Frame(); break;
            case "move": Engine.PointerMove(F(w[1]), F(w[2])); Engine.Frame(); break;
            case "up": Engine.PointerUp(); Engine.Frame(); break;
            case "press":
                if (!Engine.Click(w[1])) Console.WriteLine("no active button " + w[1]);
                Engine.Frame();
                break;
            // The key name must match a KeyCode member, e.g. Escape.
            case "key": Engine.KeyDown(Enum.Parse<KeyCode>(w[1])); Engine.Frame(); break;
            case "wait": Engine.Run(F(w[1])); break;
            case "show": Console.Write(Show()); break;
            case "google": (StandInAccounts.GoogleId, StandInAccounts.GoogleName) = Account(w[1]); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("unknown command " + w[0]); break;
        }
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // The screen as lines: scene, player, active texts, buttons and tappable objects.
    public static string Show()
    {
        var sb = new System.Text.StringBuilder();
        sb.AppendLine("scene " + Engine.SceneName);
        GameObject player = GameObject.FindWithTag("Player");
        if (player != null && Camera.main != null)
        {
            Vector3 p = player.transform.position, s = Camera.main.WorldToScreenPoint(p);
            sb.AppendLine($"player ({p.x:0.00}, {p.y:0.00}) screen ({s.x:0}, {s.y:0})");
        }
        // ToList takes a snapshot before iterating over the scene's active objects.
        foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy).ToList())
        {
            Text text = go.GetComponent<Text>();
            // Disabled or empty texts are skipped. Newlines are escaped so each entry stays on one
            // line.
            if (text != null && text.enabled && text.text != "")
                sb.AppendLine("text " + go.name + ": " + text.text.Replace("\n", "\\n"));
            if (go.GetComponent<Button>() != null)
                sb.AppendLine("button " + go.name);
            Collider collider = go.GetComponent<Collider>();
            // An object is listed as tappable only if it has a collider and a script that declares
            // OnMouseUp.
            if (collider != null && Camera.main != null && ListensForMouseUp(go))
            {
                Vector3 s = Camera.main.WorldToScreenPoint(go.transform.position);
                sb.AppendLine($"tap {go.name} ({s.x:0}, {s.y:0})");
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Reflection finds OnMouseUp whether it is public or private.
    /// </summary>
    static bool ListensForMouseUp(GameObject go) =>
        go.GetComponents<MonoBehaviour>().Any(m => m.GetType().GetMethod("OnMouseUp",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);
}
