// Stand-in for UnityEngine's Time, Input, KeyCode, Application, Resources and Debug. The host sets
// the keys and axes (SetKey, SetAxis); key-downs last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }

		public static float realtimeSinceStartup
		{
			get { return time; }
		}
	}

	public enum KeyCode
	{
		E,
		F,
		JoystickButton0,
		JoystickButton1,
		JoystickButton2,
		JoystickButton3,
		JoystickButton4
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return pressed.Contains(key);
		}

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (down && held.Add(key))
			{
				pressed.Add(key);
			}
			if (!down)
			{
				held.Remove(key);
			}
		}

		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		internal static void EndFrame()
		{
			pressed.Clear();
		}
	}

	public static class Application
	{
		// As in Unity, the level is loaded when the current frame ends.
		public static void LoadLevel(string name)
		{
			Engine.pendingLevel = name;
		}
	}

	public static class Resources
	{
		public static void UnloadUnusedAssets()
		{
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			System.Console.WriteLine(message);
		}
	}
}
