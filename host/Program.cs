// The start: builds the game's scene, prints the screen, then takes one command a line from
// standard input until the input ends or the game quits. Log lines go to standard error.
using System;
using UnityEngine;

using (Game game = new Game())
{
	Console.Write(game.Screen());
	string line;
	while (!Application.quitRequested && (line = Console.ReadLine()) != null)
	{
		if (line.Trim().Length > 0)
			Console.Write(game.Run(line));
	}
}
