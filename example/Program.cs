// The console host: plays Unity's and the phone's part. It builds the scenes (Scenes.cs), runs
// the frame loop and passes on the commands read from standard input, one a line:
//   wait S | tap NAME | key NAME | tilt X | arrows H V | pause | resume
// After each it prints the scene when it changed and every visible Text whose text changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

Console.OutputEncoding = System.Text.Encoding.UTF8;
Scenes.Register();
UnityEngine.Random.InitState(1);
string scene = null;
var shown = new Dictionary<Text, string>();
Engine.LoadScene(args.Length > 0 ? args[0] : "Splash");
Engine.Step();
Show();

string line;
while ((line = Console.ReadLine()) != null)
{
	string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (word.Length == 0 || word[0].StartsWith("#")) continue;
	Console.WriteLine("> " + line.Trim());
	switch (word[0])
	{
		case "wait": Engine.Run(Number(word[1])); break;
		case "tap":
			if (!Scenes.Tap(word[1])) Console.WriteLine("(" + word[1] + " is not showing)");
			break;
		case "key": Engine.Press(word[1]); break;
		case "tilt": Engine.Tilt(Number(word[1])); break;
		case "arrows": Engine.Axis("Horizontal", Number(word[1])); Engine.Axis("Vertical", Number(word[2])); break;
		case "pause": Engine.Pause(true); break;
		case "resume": Engine.Pause(false); break;
		default: Console.WriteLine("(unknown command)"); break;
	}
	Show();
}

float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

void Show()
{
	if (Engine.SceneName != scene)
	{
		scene = Engine.SceneName;
		shown.Clear();
		Console.WriteLine("scene " + scene);
	}
	foreach (Text label in Engine.Objects.Select(o => o.GetComponent<Text>()).ToArray())
	{
		if (label == null || !label.gameObject.activeInHierarchy || (shown.TryGetValue(label, out string old) && old == label.text)) continue;
		shown[label] = label.text;
		Console.WriteLine("label " + label.name + ": " + label.text);
	}
}
