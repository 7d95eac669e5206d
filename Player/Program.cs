using System;

// The start: the few lines that do the engine's part of starting the game.
static class Program
{
	static int Main(string[] args)
	{
		Console.WriteLine("Player: the engine stand-in is not joined yet.");
		return 0;
	}
}
