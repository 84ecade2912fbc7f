/*
 * Builds the fixture shared by every test class, plus helpers to find objects, read labels, reach
 * private members by reflection and place walls. The constructor registers the scenes, resets the
 * engine into a new temp folder, seeds Random with 1 and reloads the script data before taking
 * over Console.Out; Dispose gives the console back and deletes the folder. Parallel runs are
 * turned off for the assembly because the engine and the console are static and shared.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the engine afresh in a folder of its own, with the example's scenes, a fixed
// seed and the console captured.
public abstract class Play : IDisposable
{
	protected readonly string data = Directory.CreateTempSubdirectory("runner-test").FullName;
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected Play()
	{
		Scenes.Register();
		Engine.Reset(data);
		UnityEngine.Random.InitState(1);
		ScriptsManager.ForceInit();
		Console.SetOut(output);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Directory.Delete(data, true);
	}

	protected string Output { get { return output.ToString(); } }
	/// <summary>
	/// Counts output lines that begin with text, so a message printed twice counts 2.
	/// </summary>
	protected int Count(string text) { return Output.Split('\n').Count(l => l.StartsWith(text)); }

	protected static void Load(string scene)
	{
		Engine.LoadScene(scene);
		// One step after loading, so the scene's objects have run a frame before a test reads
		// them.
		Engine.Step();
	}

	/// <summary>
	/// First throws when no object has the name, so a missing object fails the test at once.
	/// </summary>
	protected static GameObject Named(string name) { return Engine.Objects.First(o => o.name == name); }
	protected static string Label(string name) { return Named(name).GetComponent<Text>().text; }
	protected static T Tagged<T>(string tag) where T : Component { return GameObject.FindGameObjectWithTag(tag).GetComponent<T>(); }
	protected static PlayerController Player() { return Tagged<PlayerController>("Player"); }
	protected static EnemyController[] Rivals()
	{
		return Engine.Objects.Where(o => o.tag == "Enemy").Select(o => o.GetComponent<EnemyController>()).ToArray();
	}

	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	/// <summary>
	/// Searches public and non-public instance fields of the runtime type; private fields declared
	/// on a base class are not found, and an unknown name gives null, which throws on use.
	/// </summary>
	protected static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, Any).GetValue(o); }
	protected static void Set(object o, string field, object value) { o.GetType().GetField(field, Any).SetValue(o, value); }
	protected static object Call(object o, string method, params object[] args)
	{
		// Rethrows the exception raised inside the called method, so a test sees it rather than
		// the reflection wrapper.
		try { return o.GetType().GetMethod(method, Any).Invoke(o, args); }
		catch (TargetInvocationException e) { throw e.InnerException; }
	}

	protected static GameObject Box(string tag, Vector3 position, Vector3 size, bool trigger = false)
	{
		GameObject go = new GameObject(tag);
		go.tag = tag;
		go.transform.position = position;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		// The centre is raised by half the height, so the bottom sits at position.y: with size.y 2
		// at y 0 the box spans 0 to 2.
		box.center = new Vector3(0f, size.y / 2f, 0f);
		box.isTrigger = trigger;
		return go;
	}

	// Tilts the runner into the clear lane right of the obstacles and runs on.
	protected static void Lane(float seconds)
	{
		// Steering right lasts one second, then the rest of the given seconds run straight.
		Engine.Tilt(0.4f);
		Engine.Run(1f);
		Engine.Tilt(0f);
		Engine.Run(seconds - 1f);
	}

	// A wall across the runner's way; runs until the result panel shows.
	protected static void Crash()
	{
		// The wall is 40 wide, 4 tall and 1.5 ahead, so the runner can neither steer nor jump past
		// it; the loop stops after 300 frames even if the panel never shows.
		Box("Wall", Player().transform.position + new Vector3(0f, 0f, 1.5f), new Vector3(40f, 4f, 0.5f));
		for (int i = 0; i < 300 && !Named("result").activeSelf; i++) Engine.Step();
	}
}
