// The start: plays the engine's part for the game's boot scene (built by BootScene) and runs the player loop.
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Host.Reset();
		System.Console.WriteLine("boot scene: to be built");
	}
}
