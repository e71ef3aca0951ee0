// The game's start: `dotnet run --project host [saveFolder]`, typed commands on standard input (see README).
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		// The --debug flag can stand anywhere among the arguments. It is removed before the first
		// remaining argument is taken as the save folder.
		bool debug = args.Contains("--debug");
		args = args.Where(a => a != "--debug").ToArray();
		// Where the save folder comes from, in order: the first argument, then the
		// BOMB_HUNTERS_SAVE environment variable, then "save".
		string save = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("BOMB_HUNTERS_SAVE") ?? "save";
		var server = new GameServer();
		Host.ServerPort = server.port;
		Host.Start(save, debug);
		Console.WriteLine("save folder: " + Path.GetFullPath(save));
		// Runs three seconds of frames before the first command is read.
		Host.Seconds(3f);
		string line;
		// The loop ends on end of input, on a command that returns false, or when the engine asks
		// to quit.
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (!Host.Command(line, Console.Out))
				break;
		}
		if (!Engine.QuitRequested)
			Engine.Quit();
		return 0;
	}
}
