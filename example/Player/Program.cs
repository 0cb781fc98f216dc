// The start: does the engine's part for the game scripts. It builds the named scene, runs the
// frame loop and takes the player's input as typed commands, one a line, until the input ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Player
{
	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "menu");
		for (string line; (line = Console.ReadLine()) != null;) Run(line);
	}

	public static void Start(string scene)
	{
		Scenes.Register();
		Console.WriteLine($"settings in {Application.persistentDataPath}");
		// The game scene is entered from the menu, which has loaded the settings by then.
		if (scene == "game")
		{
			MenuManager.sound_state = MenuManager.music_state = true;
			MenuManager.load_settings();
		}
		Scene.Load(scene);
		Scene.Frame();
	}

	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	public static void Run(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		switch (w[0])
		{
			case "click":
				GUI.click = line.Substring(line.IndexOf(' ') + 1).Trim();
				Scene.Frame();
				break;
			case "frames":
				Frames(int.Parse(w[1]));
				break;
			case "key":
				var key = Enum.Parse<KeyCode>(w[1]);
				Input.held.Add(key);
				Frames(int.Parse(w[2]));
				Input.held.Remove(key);
				break;
			case "touch":
				Touch(F(w[1]), F(w[2]), w.Length > 4 ? F(w[3]) : F(w[1]), w.Length > 4 ? F(w[4]) : F(w[2]), int.Parse(w[w.Length - 1]));
				break;
			case "tilt":
				Input.acceleration = new Vector3(F(w[1]), F(w[2]), 0);
				break;
			case "show":
				Show(w.Length > 1 ? w[1] : "");
				break;
			default:
				Button(w[0]);
				break;
		}
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) Scene.Frame();
	}

	// A UI button calls that public method on the scene's scripts, as NGUI buttons call their targets.
	static void Button(string method)
	{
		var (target, button) = Scene.objects.SelectMany(o => o.GetComponents<MonoBehaviour>())
			.Select(b => (b, m: b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes)))
			.FirstOrDefault(t => t.m != null && t.m.DeclaringType != typeof(object));
		if (button == null)
		{
			Console.WriteLine($"no button or command '{method}'");
			return;
		}
		button.Invoke(target, null);
		Scene.Frame();
	}

	// A finger down at (x, y), moving to (x2, y2) over n frames, then lifted.
	static void Touch(float x, float y, float x2, float y2, int n)
	{
		for (int i = 0; i <= n; i++)
		{
			float k = n > 1 ? Math.Min(i, n - 1) / (float)(n - 1) : 1;
			var phase = i == 0 ? TouchPhase.Began : i == n ? TouchPhase.Ended : x != x2 || y != y2 ? TouchPhase.Moved : TouchPhase.Stationary;
			Input.touches = new[] { new UnityEngine.Touch { fingerId = 0, phase = phase, position = new Vector2(x + (x2 - x) * k, y + (y2 - y) * k) } };
			Scene.Frame();
		}
		Input.touches = new UnityEngine.Touch[0];
	}

	static void Show(string word)
	{
		foreach (GameObject o in Scene.objects.Where(o => o.name.Contains(word)))
		{
			Transform t = o.transform;
			var parts = new List<string>();
			foreach (Component c in o.GetComponents<Component>())
			{
				string state = c switch
				{
					Rigidbody r => $"body velocity {r.velocity} kinematic {r.isKinematic}",
					UILabel l => $"label \"{l.text}\"",
					UnityEngine.UI.Text x => $"text \"{x.text}\"",
					UITexture u => $"widget {(u.enabled ? "on" : "off")} texture {u.mainTexture?.name ?? "none"} colour {u.color}",
					Renderer r => $"renderer {(r.enabled ? "on" : "off")}" + (r.material != null ? $" alpha {r.material.color.a:0.00}" : ""),
					AudioSource a => $"sound {(a.isPlaying ? "playing" : "stopped")} pitch {a.pitch:0.00}",
					GUIText g => $"guitext \"{g.text}\"",
					MonoBehaviour b => $"{b.GetType().Name} {(b.enabled ? "on" : "off")}",
					_ => null,
				};
				if (state != null) parts.Add(state);
			}
			Console.WriteLine($"{o.name} at {t.position} angles {t.eulerAngles}" + (parts.Count > 0 ? ": " + string.Join("; ", parts) : ""));
		}
		foreach (string drawn in GUI.drawn) Console.WriteLine("gui " + drawn);
		Console.WriteLine($"scene {Scene.name}, frame {Scene.frame}, time scale {Time.timeScale}, screen {Screen.orientation}");
	}
}
