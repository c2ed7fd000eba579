// Replacement of the game framework's game state: strings, the player's progress and flags,
// storage, field variables and camera edges, all kept in memory. The progress is set by the host
// with LogicHelper.setProgress; the level counts come from the game's settings file.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using ni.game.based;
using ni.utils.str;

namespace ni.utils.str
{
	public class Str
	{
		private readonly string myValue;

		private Str(string value)
		{
			myValue = value;
		}

		public static Str create(string value)
		{
			return new Str(value);
		}

		public override string ToString()
		{
			return myValue;
		}
	}

	public static class StringUtils
	{
		public static string formatAsInt(float value)
		{
			return ((int)value).ToString(CultureInfo.InvariantCulture);
		}
	}
}

namespace ni.utils.math
{
	public class N<T1, T2>
	{
		private readonly T1 myA;
		private readonly T2 myB;

		public N(T1 a, T2 b)
		{
			myA = a;
			myB = b;
		}

		public T1 A()
		{
			return myA;
		}
	}
}

namespace ni.utils.calc
{
	/// <summary>A field variable: a number whose listeners hear each change with the old and new value.</summary>
	public class CalcVarBase
	{
		private readonly Dictionary<ulong, Action<CalcVarBase, float, float>> myListeners = new Dictionary<ulong, Action<CalcVarBase, float, float>>();
		private ulong myLastListenerId;

		public float value { get; private set; }

		public ulong addValueListener(Action<CalcVarBase, float, float> listener)
		{
			myListeners[++myLastListenerId] = listener;
			return myLastListenerId;
		}

		public void removeValueListener(ulong listenerId)
		{
			myListeners.Remove(listenerId);
		}

		public void setValue(float newValue)
		{
			float oldValue = value;
			value = newValue;
			foreach (var listener in new List<Action<CalcVarBase, float, float>>(myListeners.Values))
			{
				listener(this, oldValue, newValue);
			}
		}
	}
}

namespace ni.sound
{
	public static class SystemStrings
	{
		public static readonly Str str_idle0 = Str.create("idle0");
		public static readonly Str str_IsTutorialActive = Str.create("IsTutorialActive");
	}
}

namespace ni.game.gameresources.events
{
	public static class PlayerStateUtil
	{
		private static bool ourIsInAttraction;

		public static bool isInAttraction()
		{
			return ourIsInAttraction;
		}

		public static void setInAttraction(bool value)
		{
			ourIsInAttraction = value;
		}
	}
}

namespace ni.game.tutorial
{
	public static class TutorialManager
	{
		public static bool isTutorialActive()
		{
			return W.fieldData.getVariable(ni.sound.SystemStrings.str_IsTutorialActive).value > 0;
		}
	}
}

namespace ni.manuscript
{
	/// <summary>The game's script engine, reduced to whether scripts may run.</summary>
	public static class ManuscriptEngine
	{
		private static bool ourIsExecutionAllowed = true;

		public static void allowExecution(bool isAllowed)
		{
			ourIsExecutionAllowed = isAllowed;
		}

		public static bool isExecutionAllowed()
		{
			return ourIsExecutionAllowed;
		}
	}
}

namespace ni.leaderboard
{
	/// <summary>The player's saved numbers by key; an unset key reads 0.</summary>
	public static class storage
	{
		private static readonly Dictionary<string, int> ourValues = new Dictionary<string, int>();

		public static int readKey(string key)
		{
			int value;
			return ourValues.TryGetValue(key, out value) ? value : 0;
		}

		public static void writeKey(string key, int value)
		{
			ourValues[key] = value;
		}

		internal static void reset()
		{
			ourValues.Clear();
		}
	}
}

namespace ni.apps
{
	public static class UserUtil
	{
		public static string getUserId()
		{
			return "localPlayer";
		}
	}
}

namespace ni.debug
{
	/// <summary>The debug view's list of objects to watch.</summary>
	public static class log
	{
		public static readonly List<BaseObject> gameObjects = new List<BaseObject>();

		public static void addGameObject(BaseObject obj)
		{
			gameObjects.Add(obj);
		}
	}
}

namespace ni.game.logic
{
	/// <summary>Level progress, computed from the completed levels the host set.</summary>
	public static class LogicHelper
	{
		private static readonly HashSet<int> ourCompletedLevels = new HashSet<int>();
		private static bool ourIsExtraMode;

		/// <summary>Host: the player's completed levels, and whether extra mode is on.</summary>
		public static void setProgress(IEnumerable<int> completedLevels, bool isExtraMode = false)
		{
			ourCompletedLevels.Clear();
			ourCompletedLevels.UnionWith(completedLevels);
			ourIsExtraMode = isExtraMode;
		}

		public static bool isLevelWasCompletedFullNumber(int level)
		{
			return ourCompletedLevels.Contains(level);
		}

		public static int getFirstNotPassedLevel()
		{
			int level = 1;
			while (ourCompletedLevels.Contains(level))
			{
				level++;
			}
			return level;
		}

		public static int getLevelToPlay()
		{
			return getFirstNotPassedLevel();
		}

		/// <summary>The completed main levels, or in extra mode the completed levels after them.</summary>
		public static int getPassedLevelsCount()
		{
			int count = 0;
			foreach (int level in ourCompletedLevels)
			{
				if ((level > W.management.levelCount()) == ourIsExtraMode)
				{
					count++;
				}
			}
			return count;
		}

		public static bool isExtraMode()
		{
			return ourIsExtraMode;
		}

		/// <summary>The small icon of an item is its name followed by "ico2".</summary>
		public static Str getIcon2Name(Str itemName)
		{
			return Str.create(itemName + "ico2");
		}
	}
}

namespace ni.camera
{
	/// <summary>The edges of the main camera's view in world units.</summary>
	public static class CameraUtils
	{
		public static float getMinX()
		{
			return Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).x;
		}

		public static float getMaxX()
		{
			return Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height)).x;
		}

		public static float getMinY()
		{
			return Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).y;
		}

		public static float getMaxY()
		{
			return Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height)).y;
		}

		public static bool isCurrentAspect_4x3_OrLess()
		{
			return Camera.main.aspect <= 4f / 3 + 0.001f;
		}
	}
}
