// The scenes' objects, built in code as the scene files would hold them: each script on its object,
// its public fields pointing at plain objects named after the field, and the values a scene gives.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	// Menu cars 1-5 carry these car ids: the ids whose upgrade rows and lift heights match.
	public static readonly int[] CarIds = { 4, 1, 3, 2, 5 };
	public static readonly Vector3 Spawn = new Vector3(-1270, 40, 1433);
	// The wheels hang from an axle object this high in the body, and the body rests this far below
	// the spawn point's ground, with its wheels' centres at the radius above it.
	const float AxleHeight = 0.7f;
	static readonly float Ground = Spawn.y + AxleHeight - 0.4f;
	static readonly Dictionary<string, object> made = new Dictionary<string, object>();

	public static void Register()
	{
		Scene.builders["menu"] = Menu;
		Scene.builders["game"] = Game;
		Scene.builders["test"] = TestRig;
	}

	static GameObject Obj(string name, Vector3 position, Transform parent = null)
	{
		var o = new GameObject(name, parent);
		o.transform.localPosition = position;
		return o;
	}

	static BoxCollider Box(GameObject o, Vector3 center, Vector3 size, bool trigger = false)
	{
		var box = o.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static T Off<T>(T behaviour) where T : Behaviour
	{
		behaviour.enabled = false;
		return behaviour;
	}

	// Points every empty field of the script's UI, texture, sound and material types at a plain
	// object named after the field, one per name in a scene.
	static void Wire(MonoBehaviour script)
	{
		foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			if (!IsPart(t)) continue;
			if (f.FieldType.IsArray)
			{
				var items = (Array)f.GetValue(script);
				for (int i = 0; i < items.Length; i++) items.SetValue(items.GetValue(i) ?? Part(t, f.Name + i), i);
			}
			else if (f.GetValue(script) == null) f.SetValue(script, Part(t, f.Name));
		}
	}

	static bool IsPart(Type t) => t == typeof(Texture) || t == typeof(Material) || t == typeof(Transform)
		|| typeof(Behaviour).IsAssignableFrom(t) && t.Assembly == typeof(GameObject).Assembly || t == typeof(MeshRenderer);

	static object Part(Type t, string name)
	{
		if (made.TryGetValue(name, out object part)) return part;
		if (t == typeof(Texture)) part = new Texture(name);
		else if (t == typeof(Material))
		{
			var renderer = Obj(name, Vector3.zero).AddComponent<MeshRenderer>();
			part = renderer.material = new Material { name = name };
		}
		else
		{
			var o = Obj(name, Vector3.zero);
			part = t == typeof(Transform) ? o.transform : typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(t).Invoke(o, null);
		}
		return made[name] = part;
	}

	static GameObject Camera()
	{
		var camera = Obj("camera", new Vector3(0, 2.5f, -7));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		return camera;
	}

	// Four wheels, six on car id 5, their axles around the centre of mass: zero in the menu, where
	// Vehicle_Show sets it, and where Vehicle_Control sets it in the game.
	static readonly float[] MassZ = { 0, -0.8f, -1, -1.2f, -0.5f, -1 };

	static IEnumerable<(string name, Vector3 at)> WheelPlaces(int id, float z)
	{
		yield return ("wheel_fl", new Vector3(-0.9f, 0, z - 1.2f));
		yield return ("wheel_fr", new Vector3(0.9f, 0, z - 1.2f));
		yield return ("wheel_rl", new Vector3(-0.9f, 0, z + 1.4f));
		yield return ("wheel_rr", new Vector3(0.9f, 0, z + 1.4f));
		if (id != 5) yield break;
		yield return ("wheel_rl2", new Vector3(-0.9f, 0, z + 0.5f));
		yield return ("wheel_rr2", new Vector3(0.9f, 0, z + 0.5f));
	}

	// The velocity changes the wheels push are scaled by their loads, so the loads add up to the
	// body's mass (1) at rest with each spring at half travel, and stay below 2 fully compressed.
	static float Spring(int id) => id == 5 ? 4.9f * 4 / 6 : 4.9f;
	const float Damper = 500;

	static void SetField(object target, string field, object value) => target.GetType().GetField(field).SetValue(target, value);

	static void Menu()
	{
		made.Clear();
		Obj("global", Vector3.zero).AddComponent<Global>();
		var turntable = Obj("turntable", Vector3.zero);
		turntable.AddComponent<RotateTurntable>().rotation = 0.3f;
		Box(Obj("turntable_floor", Vector3.zero, turntable.transform), new Vector3(0, -0.5f, 0), new Vector3(8, 1, 8));
		Camera().AddComponent<CameraRot>().selectTargetObject = turntable.transform;
		var menu = Obj("menu", Vector3.zero).AddComponent<MenuManager>();
		for (int i = 0; i < 5; i++)
		{
			int id = CarIds[i];
			var car = Obj("car" + (i + 1), new Vector3(0, 0.4f - AxleHeight, 10000), turntable.transform);
			car.AddComponent<Rigidbody>().isKinematic = true;
			var show = Off(car.AddComponent<Vehicle_Show>());
			show.CarId = id;
			var axle = Obj($"car{i + 1}_axle", new Vector3(0, AxleHeight, 0), car.transform).transform;
			foreach (var (name, at) in WheelPlaces(id, 0))
			{
				var wheel = Off(Obj($"car{i + 1}_{name}", at, axle).AddComponent<Wheel_Show>());
				// Wheel_Show pushes no velocity changes, so the showroom takes stiffer springs.
				wheel.spring = 4 * Spring(id);
				wheel.damper = Damper;
				wheel.suspension_start = 0.25f;
				wheel.suspension_distance = 0.5f;
				wheel.radius = 0.4f;
				SetField(show, name, wheel);
			}
			SetField(menu, "car" + (i + 1), car.transform);
		}
		Wire(menu);
		foreach (string hidden in new[] { "menu_settings", "upgrade_main", "upgrade_engine", "upgrade_lift", "upgrade_tires", "car_lock" })
			((Transform)made[hidden]).localPosition = new Vector3(0, 10000, 0);
	}

	static void TestRig()
	{
		made.Clear();
		Camera().transform.position = new Vector3(-1285, 42.5f, 1468);
		var car = Obj("car", Vector3.zero);
		car.AddComponent<Rigidbody>().isKinematic = true;
		car.AddComponent<Test>();
	}

	// Stock power and top revolutions of each car id (1-5); upgrades raise them in Vehicle_Control.
	static readonly int[] Power = { 0, 250, 350, 450, 170, 900 };
	static readonly float[] MaxRpm = { 0, 6000, 6500, 6000, 6000, 7000 };

	static void Game()
	{
		made.Clear();
		Obj("global", Vector3.zero).AddComponent<Global>();
		Camera();
		Box(Obj("ground", new Vector3(-1400, Ground, 2500)), new Vector3(0, -1, 0), new Vector3(3200, 2, 5400));
		var lockers = Obj("lockers", Vector3.zero).AddComponent<Lockers>();
		for (int i = 0; i < 5; i++) SetField(lockers, "car" + (i + 1), GameCar(i + 1, CarIds[i]));
		for (int r = 0; r < 20; r++)
		{
			var race = Obj("race" + (r + 1), new Vector3(Spawn.x + 30 * (r - 10), -10000, Spawn.z + 60));
			for (int c = 0; c < 4; c++)
			{
				// Lockers puts the car 2 above a checkpoint to start and 3 above to reset.
				var check = Obj($"race{r + 1}_check{c}", new Vector3(0, Ground - 2.2f, -60 * c), race.transform);
				check.tag = "check" + c;
				Box(check, new Vector3(0, 4, 0), new Vector3(16, 8, 4), true);
			}
			lockers.race_transform[r] = race.transform;
		}
		Wire(lockers);
		foreach (string hidden in new[] { "races", "race_compl", "tutorial_dialog1", "tutorial_dialog2", "tutorial_dialog3", "tutorial_dialog4" })
			((Transform)made[hidden]).localPosition = new Vector3(0, 10000, 0);
		lockers.ui_level_lock[0].enabled = false;
		((Transform)made["gyro"]).localPosition = new Vector3(0, -350, 0);
		((Transform)made["accelerate_tr"]).localPosition = ((Transform)made["brake_tr"]).localPosition = new Vector3(10000, 0, 0);
		var fps = Obj("fps", Vector3.zero);
		fps.AddComponent<GUIText>();
		fps.AddComponent<FrameRateCounter>();
	}

	// A car parked out of the way until Lockers picks it.
	static Transform GameCar(int number, int id)
	{
		string n = "car" + number;
		var car = Obj(n, new Vector3(Spawn.x + 20 * number, -500, Spawn.z));
		car.AddComponent<Rigidbody>().isKinematic = true;
		var body = Box(car, new Vector3(0, AxleHeight + 0.6f, 0), new Vector3(1.6f, 0.8f, 4.2f));
		var control = Off(car.AddComponent<Vehicle_Control>());
		control.car_id = id;
		control.gear = new[] { 20f, 13, 9.5f, 7.5f, 6, 5, 20, 20 };
		control.gear_nr = 7;
		control.power = Power[id];
		control.max_rpm = MaxRpm[id];
		control.steer = 20;
		control.brake = 10;
		var axle = Obj(n + "_axle", new Vector3(0, AxleHeight, 0), car.transform).transform;
		foreach (var (name, at) in WheelPlaces(id, MassZ[id]))
		{
			var wheel = Obj($"{n}_{name}", at, axle);
			Box(wheel, Vector3.zero, new Vector3(0.3f, 0.8f, 0.8f), true);
			var collider = Off(wheel.AddComponent<Wheel_Collider>());
			collider.spring = Spring(id);
			collider.damper = Damper;
			collider.suspension_start = 0.25f;
			collider.suspension_distance = 0.5f;
			collider.radius = 0.4f;
			// A velocity change each step: 0.025 of the load is a grip of about 1.25 g.
			collider.lateral_grip = 0.025f;
			collider.longitudional_grip = 1;
			collider.col = body;
			// A wheel's spin changes by force / (radius * wheel_weight * 9.81) each step.
			collider.wheel_weight = 2;
			SetField(control, name, collider);
		}
		foreach (string light in new[] { "brake_left", "brake_right", "reverse_left", "reverse_right" })
		{
			var lamp = Obj($"{n}_{light}", Vector3.zero, car.transform).AddComponent<MeshRenderer>();
			lamp.enabled = false;
			SetField(control, light, lamp);
		}
		control.engine_sound = Off(Obj(n + "_engine_sound", Vector3.zero, car.transform).AddComponent<AudioSource>());
		var checkpoint = car.AddComponent<Checkpoint>();
		checkpoint.direction_arrow = Obj(n + "_arrow", new Vector3(0, 2, 0), car.transform).transform;
		Obj(n + "_arrow_mesh", Vector3.zero, checkpoint.direction_arrow).AddComponent<MeshRenderer>();
		checkpoint.checkpoint_sound = Obj(n + "_checkpoint_sound", Vector3.zero, car.transform).AddComponent<AudioSource>();
		Wire(control);
		return car.transform;
	}
}
