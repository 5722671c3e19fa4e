using System;
using UnityEngine;

/// <summary>
/// The start: loads the scene, then takes one action a line from standard input and prints the
/// screen after each. End of input ends it like Quit.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Scene.Load();
		Scene.Settle();
		Console.WriteLine(Scene.Render());
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0)
				continue;
			Console.WriteLine("> " + line.Trim());
			Scene.Act(line);
			Scene.Settle();
			Console.WriteLine(Scene.Render());
		}

		if (!EngineHost.QuitRequested)
			Application.Quit();
	}
}
