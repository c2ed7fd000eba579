// Replacement of the game framework's windows (ni.ui), its map window base, its info popup and
// its window fabric. Windows live in memory; the host shows their effects through W.advanceTime,
// W.resizeScreen and mouseUp.
using System;
using System.Collections.Generic;
using UnityEngine;
using ni.events;
using ni.game.based;
using ni.game.based.ui;
using ni.game.gameresources;
using ni.game.logic;
using ni.utils.str;

namespace ni.ui
{
	public class UIWindowBaseObject : DisplayObject
	{
		private static readonly List<UIWindowBaseObject> ourLiveWindows = new List<UIWindowBaseObject>();

		public Vector2 windowSize { get; private set; }
		public Collider hoverCollider { get; private set; }

		protected override void onCreated()
		{
			ourLiveWindows.Add(this);
		}

		protected virtual void onShow()
		{
		}

		protected virtual void onHide()
		{
		}

		protected virtual void onMouseUp(bool isRButton = false)
		{
		}

		/// <summary>Called for each live, active window every time the host advances time.</summary>
		protected virtual void onUpdateEvent()
		{
		}

		public void showNow()
		{
			setActive(true);
			onShow();
		}

		public void hideNow()
		{
			setActive(false);
			onHide();
		}

		protected void setWindowSize(Vector2 size)
		{
			windowSize = size;
		}

		protected void registerHoverCollider(Collider collider)
		{
			hoverCollider = collider;
		}

		/// <summary>Host: the player releases the mouse button over the window.</summary>
		public void mouseUp(bool isRButton = false)
		{
			onMouseUp(isRButton);
		}

		public override void destroy()
		{
			base.destroy();
			ourLiveWindows.Remove(this);
		}

		internal static void updateWindows()
		{
			foreach (var window in ourLiveWindows.ToArray())
			{
				if (window.isActiveDeeply())
				{
					window.onUpdateEvent();
				}
			}
		}

		internal static void reset()
		{
			ourLiveWindows.Clear();
		}
	}

	/// <summary>A screen with a logo and a back button that closes it.</summary>
	public class UIWindowBase : UIWindowBaseObject
	{
		protected MeshAnimatorObject myLogo;
		protected NIButtonMesh myBackButtonMesh;

		protected override void onCreated()
		{
			base.onCreated();
			myLogo = getChildByName<MeshAnimatorObject>("Logo");
			myBackButtonMesh = getChildByName<NIButtonMesh>("BackButton");
			myBackButtonMesh.addListener((button) =>
			{
				destroy();
			});
			IListenerHolder resizeListenerHolder = listeners.registerListener<CameraResizedEvent>((evt) =>
			{
				onChangeScreenSize(evt);
			});
			addDestroyHandler(() =>
			{
				resizeListenerHolder.unlisten();
			});
		}

		protected virtual void onChangeScreenSize(CameraResizedEvent evt)
		{
			setLogoPosition();
		}

		protected virtual void setLogoPosition()
		{
		}

		protected virtual void setBackButtonPosition()
		{
		}
	}

	/// <summary>The level map: level buttons open up to the first level not passed, over a
	/// scrollable layer.</summary>
	public abstract class MapWindow : UIWindowBase
	{
		private const string LEVEL_BUTTON_PREFIX = "PlayLevelButton";

		protected int myLevelToPlay;
		protected bool myIsPlayButtonPressed;
		private BaseObject myScrollableLayer;

		public bool isScrollLocked { get; private set; }

		protected abstract Str mapIconOpen { get; }
		protected abstract Str mapIconLocked { get; }

		protected override void onCreated()
		{
			base.onCreated();
			myLevelToPlay = LogicHelper.getLevelToPlay();
		}

		protected virtual void setLevelButtonState(NIButtonMesh button)
		{
			int level;
			int.TryParse(button.name.Substring(LEVEL_BUTTON_PREFIX.Length), out level);
			bool isOpen = level <= LogicHelper.getFirstNotPassedLevel();
			button.setMesh(isOpen ? mapIconOpen : mapIconLocked);
			button.setEnabled(isOpen);
		}

		protected void lockAllButtons()
		{
			forEachChildren<NIButtonMesh>((child) =>
			{
				((NIButtonMesh)child).setEnabled(false);
				return true;
			}, true);
		}

		/// <summary>The stand-in draws no view to keep inside the layer, so the size is not used.</summary>
		protected void setLayerScrollable(BaseObject layer, float width, float height)
		{
			myScrollableLayer = layer;
		}

		protected void setScrollLocked(bool isLocked)
		{
			isScrollLocked = isLocked;
		}

		protected void setScrollableLayerPosition(float x, float y)
		{
			if (myScrollableLayer != null)
			{
				myScrollableLayer.transform.localPosition = new Vector3(x, y, myScrollableLayer.transform.localPosition.z);
			}
		}

		protected override void onChangeScreenSize(CameraResizedEvent evt)
		{
			onChangeScreenSize(new c.X());
		}

		protected virtual void onChangeScreenSize(c.X evt)
		{
			setLogoPosition();
		}
	}

	/// <summary>A tooltip: a text shown at a position. The stand-in shows and hides it at once, so
	/// the fade and delay arguments change nothing.</summary>
	public class MapInfoPopup : DisplayObject
	{
		private bool myIsEnabled = true;

		public string text { get; private set; }

		protected override void onCreated()
		{
			setActive(false);
		}

		public void initialize(Camera camera, BaseObject canvas, float fadeTime)
		{
		}

		public void initialize(Str bigFonts, Str smallFonts)
		{
		}

		public void setTexts(string key)
		{
			text = key;
		}

		public void setTexts(int levelNumber)
		{
			text = levelNumber.ToString();
		}

		public void showPopup(Vector3 position, int delay = -1)
		{
			if (myIsEnabled)
			{
				transform.position = position;
				setActive(true);
			}
		}

		public void hidePopup(bool isImmediately = false, int delay = -1)
		{
			setActive(false);
		}

		public void enablePopup(bool isEnabled)
		{
			myIsEnabled = isEnabled;
		}

		public void setPosition(Vector3 position, float minX, float maxX)
		{
			transform.position = new Vector3(Math.Clamp(position.x, minX, maxX), position.y, position.z);
		}
	}
}

namespace ni.controls.resources
{
	/// <summary>Makes the framework's screens: each create makes a new T, under W's game when isInGame.</summary>
	public class BaseObjectFabric<T> where T : BaseObject, new()
	{
		private readonly bool myIsPersistent;
		private readonly bool myIsInGame;

		public BaseObjectFabric(bool isPersistent, bool isInGame)
		{
			myIsPersistent = isPersistent;
			myIsInGame = isInGame;
		}

		/// <summary>Host: the framework opens the screen.</summary>
		public T create()
		{
			return BaseObject.createObject<T>(myIsInGame ? W.game.root : null, myIsPersistent);
		}
	}
}
