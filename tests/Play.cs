using System;
using System.IO;
using System.Linq;
using UnityEngine;

// Starts the player's scenes as a player would, each on a new data folder, and reads what they hold.
static class Play
{
	public static StringWriter Output;

	// With a seed, the first start's settings are changed by it and saved before the scene starts.
	public static void Start(string scene, Action seed = null)
	{
		NewDataFolder();
		Console.SetOut(Output = new StringWriter());
		Time.timeScale = 1;
		Input.held.Clear();
		Input.acceleration = Vector3.zero;
		Vehicle_Control.rotat = 1;
		Vehicle_Control.air_time = 0;
		Vehicle_Control.pedal = 0;
		MenuManager.cur_car = 1;
		if (seed != null)
		{
			MenuManager.sound_state = MenuManager.music_state = true;
			MenuManager.load_settings();
			seed();
			MenuManager.save_set();
		}
		Player.Start(scene);
	}

	public static string NewDataFolder() => Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "player-" + Path.GetRandomFileName());

	// The driving world after the tutorial.
	public static void Game(Action seed = null) => Start("game", () => { Global.tutorial = 0; seed?.Invoke(); });

	public static void Run(params string[] commands)
	{
		foreach (string command in commands) Player.Run(command);
	}

	public static Transform Obj(string name) => Scene.objects.First(o => o.name == name).transform;
	public static T Get<T>(string name) where T : Component => Obj(name).GetComponent<T>();
	public static float Y(string name) => Obj(name).localPosition.y;
	public static string Texture(string name) => Get<UITexture>(name).mainTexture?.name;
	public static string[] Settings => File.ReadAllLines(Application.persistentDataPath + "/settings.set");
	public static bool Drawn(string item) => GUI.drawn.Contains(item);
	public static int Printed(string line) => Output.ToString().Split('\n').Count(l => l.Trim() == line);
	public static Vehicle_Control Car => Vehicle_Control.car.GetComponent<Vehicle_Control>();
	public static Wheel_Collider[] Wheels => new[] { Car.wheel_fl, Car.wheel_fr, Car.wheel_rl, Car.wheel_rr };
}
