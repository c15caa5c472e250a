// Stands in for UnityEngine's small services: Debug (console), Input (nothing pressed), Screen, Time (advanced by
// the frame step), Caching, QualitySettings, the attributes and the enums the scripts name.
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always true in this stub; Unity reports whether the player is a development build.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	// No touch screen and no keyboard: nothing is ever pressed.
	public static class Input
	{
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 1280 by 720 here; Unity reports the actual screen or window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		internal static double now;
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		public static float time { get { return (float)now; } }
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	// No device here: a vibration is only logged.
	public static class Handheld
	{
		public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		/// <summary>
		/// Always false, so nothing is ever reported as cached; Unity checks its download cache.
		/// </summary>
		public static bool IsVersionCached(string url, int version) { return false; }
	}

	// The quality levels the scripts name (ConfigUI).
	public static class QualitySettings
	{
		public static string[] names { get { return new string[] { "Low", "Middle", "High" }; } }
		/// <summary>
		/// Does nothing in this stub; Unity switches to that quality level.
		/// </summary>
		public static void SetQualityLevel(int index) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum KeyCode { None = 0, Escape = 27 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}
}
