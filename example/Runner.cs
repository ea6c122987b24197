using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part: opens a scene, runs frames of a fixed length and plays one typed command
/// at a time as the player's input, then tells what the player would see.
/// </summary>
public static class Runner
{
	public const float FrameTime = 0.02f;

	/// <summary>
	/// Starts the game in the named scene, or in build index 0, and runs its first frame.
	/// </summary>
	public static string Open(string scene = null)
	{
		Engine.Scenes = Scenes.Names;
		Engine.Build = Scenes.Build;
		Time.timeScale = 1;
		Application.quitRequested = false;
		Engine.Load(Math.Max(0, Array.IndexOf(Scenes.Names, scene)));
		Engine.Frame(FrameTime);
		return View();
	}

	/// <summary>
	/// One command: NAME [ARG] or Type.NAME [ARG] clicks a button, "wait SECONDS" runs frames,
	/// "key Escape" presses a key for a frame, "focus false" and "aim NAME" turn the window and the view.
	/// </summary>
	public static string Run(string line)
	{
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return View();
		string arg = words.Length > 1 ? words[1].Trim() : null;
		switch (words[0])
		{
			case "wait":
				for (int i = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / FrameTime); i > 0; i--)
					Engine.Frame(FrameTime);
				break;
			case "key":
				Engine.Press(Enum.Parse<KeyCode>(arg));
				Engine.Frame(FrameTime);
				break;
			case "focus":
				Engine.Send("OnApplicationFocus", bool.Parse(arg));
				break;
			case "aim":
				var target = Engine.Objects.FirstOrDefault(g => g.name == arg && g.activeInHierarchy);
				if (!target || !Camera.main)
					return "Nothing to aim at named " + arg;
				Camera.main.transform.LookAt(target.transform);
				break;
			default:
				return Click(words[0], arg) ?? View();
		}
		return View();
	}

	static string Click(string name, string arg)
	{
		int dot = name.IndexOf('.');
		string type = dot < 0 ? null : name.Substring(0, dot), method = name.Substring(dot + 1);
		foreach (var behaviour in Engine.Behaviours().Where(b => type == null || b.GetType().Name == type).OrderBy(b => b is GuiManager ? 0 : 1))
		{
			var m = behaviour.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length < 2);
			if (m == null)
				continue;
			var parameters = m.GetParameters();
			object[] args = parameters.Length == 0 ? null
				: new[] { parameters[0].ParameterType == typeof(int) ? int.Parse(arg ?? "0") : (object)arg };
			try { m.Invoke(behaviour, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return null;
		}
		return "No button does " + name;
	}

	/// <summary>
	/// The open panel, then every text and picture that is shown.
	/// </summary>
	public static string View()
	{
		var seen = new List<string>();
		if (GuiManager.instance)
			seen.Add("panel " + GuiManager.instance.currentPanel);
		foreach (var g in Engine.Objects.Where(g => g.activeInHierarchy))
		{
			var text = g.GetComponent<Text>();
			if (text)
				seen.Add(g.name + ": " + text.text);
			var image = g.GetComponent<Image>();
			if (image)
				seen.Add("[" + g.name + (image.fillAmount < 1 ? " " + image.fillAmount.ToString("P0", CultureInfo.InvariantCulture) : "") + "]");
		}
		return string.Join(" | ", seen);
	}
}
