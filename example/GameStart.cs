using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The start: does the Unity player's part. It builds the scenes, loads the saved game and MAINMENU, runs frames and
// carries out the command script, printing what changed on screen after each command.
public class GameStart
{
	readonly Action<string> output;
	readonly Dictionary<Text, string> shownTexts = new Dictionary<Text, string>();

	public GameStart(Action<string> output)
	{
		this.output = output;
		Engine.Reset();
		StandInLog.Reported += line => output("call " + line);
		Scenes.ResetGameStatics();
		Scenes.Loaded = name =>
		{
			shownTexts.Clear();
			output("scene " + name);
		};
		Scenes.Register();
		// The DISPATCHER scene's part: the saved game is loaded before the menu opens.
		GameData.load();
		Application.LoadLevel((int)GameScenes.MAINMENU);
		Engine.Frame();
		Report();
	}

	public void Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return;
		}
		output("> " + line);
		string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		string arg1 = words.Length > 1 ? words[1] : null;
		string arg2 = words.Length > 2 ? words[2] : null;
		switch (words[0])
		{
			case "frames":
				Engine.Frames(int.Parse(arg1));
				break;
			case "seconds":
				Engine.Frames((int)Math.Round(float.Parse(arg1, CultureInfo.InvariantCulture) / Engine.frameTime));
				break;
			case "click":
				Click(arg1, arg2);
				Engine.Frame();
				break;
			case "set":
				Set(arg1, arg2);
				Engine.Frame();
				break;
			case "key":
				Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), arg1), arg2 == "down");
				Engine.Frame();
				break;
			case "tilt":
				Input.SetAcceleration(new Vector3(float.Parse(arg1, CultureInfo.InvariantCulture), 0, 0));
				Engine.Frame();
				break;
			case "pause":
				Engine.ApplicationPause(true);
				Engine.Frame();
				break;
			case "resume":
				Engine.ApplicationPause(false);
				Engine.Frame();
				break;
			case "print":
				Print(arg1);
				break;
			case "peer":
				GPGMultiplayer.PeerSend(line.Substring(5).Trim());
				Engine.Frame();
				break;
			default:
				throw new ArgumentException("unknown command: " + line);
		}
		Report();
	}

	void Click(string objectName, string rest)
	{
		string[] parts = rest.Split(new[] { ' ' }, 2);
		string[] target = parts[0].Split('.');
		string arg = parts.Length > 1 ? parts[1].Trim() : null;
		GameObject go = Scenes.FindInScene(objectName);
		if (go == null || !go.activeInHierarchy)
		{
			throw new ArgumentException("no active object " + objectName);
		}
		Component component = go.GetComponent(target[0]);
		if (component == null)
		{
			throw new ArgumentException(objectName + " has no " + target[0]);
		}
		foreach (MethodInfo method in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
		{
			ParameterInfo[] ps = method.GetParameters();
			if (method.Name != target[1] || ps.Length != (arg == null ? 0 : 1))
			{
				continue;
			}
			object[] args = new object[ps.Length];
			if (ps.Length == 1)
			{
				Type t = ps[0].ParameterType;
				if (t == typeof(int) && int.TryParse(arg, out int i)) args[0] = i;
				else if (t == typeof(string)) args[0] = arg;
				else if (t == typeof(GameObject)) args[0] = Scenes.FindInScene(arg);
				else continue;
			}
			method.Invoke(component, args);
			return;
		}
		MethodInfo withObject = component.GetType().GetMethod(target[1], new[] { typeof(GameObject) });
		if (arg == null && withObject != null)
		{
			withObject.Invoke(component, new object[] { null });
			return;
		}
		throw new ArgumentException("no method " + rest);
	}

	void Set(string objectName, string value)
	{
		GameObject go = Scenes.FindInScene(objectName);
		Slider slider = go.GetComponent<Slider>();
		if (slider != null)
		{
			slider.value = float.Parse(value, CultureInfo.InvariantCulture);
			return;
		}
		go.GetComponent<Toggle>().isOn = bool.Parse(value);
	}

	void Print(string name)
	{
		int dot = name.LastIndexOf('.');
		Type type = typeof(GameData).Assembly.GetType(name.Substring(0, dot));
		FieldInfo field = type.GetField(name.Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
		output(name + " = " + Convert.ToString(field.GetValue(null), CultureInfo.InvariantCulture));
	}

	// What changed on screen: the texts of active objects.
	void Report()
	{
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			if (!text.gameObject.activeInHierarchy)
			{
				continue;
			}
			string value = text.text ?? string.Empty;
			if (!shownTexts.TryGetValue(text, out string old) || old != value)
			{
				shownTexts[text] = value;
				if (value.Length > 0 || old != null)
				{
					output("text " + text.name + ": " + value.Replace("\n", "\\n"));
				}
			}
		}
	}
}
