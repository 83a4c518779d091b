// Starts the game: builds the scene (saves in the folder given as the first argument, default save/), then runs
// the commands read from standard input until its end, `quit`, or the game quitting.
using System;
using UnityEngine;

Scene scene = Scene.Load(args.Length > 0 ? args[0] : "save/");
string line;
while (!Host.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit") {
	string result = scene.Execute(line);
	if (!string.IsNullOrEmpty(result)) {
		Console.WriteLine(result);
	}
}
