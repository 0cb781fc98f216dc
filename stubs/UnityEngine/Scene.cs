// Stand-in for the Unity engine's player loop. The start (example/Player) registers a builder for
// each scene that makes its objects in code; Load replaces the current scene with a new one, and
// Frame runs one frame: Start, then (while time runs) FixedUpdate and one physics step, then
// Update, then OnGUI. Messages are found by name on every enabled behaviour, whatever their access.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Scene
	{
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		public static string name = "", pending;
		public static int frame;
		static bool building;
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		// Statics live on, as in the engine; the objects of the old scene go missing.
		public static void Load(string scene)
		{
			foreach (GameObject o in objects)
			{
				o.destroyed = true;
				o.components.ForEach(c => c.destroyed = true);
			}
			objects.Clear();
			Physics.Clear();
			GUI.drawn.Clear();
			name = scene;
			pending = null;
			building = true;
			try { builders[scene](); }
			finally { building = false; }
			foreach (Behaviour b in Behaviours().Where(b => b.enabled)) Send(b, "OnEnable");
		}

		public static void Frame()
		{
			for (bool any = true; any;)
			{
				any = false;
				foreach (Behaviour b in Behaviours().Where(b => b.enabled && !b.started))
				{
					b.started = any = true;
					Send(b, "Start");
				}
			}
			if (Time.timeScale > 0)
			{
				Time.inFixedStep = true;
				Run("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			Run("Update");
			Run("OnGUI");
			GUI.EndFrame();
			frame++;
			if (pending != null) Load(pending);
		}

		static List<MonoBehaviour> Behaviours() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

		static void Run(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.enabled && b.started && !b.destroyed) Send(b, message);
		}

		// Sends a message to every script on the object, as the engine sends trigger messages.
		public static void Send(GameObject target, string message, params object[] args)
		{
			foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList()) Send(b, message, args);
		}

		public static void Send(Behaviour target, string message, params object[] args)
		{
			if (building) return;
			var key = (target.GetType(), message, args.Length);
			if (!methods.TryGetValue(key, out MethodInfo method))
				methods[key] = method = key.Item1.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
			try { method?.Invoke(target, args); }
			catch (TargetInvocationException e)
			{
				Console.WriteLine($"{e.InnerException.GetType().Name} in {target.GetType().Name}.{message}: {e.InnerException.Message}");
			}
		}
	}
}
