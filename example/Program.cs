// The start: dotnet run --project example -- SCENE [LEVEL]
// Loads the scene and builds it, then reads one command a line from standard input, runs it through the
// engine stand-in and prints what a player would see.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {

	const string Commands = "commands: wait S, drag X Y, touch NAME, rub, leave, crash X, click";

	public static int Main(string[] args) {
		string scene = args.Length > 0 ? args[0] : "";
		int level = 1;
		if (scene == "GameScene" && args.Length > 1 && !int.TryParse(args[1], out level))
			scene = "";
		if (scene == "GameScene" || scene == "TutorialScene") {
			// The game boots in the intro: its first frame signs in and sets the device language
			Scenes.BuildIntroScene();
			Engine.Step(1f / 60f);
		}
		if (scene == "IntroScene")
			Scenes.BuildIntroScene();
		else if (scene == "GameScene")
			Scenes.BuildGameScene(level);
		else if (scene == "TutorialScene")
			Scenes.BuildTutorialScene();
		else {
			Console.WriteLine("usage: dotnet run --project example -- IntroScene|GameScene|TutorialScene [LEVEL]");
			return 1;
		}
		Engine.Step(1f / 60f);
		Console.WriteLine(Scenes.View());

		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			try {
				switch (words[0]) {
					case "wait": Engine.Run(Number(words[1])); break;
					case "drag": Scenes.Drag(Number(words[1]), Number(words[2])); break;
					case "touch": Scenes.Touch(words[1]); break;
					case "rub": Scenes.Rub(true); break;
					case "leave": Scenes.Rub(false); break;
					case "crash": Scenes.Crash(Number(words[1])); break;
					case "click": Scenes.Click(); break;
					default: Console.WriteLine(Commands); continue;
				}
			} catch (Exception exception) when (exception is IndexOutOfRangeException || exception is FormatException) {
				// a command without its numbers, or with a word for one
				Console.WriteLine(Commands);
				continue;
			}
			Console.WriteLine(Scenes.View());
		}
		return 0;
	}

	static float Number(string word) {
		return float.Parse(word, CultureInfo.InvariantCulture);
	}
}
