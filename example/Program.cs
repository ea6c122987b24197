using System;
using UnityEngine;

// The start: opens the scene named by the first argument and plays the commands read from standard
// input, one a line, until the input ends or the game quits.
Console.WriteLine(Runner.Open(args.Length > 0 ? args[0] : null));
for (string line; !Application.quitRequested && (line = Console.ReadLine()) != null;)
	Console.WriteLine(Runner.Run(line));
