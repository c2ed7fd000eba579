using System.Collections.Generic;
using System.Linq;
using ni.game.based;
using ni.game.logic;
using Xunit;

// The stand-in world and the windows' static flags outlive a test: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace rescueteam.tests
{
	/// <summary>Each test starts on a new stand-in world.</summary>
	public abstract class World
	{
		protected World()
		{
			W.reset();
		}

		protected static void completeLevels(int first, int last)
		{
			LogicHelper.setProgress(Enumerable.Range(first, last - first + 1));
		}

		protected static void completeOnly(params int[] levels)
		{
			LogicHelper.setProgress(levels);
		}

		protected static RescueTeamBootManager start()
		{
			return BaseObject.createObject<RescueTeamBootManager>();
		}

		/// <summary>The existing children of that type and name, without making placeholders.</summary>
		protected static List<T> existing<T>(BaseObject parent, string name = null) where T : BaseObject
		{
			var found = new List<T>();
			parent.forEachChildren<T>((child) =>
			{
				if (name == null || child.name == name)
				{
					found.Add((T)child);
				}
				return true;
			}, true);
			return found;
		}
	}
}
