/*
 * Gives each test class a shared setup and teardown. The constructor sends console output into a
 * string writer, resets the engine host and registers the scenes. It also points the server URL at
 * an unused loopback port, loads the default settings and sets up the ads. Dispose puts the
 * console back and stops any server that was started. Tests drive the game with text commands
 * through Do, read the captured output through Log and Count, and reach the level, player and
 * points singletons through short properties. Parallel runs are disabled because Console.SetOut
 * and these statics are shared by the whole process.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example's scenes through the host's events, with the log captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Kept so Dispose can restore the real console writer.
    /// </summary>
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();
    HttpListener server;

    protected GameTest()
    {
        Console.SetOut(log);
        EngineHost.Reset();
        Scenes.Register();
        // Nothing listens on this port, so the scenes get no server answer unless StartServer
        // replaces the URL.
        Scenes.ServerUrl = "http://127.0.0.1:" + FreePort();
        GameInfo.Settings = JsonUtility.FromJson<GameSettings>(File.ReadAllText("defaultSettings.json"));
        GameInfo.SettingsVersion = 0;
        GameInfo.TimesLost = 0;
        AdsManager.TestSetup(true, AdResult.FINISHED);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        server?.Stop();
    }

    protected string Log => log.ToString();
    /// <summary>
    /// Splitting on the text gives one more piece than it has occurrences: "a,b,a" split on "a"
    /// gives three pieces, so the count is 2.
    /// </summary>
    protected int Count(string text) => Log.Split(text).Length - 1;

    protected void StartServer(string answer)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, answer);
        int port = FreePort();
        // Only the latest server is kept, and Dispose stops it.
        server = GameServer.Start(port, file);
        Scenes.ServerUrl = "http://127.0.0.1:" + port;
    }

    static int FreePort()
    {
        // Port 0 lets the operating system choose a free port, which is read back before the
        // listener is stopped.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    protected static void Do(params string[] lines)
    {
        foreach (string line in lines) Program.Run(line);
    }

    protected static void Game(int level = 1)
    {
        // The level is stored before the scene loads; RetryShowsAnInterstitialAfterEnoughLosses
        // relies on Game(3) producing level 3.
        PlayerPrefs.SetInt("level", level);
        EngineHost.LoadScene("game");
        EngineHost.Frame();
    }

    // The main panel closes after its clip, and the stage opens one second later.
    protected static void StartRun() => Do("click 400 300", "wait 1.6");

    protected static PlayerBehaviour Player => LevelSystem.S.Player;
    protected static PointsSystem Points => PointsSystem.S;
    protected static GameObject[] Children(GameObject parent) => parent.transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
}
