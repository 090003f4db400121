// The start: a console program that plays the engine's part for the game's scripts. It creates a GameObject for
// each behaviour named on the command line, sets the public fields given as Type.field=value, runs the frame loop
// for the frames asked and prints the log (Debug.Log and scene loads) as it goes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = 1;
		List<string> behaviours = new List<string>();
		List<string> settings = new List<string>();
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--frames" && i + 1 < args.Length) frames = int.Parse(args[++i], CultureInfo.InvariantCulture);
			else if (args[i] == "--server" && i + 1 < args.Length) Environment.SetEnvironmentVariable("GAME_SERVER", args[++i]);
			else if (args[i].Contains("=")) settings.Add(args[i]);
			else behaviours.Add(args[i]);
		}
		if (behaviours.Count == 0)
		{
			System.Console.Error.WriteLine("usage: UnityPlayer <Behaviour> [Type.field=value ...] [--frames N] [--server host:port]");
			return 2;
		}

		Assembly game = Assembly.Load("Gun");
		Dictionary<string, Component> created = new Dictionary<string, Component>();
		foreach (string name in behaviours)
		{
			Type type = game.GetType(name);
			if (type == null || !typeof(Component).IsAssignableFrom(type))
			{
				System.Console.Error.WriteLine("no behaviour named " + name);
				return 2;
			}
			// The object is made inactive first, so the fields are set before Awake and OnEnable run.
			GameObject go = new GameObject(name);
			go.SetActive(false);
			created[name] = go.AddComponent(type);
		}
		foreach (string setting in settings)
		{
			int eq = setting.IndexOf('='), dot = setting.LastIndexOf('.', eq);
			string typeName = dot < 0 ? "" : setting.Substring(0, dot);
			string field = setting.Substring(dot + 1, eq - dot - 1), text = setting.Substring(eq + 1);
			if (!created.TryGetValue(typeName, out Component target))
			{
				System.Console.Error.WriteLine("no behaviour named " + typeName + " for " + setting);
				return 2;
			}
			FieldInfo f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public);
			if (f == null)
			{
				System.Console.Error.WriteLine("no public field " + field + " on " + typeName);
				return 2;
			}
			f.SetValue(target, Parse(text, f.FieldType));
		}
		foreach (Component c in created.Values) c.gameObject.SetActive(true);

		for (int i = 0; i < frames && !Application.quitRequested; i++) EngineLoop.Frame();
		PlayerPrefs.Save();
		return 0;
	}

	static object Parse(string text, Type type)
	{
		if (type == typeof(string)) return text;
		if (type.IsEnum) return Enum.Parse(type, text);
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}
}
