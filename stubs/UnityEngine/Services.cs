// Stand-in for Unity's PlayerPrefs, Application, Screen, QualitySettings, Debug and Resources on
// a phone: prefs and screenshots live in Engine.DataFolder, resources are text files. Not Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static Dictionary<string, int> prefs;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, int> Prefs
		{
			get
			{
				if (prefs == null)
				{
					prefs = new Dictionary<string, int>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							string[] pair = line.Split('=');
							prefs[pair[0]] = int.Parse(pair[1]);
						}
				}
				return prefs;
			}
		}

		public static int GetInt(string key)
		{
			int value;
			return Prefs.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value) { Prefs[key] = value; }

		public static void Save()
		{
			File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public enum RuntimePlatform { Android }

	public static class Application
	{
		/// <summary>
		/// Fixed at Android in this stub whatever the host, unlike Unity, which reports the
		/// platform it actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(Engine.DataFolder); return Engine.DataFolder; }
		}
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static int targetFrameRate = -1;

		// Nothing is rendered: the file is a blank placeholder.
		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new byte[0]);
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		/// <summary>
		/// A plain field here, as is vSyncCount below, so setting either changes nothing, unlike
		/// Unity, where they control screen dimming and vertical sync.
		/// </summary>
		public static int sleepTimeout;
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		// Resources/<path>.* in Engine.ResourceFolder, as text; null when missing.
		public static Object Load(string path)
		{
			string folder = Path.Combine(Engine.ResourceFolder, Path.GetDirectoryName(path));
			string file = Directory.Exists(folder)
				? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}
	}
}
