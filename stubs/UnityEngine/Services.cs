// Stand-in for Unity's services (UnityEngine): time, log, saved settings, scenes, resources, input and
// yield instructions, only the members that the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

	public static class Time {
		public static float timeScale = 1f;

		// The frame time times timeScale
		public static float deltaTime { get; internal set; }

		// Ignores timeScale
		public static float realtimeSinceStartup { get; internal set; }

		internal static float unscaledDeltaTime { get; set; }
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public static class PlayerPrefs {
		static Dictionary<string, int> mInts = new Dictionary<string, int>();

		public static int GetInt(string key) {
			int value;
			return mInts.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value) {
			mInts[key] = value;
		}

		public static void DeleteAll() {
			mInts.Clear();
		}
	}

	public static class Application {
		public static string loadedLevelName { get; private set; }

		// Destroys the objects of the scene now loaded and records the new one; the host builds it
		public static void LoadLevel(string name) {
			Engine.DestroyAll();
			loadedLevelName = name;
		}
	}

	public static class Resources {
		// The file under the output's Resources folder whose name without extension is that path
		public static Object Load(string path) {
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if (Directory.Exists(folder)) {
				foreach (string file in Directory.GetFiles(folder)) {
					if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
						return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
				}
			}
			return null;
		}
	}

	public enum KeyCode {
		Space
	}

	public static class Input {
		// There is no keyboard on the device: no key is held
		public static bool GetKey(KeyCode key) {
			return false;
		}
	}

	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float mSeconds;

		public WaitForSeconds(float seconds) {
			mSeconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}
}
