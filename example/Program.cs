using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;

// The host: loads a level, then per stdin line holds the inputs for some frames and prints a status line.
static class Program
{
	static void Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Levels.Start(int.Parse(args[0]));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			if (words[0] == "show") { Show(line.Substring(5).Trim()); continue; }
			if (!int.TryParse(words[0], out int frames) || frames < 0) { Console.WriteLine("skipped: '" + words[0] + "' is not a frame count"); continue; }
			var keys = new List<KeyCode>();
			float mouseX = 0, mouseY = 0;
			string bad = null;
			foreach (var w in words.Skip(1))
			{
				if (w.StartsWith("MouseX=") && float.TryParse(w.Substring(7), out mouseX)) continue;
				if (w.StartsWith("MouseY=") && float.TryParse(w.Substring(7), out mouseY)) continue;
				if (Enum.TryParse(w, out KeyCode k) && !char.IsDigit(w[0])) keys.Add(k);
				else bad = bad ?? w;
			}
			if (bad != null) { Console.WriteLine("skipped: '" + bad + "' is no key name, Mouse0, Mouse1, MouseX=<v> or MouseY=<v>"); continue; }
			Input.SetFrameInput(keys, mouseX, mouseY);
			for (int i = 0; i < frames; i++) EngineHost.Frame();
			Input.SetFrameInput(new KeyCode[0], 0, 0);
			Console.WriteLine(Status());
		}
	}

	static string Status()
	{
		var s = "frame " + EngineHost.FrameCount + " level " + SceneManager.GetActiveScene().buildIndex;
		var p = (PlayerManager)UnityEngine.Object.FindObjectOfType(typeof(PlayerManager));
		if (p == null) return s + " player none";
		return s + " player " + Value(p.transform.position) + " " + p.shape + " dying " + (p.playerDeathAnim || p.isDead);
	}

	static void Show(string name)
	{
		var go = GameObject.Find(name);
		if (go == null) { Console.WriteLine("no active object named '" + name + "'"); return; }
		Console.WriteLine(name + " at " + Value(go.transform.position) + " rotation " + Value(go.transform.eulerAngles) + " active " + go.activeInHierarchy + (go.transform.parent != null ? " parent " + go.transform.parent.name + " local " + Value(go.transform.localPosition) : ""));
		foreach (var c in go.GetComponents<Component>())
		{
			var fields = new List<string>();
			if (c is Behaviour b) fields.Add("enabled " + b.enabled);
			if (c is Animator animator) fields.Add("parameters {state " + animator.GetInteger(Animator.StringToHash("state")) + ", MoveAmount " + Value(animator.GetFloat(Animator.StringToHash("MoveAmount"))) + "}");
			if (c is SkinnedMeshRenderer skin) fields.Add("blend shapes [" + string.Join(", ", Enumerable.Range(0, 4).Select(i => Value(skin.GetBlendShapeWeight(i)))) + "]");
			for (var t = c.GetType(); !IsBase(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)
						fields.Add(f.Name + " " + Value(f.GetValue(c)));
			if (fields.Count > 0) Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", fields));
		}
	}

	// The material properties the scripts set, as the material's inspector shows them.
	static readonly string[] MaterialProperties = { "_Color", "_MainTex", "_DetailAlbedoMap", "_EmissionColor", "_MotionAmount", "_SliceAmount" };

	static object Property(Material m, string name)
	{
		var table = (IDictionary)typeof(Material).GetField("properties", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m);
		return table[Shader.PropertyToID(name)];
	}

	static bool IsBase(Type t) => t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(UnityEngine.Object) || t == typeof(object);

	static string Value(object v)
	{
		switch (v)
		{
			case null: return "null";
			case Material m: return m.name + " {" + string.Join(", ", MaterialProperties.Select(p => p + " " + Value(Property(m, p))).Where(p => !p.EndsWith(" null"))) + "}";
			case PostProcessingProfile p: return p.name + " {focusDistance " + Value(p.depthOfField.settings.focusDistance) + "}";
			case ShakeTransformEventData d: return d.name + " {" + d.target + ", amplitude " + Value(d.amplitude) + ", frequency " + Value(d.frequency) + ", duration " + Value(d.duration) + "}";
			case UnityEngine.Object o: return o == null ? "null" : o.name;
			case float f: return f.ToString("0.###");
			case LayerMask l: return "mask " + l.value;
			case Vector3 p: return "(" + p.x.ToString("0.##") + ", " + p.y.ToString("0.##") + ", " + p.z.ToString("0.##") + ")";
			case string s: return s;
			case IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Select(Value)) + "]";
			default: return v.ToString();
		}
	}
}
