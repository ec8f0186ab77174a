using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the host in its own data folder, with its own remote settings, and drives it with
// the host's own commands; a test that needs the song server starts one on 127.0.0.1.
public abstract class GameTest : IDisposable
{
    protected const string Rows = "Canvas/SongList/Scroll/Content/";
    static readonly Dictionary<FieldInfo, object> defaults =
        typeof(RemoteVariables).GetFields(BindingFlags.Public | BindingFlags.Static).ToDictionary(f => f, f => f.GetValue(null));
    protected readonly string data = Path.Combine(Path.GetTempPath(), "ballhop-tests", Guid.NewGuid().ToString("N"));
    protected string server;
    Process serverProcess;

    protected void Start(string settings = "")
    {
        foreach (var kv in defaults) kv.Key.SetValue(null, kv.Value);
        Directory.CreateDirectory(data);
        var file = Path.Combine(data, "remote-settings.txt");
        File.WriteAllText(file, settings.Replace(";", "\n"));
        Environment.SetEnvironmentVariable("REMOTE_SETTINGS", file);
        RemoteSettings.ForceUpdate();
        RemoteVariables.loaded = false;
        Host.Start(data);
    }

    // Home with the first-run intro closed.
    protected void StartHome(string settings = "")
    {
        Start(settings);
        Do("click Canvas/Tips/Title2/Play");
    }

    // A copy of stubs/server served on a free port; the settings that point the game at it.
    protected string StartServer()
    {
        server = Path.Combine(data, "server");
        Directory.CreateDirectory(server);
        var source = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/server");
        foreach (var f in Directory.GetFiles(source)) File.Copy(f, Path.Combine(server, Path.GetFileName(f)));
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        serverProcess = Process.Start(new ProcessStartInfo("python3", $"-m http.server {port} --bind 127.0.0.1 --directory {server}") { RedirectStandardError = true, RedirectStandardOutput = true });
        for (int i = 0; i < 100; i++)
        {
            try { using (new TcpClient("127.0.0.1", port)) break; }
            catch (SocketException) { System.Threading.Thread.Sleep(100); }
        }
        return $"ConfigPath=http://127.0.0.1:{port}/songconfig.csv;DataPath=http://127.0.0.1:{port}/";
    }

    protected static string Do(params string[] commands) => string.Concat(commands.Select(Host.Command));

    protected static void Until(Func<bool> done, float seconds = 10)
    {
        for (float t = 0; t < seconds && !done(); t += Time.deltaTime) Engine.Frame();
        Assert.True(done(), "timed out");
    }

    protected static Text TextAt(string path) => Host.Find(path).GetComponent<Text>();

    // From Home: the first song row, played in the selected theme's scene.
    protected static void PlayFirstSong()
    {
        Do("click Canvas/Menu/Songs", "click " + Rows + "Opened(Clone)");
        Until(() => Engine.scene.StartsWith("Theme") && !SceneFader.instance.isAnimated);
    }

    // Starts the run with a finger held in the middle of the screen.
    protected static void Tap()
    {
        Do("touch 540");
        Assert.True(GameController.controller.game);
    }

    // Follows the next platform (steering beside its middle by offset) until the ball lands or the run ends.
    protected static void Hop(float offset = 0)
    {
        int score = GameController.controller.score;
        var next = Host.NextPlatforms(1)[0];
        Until(() =>
        {
            Input.Drag(540 + (next.position.x + offset) * Screen.width / RemoteVariables.FingerSpeed);
            return GameController.controller.score != score || !GameController.controller.game;
        }, 3);
        Engine.Frame();
    }

    public void Dispose()
    {
        if (serverProcess != null) { serverProcess.Kill(); serverProcess.WaitForExit(); }
        try { Directory.Delete(data, true); } catch (IOException) { }
    }
}
