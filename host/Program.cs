// The host: plays the engine's part for the game's scripts. It registers the scene and prefab maps, loads the first scene
// `logo`, runs frames in real time and stands in for the screen and the touch with typed lines:
//   click <object>            NGUI's OnClick to that object (a path a/b/c picks among objects of one name, c#2 the second)
//   type <object> <text>      an input's text
//   drag <object> <dx> <dy>   a finger down on that object, moved by (dx, dy), and up (a list's rows: pulled up by dy)
//   press <Component> k=v ... a piece only a scene would hold, with its inspector values: a button is clicked and
//                             dropped, any other piece (ChatTest with its view) stays in the scene
//   wait <seconds>            let the game run before the next line
//   show                      the active labels, inputs and buttons (checkboxes: checked or not), with their text
//   quit
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using StandIn;
using UnityEngine;

public static class Program
{
	const float FrameTime = 1f / 30f;

	public static int Main(string[] args)
	{
		StandIn.Activity.Install();
		Prefabs.Register();
		Engine.SceneLoader = (name, additive) =>
		{
			Console.WriteLine("[scene] " + name + (additive ? " (additive)" : ""));
			Scenes.Load(name, additive);
		};
		Application.LoadLevel("logo");

		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				lines.Add(line);
			lines.Add("quit");
		}) { IsBackground = true }.Start();

		Stopwatch clock = Stopwatch.StartNew();
		double next = 0, resume = 0;
		while (true)
		{
			Engine.Step(FrameTime);
			next += FrameTime;
			string command;
			if (clock.Elapsed.TotalSeconds >= resume && lines.TryTake(out command))
			{
				if (command.Trim() == "quit")
					break;
				resume = clock.Elapsed.TotalSeconds + Run(command.Trim());
			}
			double wait = next - clock.Elapsed.TotalSeconds;
			if (wait > 0)
				Thread.Sleep(TimeSpan.FromSeconds(wait));
		}
		return 0;
	}

	// Runs one typed line; returns the seconds to let the game run before the next one.
	public static float Run(string command)
	{
		string[] words = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return 0;
		Console.WriteLine("> " + command);
		switch (words[0])
		{
			case "wait":
				return float.Parse(words[1]);
			case "show":
				Show();
				return 0;
			case "click":
				GameObject target = Find(words[1]);
				if (target == null)
					Console.WriteLine("no active object " + words[1]);
				else if (!UICamera.Click(target))
					Console.WriteLine("the touch did not reach " + words[1]);
				return 0;
			case "type":
				GameObject field = Find(words[1]);
				UIInput input = field == null ? null : field.GetComponent<UIInput>();
				if (input == null)
					Console.WriteLine("no input " + words[1]);
				else
					input.text = words.Length > 2 ? words[2] : string.Empty;
				return 0;
			case "press":
				Press(command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
				return 0;
			case "drag":
				GameObject dragged = Find(words[1]);
				string[] delta = words.Length > 2 ? words[2].Split(' ') : new string[0];
				if (dragged == null || delta.Length != 2)
					Console.WriteLine("drag <object> <dx> <dy>");
				else if (!UICamera.Press(dragged, true))
					Console.WriteLine("the touch did not reach " + words[1]);
				else
				{
					UICamera.Drag(dragged, new Vector2(float.Parse(delta[0]), float.Parse(delta[1])));
					UICamera.Press(dragged, false);
				}
				return 0;
		}
		Console.WriteLine("commands: click, type, drag, press, wait, show, quit");
		return 0;
	}

	// The active object of that name; "a/b" takes the one whose parent is named a; "b#2" the second such object.
	public static GameObject Find(string path)
	{
		int hash = path.LastIndexOf('#'), n;
		if (hash < 0 || !int.TryParse(path.Substring(hash + 1), out n))
			n = 1;
		else
			path = path.Substring(0, hash);
		string[] names = path.Split('/');
		foreach (GameObject go in (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
		{
			Transform t = go.transform;
			int i = names.Length - 1;
			while (i >= 0 && t != null && t.name == names[i])
			{
				t = t.parent;
				i--;
			}
			if (i < 0 && --n == 0)
				return go;
		}
		return null;
	}

	static void Show()
	{
		foreach (UILabel label in (UILabel[])UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
			if (!string.IsNullOrEmpty(label.text))
				Console.WriteLine("label  " + PathOf(label.transform) + ": " + label.text.Replace("\n", " / "));
		foreach (UISysFontLabel label in (UISysFontLabel[])UnityEngine.Object.FindObjectsOfType(typeof(UISysFontLabel)))
			if (!string.IsNullOrEmpty(label.Text))
				Console.WriteLine("label  " + PathOf(label.transform) + ": " + label.Text);
		foreach (UIInput input in (UIInput[])UnityEngine.Object.FindObjectsOfType(typeof(UIInput)))
			Console.WriteLine("input  " + PathOf(input.transform) + ": " + input.text);
		foreach (MonoBehaviour behaviour in (MonoBehaviour[])UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
			if (IsButton(behaviour))
				Console.WriteLine("button " + PathOf(behaviour.transform) + " (" + behaviour.GetType().Name + (behaviour is UICheckbox && ((UICheckbox)behaviour).isChecked ? ", checked" : "") + ")");
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	static bool IsButton(Component component)
	{
		return component.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
	}

	// press <Component> field=value ...: a piece as a scene holds it; a button then gets its click and goes.
	static void Press(string[] words)
	{
		Component component = Scenes.Held(words[1]);
		if (component == null)
			return;
		Type type = component.GetType();
		for (int i = 2; i < words.Length; i++)
		{
			string[] pair = words[i].Split(new[] { '=' }, 2);
			FieldInfo info = type.GetField(pair[0]);
			if (info == null)
				Console.WriteLine("no field " + pair[0]);
			else
				info.SetValue(component, info.FieldType.IsEnum ? Enum.Parse(info.FieldType, pair[1]) : Convert.ChangeType(pair[1], info.FieldType));
		}
		if (!IsButton(component))
			return;
		UICamera.Click(component.gameObject);
		UnityEngine.Object.Destroy(component.gameObject);
	}
}
