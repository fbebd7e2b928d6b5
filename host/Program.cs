using System;

// The start: runs the player loop and turns typed commands into input.
public static class Program
{
	public static int Main(string[] args)
	{
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit") break;
		}
		return 0;
	}
}
