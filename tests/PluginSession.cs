using System;
using System.IO;
using System.Linq;
using StonewardsOreAutoPickup;
using UnityEngine;
using Xunit;

// The engine stand-in and the game hold static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the plugin in the example's level, from a temporary folder that holds its config file,
/// with the console captured as the log.
/// </summary>
public abstract class PluginSession : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("ore-auto-pickup").FullName;
    private readonly string _previousFolder = Directory.GetCurrentDirectory();
    private readonly TextWriter _previousOut = Console.Out;
    private readonly StringWriter _log = new StringWriter();

    protected PluginSession()
    {
        Directory.SetCurrentDirectory(_folder);
        Console.SetOut(_log);
        Host = Host.Start();
    }

    protected Host Host { get; private set; }

    protected string Log => _log.ToString();

    protected string ConfigPath => Path.Combine(_folder, "BepInEx", "config", OreAutoPickupPlugin.PluginGuid + ".cfg");

    protected string ConfigText => File.ReadAllText(ConfigPath);

    protected string Inventory => Host.Run("inventory");

    protected string World => Host.Run("world");

    protected InputManager.InputState InputState => InputManager.Instance.CurrentInputState;

    protected void Run(params string[] lines)
    {
        foreach (var line in lines) Host.Run(line);
    }

    /// <summary>Unloads the plugin and loads it again in a new level, with a new config file where one is given.</summary>
    protected void Restart(string config = null)
    {
        Host.Quit();
        Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
        if (config != null) File.WriteAllText(ConfigPath, config);
        _log.GetStringBuilder().Clear();
        Host = Host.Start();
    }

    protected static DrawnText Shown(string text)
    {
        return EngineLoop.Drawn.FirstOrDefault(x => x.Text == text);
    }

    protected static bool Shows(string text)
    {
        return Shown(text) != null;
    }

    /// <summary>The PICK UP or IGNORE button in the row of the named ore.</summary>
    protected static DrawnText RowButton(string name)
    {
        var label = Shown(name).ScreenRect;
        return EngineLoop.Drawn.Single(x => (x.Text == "PICK UP" || x.Text == "IGNORE") && x.ScreenRect.y < label.yMax && x.ScreenRect.yMax > label.y);
    }

    protected void Click(string text)
    {
        Click(Shown(text));
    }

    protected void Click(DrawnText shown, float across = 0.5f)
    {
        var r = shown.ScreenRect;
        Run(FormattableString.Invariant($"click {r.x + r.width * across} {r.y + r.height / 2}"));
    }

    public void Dispose()
    {
        Host.Quit();
        Console.SetOut(_previousOut);
        Directory.SetCurrentDirectory(_previousFolder);
        Directory.Delete(_folder, true);
    }
}
