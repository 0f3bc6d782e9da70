using System;
using System.IO;
using System.Linq;
using Xunit;

// The game keeps static state (the engine, the storage paths, the cloud user), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A player on a fresh device: a data folder of its own and a game server of its own, the example
/// started on the main menu, and the typed commands of the README.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Root = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    private readonly StringWriter output = new StringWriter();
    protected Session Session;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PARSE_STANDIN_STORE", Path.Combine(Root, "server.json"));
        Environment.SetEnvironmentVariable("FACEBOOK_STANDIN_USER", null);
        Environment.SetEnvironmentVariable("FACEBOOK_STANDIN_FRIENDS", null);
        StartDevice("device1");
    }

    protected string DataDir => Environment.GetEnvironmentVariable("GAME_DATA_DIR");

    /// <summary>Starts the game on a device (a data folder); the same server.</summary>
    protected void StartDevice(string device, string scene = null)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Root, device));
        Session = new Session(output);
        Session.Start(scene ?? Constants.MainMenuSceneName);
    }

    /// <summary>Carries out the commands; returns what they printed.</summary>
    protected string Play(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands)
        {
            Session.Execute(command);
        }
        return output.ToString().Substring(start);
    }

    protected string Screen() => Session.Screen();

    /// <summary>The text shown under a name ("MoneyText: 150" gives "150"), the first one on the screen.</summary>
    protected static string Text(string screen, string name) => Texts(screen, name).FirstOrDefault();

    protected static string[] Texts(string screen, string name) =>
        screen.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith(name + ": ")).Select(l => l.Substring(name.Length + 2).Trim()).ToArray();

    protected int Number(string name) => int.Parse(Text(Screen(), name).Replace(" ", ""));

    protected static bool Off(string screen, string button) => screen.Contains("[" + button + "] off");

    protected static PlayerData Save => StorageController.LoadPlayerData();

    protected static void Change(Action<PlayerData> change)
    {
        PlayerData data = StorageController.LoadPlayerData();
        change(data);
        StorageController.Save(data);
    }

    /// <summary>Level 1 with nothing built, from the menu.</summary>
    protected void StartLevel1() => Play("click Level01Button");

    public void Dispose()
    {
        Play("wait 0.1");
        try
        {
            Directory.Delete(Root, true);
        }
        catch (IOException)
        {
        }
    }
}
