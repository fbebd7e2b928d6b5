using System;
using UnityEngine;
using UnityStandIn;

// The start: boots the game as the engine would, then reads commands from standard input, one a line
// (click, drag FROM TO, key/hold/release, mouse, scroll, type, gui, wait, show, quit),
// running frames between them, until `quit` or the end of input.
public static class Program
{
	// Frames run after each command, so its effects show before the next one.
	const float SettleSeconds = 0.2f;

	// `--editor [SCENE]`: Application.isEditor answers true, and SCENE (if named) is played on its own.
	public static int Main(string[] args)
	{
		int editor = Array.IndexOf(args, "--editor");
		Engine.IsEditor = editor >= 0;
		UIHost.Holds = SlotView.Holds;
		Boot.Start(Engine.IsEditor && editor + 1 < args.Length ? args[editor + 1] : null);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Run(line);
		}
		return 0;
	}

	// Carries out one command line.
	public static void Run(string line)
	{
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string argument = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (command)
		{
			case "click":
				if (!UIHost.Click(argument))
					Console.WriteLine("> nothing to click named " + argument);
				break;
			case "drag":
				string[] ends = argument.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
				if (ends.Length < 2 || !UIHost.Drag(ends[0], ends[1].Trim()))
					Console.WriteLine("> nothing to drag from " + argument);
				break;
			case "key":
				Engine.PressKey(ParseKey(argument));
				break;
			case "hold":
				Engine.HoldKey(ParseKey(argument));
				break;
			case "release":
				Engine.ReleaseKey(ParseKey(argument));
				break;
			case "mouse":
				var xy = argument.Split(' ');
				Engine.SetMousePosition(float.Parse(xy[0], System.Globalization.CultureInfo.InvariantCulture),
					float.Parse(xy[1], System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "scroll":
				Engine.Scroll(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "type":
				if (!UIHost.Type(argument))
					Console.WriteLine("> no input field is selected");
				break;
			case "gui":
				if (!UIHost.PressGuiButton(argument))
					Console.WriteLine("> nothing to press labelled " + argument);
				break;
			case "wait":
				Engine.Run(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture));
				return;
			case "show":
				foreach (var entry in UIHost.Show())
					Console.WriteLine(entry);
				foreach (var entry in WorldView.Show())
					Console.WriteLine(entry);
				return;
			case "quit":
				Application.Quit();
				return;
			default:
				Console.WriteLine("> unknown command: " + command);
				return;
		}
		Engine.Run(SettleSeconds);
	}

	static KeyCode ParseKey(string name)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}
}
