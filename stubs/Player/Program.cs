// Stands in for Unity's player: loads the scene (Scene.cs) with the prefabs registered (Prefabs.cs),
// runs frames at 60 a second and turns the typed commands that README.md lists into touches and keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using TouchScript;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
	static List<GameObject> roots;

	static int Main()
	{
		Prefabs.Register();
		roots = Scene.Build();
		PlayerLoop.LoadScene();
		Frames(1);

		string line;
		while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			Run(words, line);
			// Frames advance only when a command runs, one after each, so time stands still while
			// input is awaited, unlike Unity's player, which runs frames on its own.
			Frames(1);
		}
		return 0;
	}

	static void Run(string[] w, string line)
	{
		GameObject target;
		switch (w[0])
		{
			case "tap":
				int offset = w.Length > 3 && IsNum(w[^2]) && IsNum(w[^1]) ? 2 : 0;
				if ((target = Active(Name(w, offset))) == null) return;
				Vector2 at = (Vector2)target.transform.position;
				if (offset > 0)
					at += new Vector2(Num(w[^2]), Num(w[^1]));
				Press(target, at);
				Frames(1);
				TouchSimulator.Release();
				break;
			case "hold":
				if ((target = Active(Name(w, 1))) == null) return;
				Press(target, target.transform.position);
				Frames(Count(Num(w[^1])));
				TouchSimulator.Release();
				break;
			case "drag":
				if ((target = Active(Name(w, 2))) == null) return;
				Vector2 from = target.transform.position, to = new Vector2(Num(w[^2]), Num(w[^1]));
				Press(target, from);
				Frames(Count(0.6f));
				for (int i = 1; i <= 10; i++)
				{
					Vector2 p = Vector2.Lerp(from, to, i / 10f);
					// Input.mousePosition is read-only in Unity; this stub lets the player set it
					// to the touch point in screen pixels.
					Input.mousePosition = ToScreen(p);
					TouchSimulator.Move(p);
					Frames(1);
				}
				TouchSimulator.Release();
				break;
			case "slide":
				if ((target = Active(Name(w, 1))) == null) return;
				Slider slider = target.GetComponent<Slider>();
				slider.value = Num(w[^1]);
				if (slider is IPointerUpHandler up)
					up.OnPointerUp(null);
				break;
			case "type":
				if ((target = Active(w[1])) == null) return;
				int start = line.IndexOf(w[1], line.IndexOf(w[0]) + w[0].Length) + w[1].Length;
				target.GetComponent<InputField>().text = start < line.Length ? line.Substring(start + 1) : string.Empty;
				break;
			case "key":
				// Unity's Input has no SetKeyDown; here only escape can be sent, and any other key
				// name is ignored without a message.
				if (w[1] == "escape")
					Input.SetKeyDown(KeyCode.Escape);
				break;
			case "wait":
				Frames(Count(Num(w[1])));
				break;
			case "show":
				Show(Name(w, 0));
				break;
			default:
				Console.WriteLine("unknown command " + line);
				break;
		}
	}

	/// <summary>Runs frames, stopping as soon as Application.Quit was called.</summary>
	static void Frames(int n)
	{
		for (int i = 0; i < n && !PlayerLoop.QuitRequested; i++)
			PlayerLoop.Step();
	}

	static int Count(float seconds) => Math.Max(1, (int)Math.Round(seconds * 60));

	static float Num(string s) => float.Parse(s, NumberStyles.Float, Inv);

	static bool IsNum(string s) => float.TryParse(s, NumberStyles.Float, Inv, out _);

	/// <summary>NAME: the words after the command and before the last `numbers` words, joined by single spaces.</summary>
	static string Name(string[] w, int numbers) => string.Join(" ", w, 1, w.Length - 1 - numbers);

	static void Press(GameObject target, Vector2 at)
	{
		Input.mousePosition = ToScreen(at);
		TouchSimulator.Press(target, at);
	}

	/// <summary>Screen pixels of a world point, the inverse of Camera.ScreenToWorldPoint.</summary>
	static Vector3 ToScreen(Vector2 p)
	{
		Camera cam = Camera.main;
		float halfH = cam.orthographicSize, halfW = halfH * cam.aspect;
		Vector3 c = cam.transform.position;
		// Unlike Camera.WorldToScreenPoint, this takes no account of the camera's rotation or of
		// perspective; it uses only its position, orthographicSize and aspect.
		return new Vector3((p.x - c.x + halfW) / (2 * halfW) * Screen.width, (p.y - c.y + halfH) / (2 * halfH) * Screen.height, 0);
	}

	static GameObject Active(string name)
	{
		List<GameObject> found = Match(name, true);
		if (found.Count == 1)
			return found[0];
		Console.WriteLine((found.Count == 0 ? "no active object " : "ambiguous ") + name);
		return null;
	}

	/// <summary>Objects whose path ends with NAME on a '/' boundary.</summary>
	static List<GameObject> Match(string name, bool activeOnly)
	{
		var found = new List<GameObject>();
		foreach (GameObject root in roots)
			Walk(root.transform, root.name, name, activeOnly, found);
		return found;
	}

	static void Walk(Transform t, string path, string name, bool activeOnly, List<GameObject> found)
	{
		if (activeOnly && !t.gameObject.activeInHierarchy)
			return;
		if (path == name || path.EndsWith("/" + name))
			found.Add(t.gameObject);
		for (int i = 0; i < t.childCount; i++)
			Walk(t.GetChild(i), path + "/" + t.GetChild(i).name, name, activeOnly, found);
	}

	static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

	static void Show(string name)
	{
		List<GameObject> found = Match(name, false);
		if (found.Count > 1)
			found = found.FindAll(g => g.activeInHierarchy);
		if (found.Count != 1)
		{
			Console.WriteLine((found.Count == 0 ? "no object " : "ambiguous ") + name);
			return;
		}
		GameObject go = found[0];
		string s = PathOf(go.transform) + (go.activeInHierarchy ? " active" : " inactive");
		Text text = go.GetComponent<Text>();
		if (text != null)
			s += " Text=\"" + text.text + "\"";
		Slider slider = go.GetComponent<Slider>();
		if (slider != null)
			s += " Slider=" + slider.value.ToString(Inv);
		InputField input = go.GetComponent<InputField>();
		if (input != null)
			s += " InputField=\"" + input.text + "\"";
		Torvotor.Percussion.GUI.UIStateButton state = go.GetComponent<Torvotor.Percussion.GUI.UIStateButton>();
		if (state != null)
			s += " IsActive=" + (state.IsActive ? "true" : "false");
		Console.WriteLine(s);
	}
}
