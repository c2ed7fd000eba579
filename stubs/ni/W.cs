// Replacement of the game framework's static world W: the game's texts and settings read from
// the data files shipped with src/ (texts.txt, settings.txt: one key=value a line), the camera,
// the game's root object, field variables, loading, and the host's calls that stand in for the
// engine's loop: advanceTime, resizeScreen and reset.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ni;
using ni.events;
using ni.game.based;
using ni.game.gameresources;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.leaderboard;
using ni.manuscript;
using ni.ui;
using ni.utils;
using ni.utils.calc;
using ni.utils.str;

public static class W
{
	public static BaseObject bootManager;

	private static Dictionary<string, string> readData(string fileName)
	{
		var data = new Dictionary<string, string>();
		foreach (string line in File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, fileName)))
		{
			int separator = line.IndexOf('=');
			if (separator > 0)
			{
				data[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
			}
		}
		return data;
	}

	private static int setting(string key)
	{
		return int.Parse(settings.values[key]);
	}

	private static class settings
	{
		public static readonly Dictionary<string, string> values = readData("settings.txt");
	}

	public static class texts
	{
		private static readonly Dictionary<string, string> ourTexts = readData("texts.txt");

		/// <summary>The text of a key, or the key itself where the file has none.</summary>
		public static string get(Str key)
		{
			string text;
			return ourTexts.TryGetValue(key.ToString(), out text) ? text : key.ToString();
		}
	}

	public static class management
	{
		public static int levelCount()
		{
			return setting("levelCount");
		}

		public static int extraModeLevelCount()
		{
			return setting("extraModeLevelCount");
		}

		/// <summary>Extra mode opens once every main level is passed.</summary>
		public static bool isExtraModeAvailable()
		{
			return LogicHelper.getFirstNotPassedLevel() > levelCount();
		}

		/// <summary>The extra page is completed once every extra level, after the main ones, is passed.</summary>
		public static bool isExtraModePageCompleted()
		{
			return LogicHelper.getFirstNotPassedLevel() > levelCount() + extraModeLevelCount();
		}
	}

	public static class configuration
	{
		public static int unlockShopLevel()
		{
			return setting("unlockShopLevel");
		}

		public static int lastLevelInMarkedArea()
		{
			return setting("lastLevelInMarkedArea");
		}
	}

	public static class camera
	{
		public static Camera getUICamera()
		{
			return Camera.main;
		}
	}

	public static class gameField
	{
		public static BaseObject getUICanvas()
		{
			return game.root;
		}
	}

	public static class game
	{
		internal static BaseObject root = BaseObject.createObject<BaseObject>();

		public static void AddChild(BaseObject child)
		{
			root.addChild(child, Vector3.zero, true);
		}
	}

	public static class fieldData
	{
		private static readonly Dictionary<string, CalcVarBase> ourVariables = new Dictionary<string, CalcVarBase>();

		/// <summary>The variable of that name, made at 0 on first use.</summary>
		public static CalcVarBase getVariable(Str variableName)
		{
			CalcVarBase variable;
			if (!ourVariables.TryGetValue(variableName.ToString(), out variable))
			{
				variable = new CalcVarBase();
				ourVariables[variableName.ToString()] = variable;
			}
			return variable;
		}

		internal static void reset()
		{
			ourVariables.Clear();
		}
	}

	public static class loadingManager
	{
		/// <summary>The levels handed to loading, in order.</summary>
		public static readonly List<string> loadedLevels = new List<string>();

		/// <summary>Assets are in memory, so the action runs at once.</summary>
		public static void assetAction(int priority, VoidDelegate action, string actionName)
		{
			action();
		}

		public static void loadLevel(string levelName)
		{
			loadedLevels.Add(levelName);
		}
	}

	public static class math
	{
		public static Vector3 getVec3(Vector3 vector, float x)
		{
			return new Vector3(x, vector.y, vector.z);
		}
	}

	/// <summary>Host: time passes; due timer jobs run, added tweens move on, live windows update.</summary>
	public static void advanceTime(float seconds)
	{
		TimerUtil.advance(seconds);
		TweenUtil.advance(seconds);
		UIWindowBaseObject.updateWindows();
	}

	/// <summary>Host: the screen takes a new size and the windows hear of it.</summary>
	public static void resizeScreen(int width, int height)
	{
		Screen.width = width;
		Screen.height = height;
		events.send(new CameraResizedEvent());
	}

	/// <summary>Host: back to a world with no progress, listeners, timers or tweens, for the next
	/// run. Objects made once and kept by the game (the game's root, its popups) stay.</summary>
	public static void reset()
	{
		listeners.reset();
		TimerUtil.reset();
		TweenUtil.reset();
		storage.reset();
		fieldData.reset();
		UIWindowBaseObject.reset();
		loadingManager.loadedLevels.Clear();
		LogicHelper.setProgress(new int[0]);
		PlayerStateUtil.setInAttraction(false);
		ManuscriptEngine.allowExecution(true);
		Screen.width = 1920;
		Screen.height = 1080;
		bootManager = null;
	}
}
