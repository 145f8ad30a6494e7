// Starts the stand-in game server and the game, then reads one command a line from standard
// input until quit (or the game quits).
//   dotnet run --project example [-- --publish PATH] [-- --retire-version] [-- --accounts FILE] [-- --clock TIME]
//   --publish PATH    the stand-in server offers a newer version of that resource file
//   --retire-version  the stand-in server's PackageVersion.txt marks the app's version as retired (0)
//   --accounts FILE   the stand-in server starts holding the accounts and players that FILE describes (README)
//   --clock TIME      the stand-in server's clock starts at TIME, "yyyy-MM-dd HH:mm" (now when not given)
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        GameServer.Server server = new GameServer.Server(Path.Combine(Host.Root, "src", "Assets", "StreamingAssets", "ExternalRes"));
        DateTime clock = DateTime.Now;
        string accounts = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--publish") server.Publish(args[++i]);
            else if (args[i] == "--retire-version") server.RetireVersion(File.ReadAllText(Path.Combine(Host.Root, "src", "Assets", "Resources", "AppData.txt")).Split('_')[0]);
            else if (args[i] == "--accounts") accounts = args[++i];
            else if (args[i] == "--clock") clock = DateTime.ParseExact(args[++i], "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }
        string data = Path.Combine(Path.GetTempPath(), "tf-client-" + Guid.NewGuid().ToString("N"));
        Host host = new Host(server, data, clock);
        if (accounts != null) server.AddPlayers(File.ReadAllText(accounts));
        host.Start();
        Console.WriteLine("ready: show, click PATH, type PATH TEXT, key NAME, tap X Y, wait SECONDS, quit");
        string line;
        while (!Application.IsQuitting && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            try { Console.Write(host.Execute(line)); }
            catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is FormatException) { Console.WriteLine(e.Message); }
            Console.Out.Flush();
        }
        server.Dispose();
        if (Directory.Exists(data)) Directory.Delete(data, true);
        return 0;
    }
}
