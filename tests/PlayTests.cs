using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a new session of the game: nothing saved, no parts used, English
public abstract class PlayTests {

	protected PlayTests() {
		PlayerPrefs.DeleteAll();
		GameProperties.UsedParts.Clear();
		Localization.language = "English";
	}

	// A game of that level, one and a half seconds in: moving
	protected static GameSceneScript Game(int level) {
		GameSceneScript game = Scenes.BuildGameScene(level);
		Engine.Run(1.5f);
		return game;
	}

	protected static GameObject[] Named(string name) {
		return UnityEngine.Object.FindObjectsOfType<Transform>().Select(transform => transform.gameObject).Where(gameObject => gameObject.name == name).ToArray();
	}

	// What the game printed while it did that
	protected static string Output(Action action) {
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			action();
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}
}
