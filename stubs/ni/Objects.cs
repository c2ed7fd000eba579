// Replacement of the game framework's scene objects (ni.game.based and its controls): a tree of
// named objects kept in memory. Scenes and prefabs are not written, so a child asked for by name
// that does not exist is made as a blank placeholder and kept. Meshes, sprites and texts are
// only recorded, never drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using ni.events;
using ni.game.based;
using ni.utils.str;

namespace ni.game.based
{
	public class BaseObject : MonoBehaviour
	{
		private readonly List<BaseObject> myChildren = new List<BaseObject>();
		private readonly List<VoidDelegate> myDestroyHandlers = new List<VoidDelegate>();
		private readonly List<VoidDelegate> myHoverEnterDelegates = new List<VoidDelegate>();
		private readonly List<VoidDelegate> myHoverLeaveDelegates = new List<VoidDelegate>();
		private BaseObject myParent;
		private bool myIsActive = true;

		public bool isDestroyed { get; private set; }

		public Transform _sys_transform
		{
			get { return transform; }
		}

		/// <summary>Makes a T, puts it under parent and calls its onCreated. The stand-in has one
		/// scene, so isPersistent changes nothing.</summary>
		public static T createObject<T>(BaseObject parent = null, bool isPersistent = false) where T : BaseObject, new()
		{
			T obj = new T();
			obj.name = typeof(T).Name;
			if (parent != null)
			{
				parent.addChild(obj, Vector3.zero, false);
			}
			obj.onCreated();
			return obj;
		}

		protected virtual void onCreated()
		{
		}

		protected virtual void onSetActive(bool isActive)
		{
		}

		/// <summary>The descendant of that name, or a blank placeholder child made and kept under it.</summary>
		public T getChildByName<T>(string childName) where T : BaseObject, new()
		{
			BaseObject found = findChild(childName);
			if (found != null)
			{
				return found as T;
			}
			T placeholder = createObject<T>(this);
			placeholder.name = childName;
			return placeholder;
		}

		private BaseObject findChild(string childName)
		{
			foreach (var child in myChildren)
			{
				BaseObject found = child.name == childName ? child : child.findChild(childName);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>Calls callback for each existing child that is a T, and for theirs when
		/// isRecursive; a false answer stops the walk.</summary>
		public bool forEachChildren<T>(Func<BaseObject, bool> callback, bool isRecursive) where T : BaseObject
		{
			foreach (var child in myChildren.ToArray())
			{
				if (child is T && !callback(child))
				{
					return false;
				}
				if (isRecursive && !child.forEachChildren<T>(callback, true))
				{
					return false;
				}
			}
			return true;
		}

		public void addChild(BaseObject child, Vector3 position, bool isKeepWorldPosition)
		{
			Vector3 worldPosition = child.transform.position;
			if (child.myParent != null)
			{
				child.myParent.myChildren.Remove(child);
			}
			child.myParent = this;
			child.transform.parent = transform;
			myChildren.Add(child);
			if (isKeepWorldPosition)
			{
				child.transform.position = worldPosition;
			}
			else
			{
				child.transform.localPosition = position;
			}
		}

		public void setActive(bool isActive)
		{
			myIsActive = isActive;
			onSetActive(isActive);
		}

		public bool isActiveDeeply()
		{
			return myIsActive && !isDestroyed && (myParent == null || myParent.isActiveDeeply());
		}

		public void addDestroyHandler(VoidDelegate handler)
		{
			myDestroyHandlers.Add(handler);
		}

		public void addDestroyHandler(HookHandler handler, object data)
		{
			myDestroyHandlers.Add(handler.invoke);
		}

		/// <summary>Runs the destroy handlers once and takes the object out of the tree.</summary>
		public virtual void destroy()
		{
			if (isDestroyed)
			{
				return;
			}
			isDestroyed = true;
			foreach (var handler in myDestroyHandlers)
			{
				handler();
			}
			if (myParent != null)
			{
				myParent.myChildren.Remove(this);
			}
		}

		public void addOnHoverEnterDelegate(VoidDelegate handler)
		{
			myHoverEnterDelegates.Add(handler);
		}

		public void addOnHoverLeaveDelegate(VoidDelegate handler)
		{
			myHoverLeaveDelegates.Add(handler);
		}

		/// <summary>Host: the pointer enters the object.</summary>
		public void hoverEnter()
		{
			foreach (var handler in myHoverEnterDelegates.ToArray())
			{
				handler();
			}
		}

		/// <summary>Host: the pointer leaves the object.</summary>
		public void hoverLeave()
		{
			foreach (var handler in myHoverLeaveDelegates.ToArray())
			{
				handler();
			}
		}
	}

	public class DisplayObject : BaseObject
	{
	}

	public class SpriteObject : DisplayObject
	{
		public Str sprite { get; private set; }

		public void setSprite(Str spriteName)
		{
			sprite = spriteName;
		}
	}

	public class MeshAnimatorObject : DisplayObject
	{
		public Str mesh { get; private set; }
		public float alpha { get; private set; } = 1f;

		public void setMesh(Str meshName)
		{
			mesh = meshName;
		}

		public void setAlpha(float value)
		{
			alpha = value;
		}
	}
}

namespace ni.game.based.text
{
	public class TextObjectTMP : DisplayObject
	{
		public string text { get; private set; }

		/// <summary>Keeps the localisation key as given; the stand-in does not translate.</summary>
		public void setText(string key)
		{
			text = key;
		}

		public void setTextAsIs(string value)
		{
			text = value;
		}
	}

	public class Multiline : DisplayObject
	{
	}
}

namespace ni.game.based.ui
{
	public class NIContainer : DisplayObject
	{
	}

	public class NIButtonBaseMesh : MeshAnimatorObject
	{
		public delegate void onButtonPressed(NIButtonBaseMesh button);

		private readonly List<onButtonPressed> myListeners = new List<onButtonPressed>();

		public bool isEnabled { get; private set; } = true;

		public void addListener(onButtonPressed listener)
		{
			myListeners.Add(listener);
		}

		public void setEnabled(bool value)
		{
			isEnabled = value;
		}

		/// <summary>Host: the player presses the button; its listeners run only while it is enabled.</summary>
		public void press()
		{
			if (!isEnabled)
			{
				return;
			}
			foreach (var listener in myListeners.ToArray())
			{
				listener(this);
			}
		}
	}

	public class NIButtonMesh : NIButtonBaseMesh
	{
	}
}

namespace ni.controls
{
	public class NIProgressbarMesh : DisplayObject
	{
		public float value { get; private set; }

		/// <summary>isAnimated only changes how the engine would draw the bar.</summary>
		public void setValue(float newValue, bool isAnimated)
		{
			value = newValue;
		}
	}
}
