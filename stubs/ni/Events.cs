// Replacement of the game framework's events (ni.events and its event types): listeners kept
// in memory by event type; send hands an event to every listener of its type at once.
using System;
using System.Collections.Generic;

namespace ni
{
	public delegate void VoidDelegate();
}

namespace ni.events
{
	public class AbstractEvent
	{
	}

	public interface IListenerHolder
	{
		void unlisten();
	}

	/// <summary>A delegate in a class, for the framework's calls that take a handler object.</summary>
	public class HookHandler
	{
		private readonly VoidDelegate myHandler;

		public HookHandler(VoidDelegate handler)
		{
			myHandler = handler;
		}

		public void invoke()
		{
			myHandler();
		}
	}

	public static class listeners
	{
		private class Holder : IListenerHolder
		{
			public Action<AbstractEvent> handler;

			public void unlisten()
			{
				ourHolders.Remove(this);
			}
		}

		private static readonly List<Holder> ourHolders = new List<Holder>();

		public static IListenerHolder registerListener<T>(Action<T> handler) where T : AbstractEvent
		{
			var holder = new Holder();
			holder.handler = (evt) =>
			{
				if (evt is T typed)
				{
					handler(typed);
				}
			};
			ourHolders.Add(holder);
			return holder;
		}

		internal static void dispatch(AbstractEvent evt)
		{
			foreach (var holder in ourHolders.ToArray())
			{
				if (ourHolders.Contains(holder))
				{
					holder.handler(evt);
				}
			}
		}

		internal static void reset()
		{
			ourHolders.Clear();
		}
	}

	public static class events
	{
		/// <summary>An action name is sent as an ActionEvent.</summary>
		public static void send(string action)
		{
			send(new ni.game.based.events.ActionEvent(action));
		}

		public static void send(AbstractEvent evt)
		{
			listeners.dispatch(evt);
		}
	}
}

namespace ni.game.based.events
{
	public class ActionEvent : ni.events.AbstractEvent
	{
		public readonly string ACTION;

		public ActionEvent(string action)
		{
			ACTION = action;
		}
	}
}

namespace ni.game.gameresources
{
	/// <summary>Sent by the host's resize once Screen has its new size.</summary>
	public class CameraResizedEvent : ni.events.AbstractEvent
	{
	}
}

namespace c
{
	public class X
	{
	}
}
