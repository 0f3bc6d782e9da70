using System;

/// <summary>
/// The start: loads the main menu (or the scene named on the command line), then reads typed
/// commands, one a line, and runs frames between them.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var session = new Session(Console.Out);
        session.Start(args.Length > 0 ? args[0] : Constants.MainMenuSceneName);
        session.Run(Console.In);
    }
}
