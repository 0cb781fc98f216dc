// Stand-in for the Unity engine's input, screen, time and application services. The player sets
// the input (held keys, touches, tilt) for each frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum KeyCode { UpArrow, DownArrow, LeftArrow, RightArrow }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum ScreenOrientation { Portrait, LandscapeLeft, LandscapeRight }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Vector3 acceleration;
		public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		public static Touch[] touches = new Touch[0];
		public static int touchCount => touches.Length;
		public static bool GetKey(KeyCode key) => held.Contains(key);
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		internal static bool inFixedStep;
		// The fixed step inside FixedUpdate; one fixed step a frame, scaled by timeScale, elsewhere.
		public static float deltaTime => inFixedStep ? fixedDeltaTime : fixedDeltaTime * timeScale;
	}

	public static class Application
	{
		static string dataPath;

		// A writable per-user folder; tests may point it elsewhere.
		public static string persistentDataPath
		{
			get => Directory.CreateDirectory(dataPath ??= Path.Combine(Environment.GetFolderPath(
				Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "offroad-player")).FullName;
			set => dataPath = value;
		}

		public static void LoadLevel(string scene) => Scene.pending = scene;
	}
}
