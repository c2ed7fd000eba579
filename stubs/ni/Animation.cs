// Replacement of the game framework's animated entities (ni.animation.mesh) and of the
// obfuscated types they hand back (D.T, e.b, E.S), kept under their names as written. An entity
// holds its parts by key; the display part holds the object made for it.
using System.Collections.Generic;
using UnityEngine;
using ni.game.based;
using ni.utils.str;

namespace ni.animation.mesh
{
	public enum SequenceSwitchType
	{
		Normal
	}

	public static class EELevelObject
	{
		/// <summary>An entity whose display object is named after the animator and plays sequence.</summary>
		public static D.T createEntityForAnimator(Str animatorName, Str sequence, BaseObject parent, SequenceSwitchType switchType)
		{
			var display = BaseObject.createObject<MeshAnimatorObject>(parent);
			display.name = animatorName.ToString();
			display.setMesh(sequence);
			var entity = new D.T();
			entity.put(e.b.ebx, new e.b(display));
			entity.put(E.S.dyt, new E.S());
			return entity;
		}
	}
}

namespace D
{
	public class T
	{
		private readonly Dictionary<object, object> myParts = new Dictionary<object, object>();

		internal void put(object key, object part)
		{
			myParts[key] = part;
		}

		public TPart a<TPart>(object key)
		{
			return (TPart)myParts[key];
		}
	}
}

namespace e
{
	public class b
	{
		public static readonly object ebx = new object();
		private readonly BaseObject myDisplay;

		public Vector2 values { get; private set; }

		public b(BaseObject display)
		{
			myDisplay = display;
		}

		public BaseObject d()
		{
			return myDisplay;
		}

		public void a(float first, float second)
		{
			values = new Vector2(first, second);
		}
	}
}

namespace E
{
	public class S
	{
		public static readonly object dyt = new object();

		public bool flag { get; private set; }

		public void B(bool value)
		{
			flag = value;
		}
	}
}
