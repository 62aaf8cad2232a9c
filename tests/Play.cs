using System;
using System.IO;
using UnityEngine;

// Drives the example's levels: load, hold inputs for some frames, look objects up.
static class Play
{
	public static void Level(int i) => Levels.Start(i);

	public static void Frames(int n, params KeyCode[] held) => Mouse(n, 0, 0, held);

	public static void Mouse(int n, float x, float y, params KeyCode[] held)
	{
		Input.SetFrameInput(held, x, y);
		for (int i = 0; i < n; i++) EngineHost.Frame();
		Input.SetFrameInput(new KeyCode[0], 0, 0);
	}

	// Runs frames until the condition holds; false when it never does within max frames.
	public static bool Until(Func<bool> condition, int max)
	{
		for (int i = 0; i < max; i++)
		{
			if (condition()) return true;
			Frames(1);
		}
		return condition();
	}

	// Collects what the stand-in prints (logs, sounds, level loads) from now on.
	public static StringWriter Output()
	{
		var output = new StringWriter();
		System.Console.SetOut(output);
		return output;
	}

	public static GameObject Find(string name) => GameObject.Find(name);

	public static T Get<T>(string objectName) where T : Component => Find(objectName).GetComponent<T>();
}
