// The host's part: sets a player's progress, starts the game on the stand-ins as the engine
// would, drives each screen once and prints what it shows.
using System;
using System.Linq;
using ni.apps;
using ni.events;
using ni.game.based;
using ni.game.based.events;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.logic;
using ni.leaderboard;
using ni.manuscript;
using ni.utils.math;
using ni.utils.str;
using rescueteam;
using rescueteam.patterns;
using rescueteam.ui;

public static class Program
{
	public static void Main()
	{
		// Completing levels 1 to 24 makes LogicHelper.getFirstNotPassedLevel and getLevelToPlay
		// return 25, since 25 is the lowest level missing from the set.
		LogicHelper.setProgress(Enumerable.Range(1, 24));
		// Key "localPlayer_COINS" is the key that RescueTeamLogicHelper.setTotalCoinsText reads,
		// so this total is in place before the map is built.
		storage.writeKey(UserUtil.getUserId() + "_COINS", 1250);

		// createObject calls onCreated at once, which makes the map and both hidden pop-ups, so
		// the findChild calls below find them under boot.
		var boot = BaseObject.createObject<RescueTeamBootManager>();
		// createObject names each object after its type, so the type name finds the map here.
		showMap(boot.getChildByName<RescueTeamMapWindow>("RescueTeamMapWindow"));

		int achievements = 0;
		// The listener is registered after the map is built, so only actions sent from here on are
		// counted; the lambda updates the local counter through the closure.
		listeners.registerListener<ActionEvent>((evt) =>
		{
			achievements += evt.ACTION == "achiev_recieved" ? 1 : 0;
		});
		for (int opening = 1; opening <= 2; ++opening)
		{
			// Comparing with this snapshot tells whether this opening, not an earlier one, sent
			// the action.
			int achievementsBefore = achievements;
			var evidence = new EvidenceWindowFabric().create();
			// Slots 0 to 6 match RescueTeamResManager's evidence count of 7; getChildByName makes
			// a missing slot with alpha 1, so it is never listed.
			var effects = Enumerable.Range(0, 7).Where((i) => evidence.getChildByName<MeshAnimatorObject>("appearanceEffect" + i).alpha == 0);
			Console.WriteLine("Evidence, opening " + opening + ": " + evidence.getChildByName<TextObjectTMP>("evidenceCounterText").text
				+ ", appearance effect on slots [" + string.Join(", ", effects) + "], achievement sent: " + (achievements > achievementsBefore ? "yes" : "no"));
			W.advanceTime(5f);
			evidence.getChildByName<NIButtonMesh>("BackButton").press();
		}

		// These flags are written before either tags window opens;
		// RescueTeamLogicHelper.isCriminalTagFound reads them for tags 0, 2 and 5.
		foreach (int tag in new[] { 0, 2, 5 })
		{
			storage.writeKey(UserUtil.getUserId() + "_CRIMINAL_TAG_FOUND" + tag, 1);
		}
		// storage is a static dictionary, so any shown flag the first opening writes is still
		// there for the second.
		for (int opening = 1; opening <= 2; ++opening)
		{
			var tags = new CriminalTagsWindowFabric().create();
			W.advanceTime(1f);
			// One second after opening, a tag whose alpha is still below 1 counts as animating;
			// indices 0 to 7 match the tag count of 8.
			var animated = Enumerable.Range(0, 8).Where((i) => tags.getChildByName<MeshAnimatorObject>("criminalTag" + i).alpha < 1);
			Console.WriteLine("Criminal tags, opening " + opening + ": " + tags.getChildByName<TextObjectTMP>("criminalTagsCounterText").text
				+ ", animating tags [" + string.Join(", ", animated) + "]");
			tags.getChildByName<NIButtonMesh>("BackButton").press();
		}

		// With no name given, findChild returns the first CraftCompleteWindow anywhere under boot.
		var craft = findChild<CraftCompleteWindow>(boot);
		// Three parts pick the "three" layout; the four parts on the next line, or any count other
		// than three, pick "four".
		showCraft(craft, "radio", "floppy", "topcube", "antenna");
		showCraft(craft, "kit", "box", "packet", "radio", "watering");

		var tagFound = findChild<CriminalTagsFoundWindow>(boot);
		for (int tag = 1; tag <= 2; ++tag)
		{
			events.send(new CriminalTagsFoundEvent(Str.create("tag" + tag), false));
			W.advanceTime(1f);
			Console.WriteLine("Criminal tag found: shown " + tagFound.isActiveDeeply() + ", " + tagFound.getChildByName<TextObjectTMP>("WindowTitleText").text
				+ ", " + tagFound.getChildByName<TextObjectTMP>("TitleText").text + ", scripts allowed: " + ManuscriptEngine.isExecutionAllowed());
			if (tag == 1)
			{
				// Tag 1 is closed with OK, while tag 2 is closed by a level ending, so both ways
				// of hiding the window are shown.
				tagFound.getChildByName<NIButtonMesh>("OkButton").press();
				Console.WriteLine("  OK: shown " + tagFound.isActiveDeeply());
			}
			else
			{
				// The string is wrapped in an ActionEvent, which the achievement counter also
				// receives but does not count.
				events.send("levelCompleted");
				W.advanceTime(0);
				Console.WriteLine("  levelCompleted: shown " + tagFound.isActiveDeeply() + ", scripts allowed: " + ManuscriptEngine.isExecutionAllowed());
			}
		}

		foreach (string picture in new[] { "art1", "art2" })
		{
			int completed = 0;
			var viewer = BaseObject.createObject<ArtViewWindow>();
			viewer.setPicturePath(Str.create(picture));
			viewer.run(() =>
			{
				completed++;
			});
			viewer.mouseUp();
			// Read at once, before time moves, so a viewer closed by the first click would show
			// here.
			bool isEarlyClickIgnored = !viewer.isDestroyed;
			W.advanceTime(1f);
			viewer.mouseUp();
			viewer.mouseUp();
			Console.WriteLine("Picture viewer: sprite " + viewer.getChildByName<SpriteObject>("picture").sprite + ", early click ignored: " + isEarlyClickIgnored
				+ ", callback ran " + completed + " time(s), closed: " + viewer.isDestroyed);
		}
	}

	private static void showCraft(CraftCompleteWindow craft, string result, params string[] parts)
	{
		events.send(new CraftCompletedEvent(Str.create(result), parts.Select((part) => new N<Str, int>(Str.create(part), 1)).ToList()));
		W.advanceTime(1f);
		var layout = craft.getChildByName<DisplayObject>(parts.Length == 3 ? "three" : "four");
		// The layout holds one icon more than the parts; for three parts Icon0 to Icon3 are read.
		var icons = Enumerable.Range(0, parts.Length + 1).Select((i) => layout.getChildByName<MeshAnimatorObject>("Icon" + i).mesh);
		Console.WriteLine("Craft complete: layout " + layout.name + " (shown: " + layout.isActiveDeeply() + "), icons [" + string.Join(", ", icons) + "], "
			+ layout.getChildByName<TextObjectTMP>("TitleText").text + ", " + layout.getChildByName<TextObjectTMP>("DescriptionText").text
			+ ", scripts allowed: " + ManuscriptEngine.isExecutionAllowed());
		layout.getChildByName<NIButtonMesh>("OkButton").press();
		Console.WriteLine("  OK: shown " + craft.isActiveDeeply() + ", scripts allowed: " + ManuscriptEngine.isExecutionAllowed());
	}

	private static void showMap(RescueTeamMapWindow map)
	{
		Console.WriteLine("Map");
		Console.WriteLine("  passed levels: " + map.getChildByName<TextObjectTMP>("InfoText").text);
		var tooltip = findChild<BonusButtonInfoPopup>(W.gameField.getUICanvas());
		foreach (string buttonName in new[] { "ShopButton", "EvidenceButton", "CriminalTagsButton" })
		{
			var button = map.getChildByName<NIButtonMesh>(buttonName);
			button.hoverEnter();
			Console.WriteLine("  " + buttonName + ": " + (button.isEnabled ? "enabled" : "disabled") + ", tooltip " + tooltip.text);
			button.hoverLeave();
		}
		showBonusItem(map, tooltip, "ItemsContainerStandartleft", "BonusButton7");
		showBonusItem(map, tooltip, "ItemsContainer", "BonusButton1");
		Console.WriteLine("  coins: " + map.getChildByName<TextObjectTMP>("ShopPointsText").text);

		// The level button is the parent of the selector mesh, so its transform is compared
		// against every button below.
		var levelButton = findChild<MeshAnimatorObject>(map, "blueselector").transform.parent;
		map.forEachChildren<NIButtonMesh>((button) =>
		{
			if (button.transform == levelButton)
			{
				Console.WriteLine("  highlighted: " + button.name);
			}
			return true;
		}, true);
		var play = map.getChildByName<NIButtonMesh>("PlayButton");
		// A second press shows whether the first one disabled the button, since press runs
		// listeners only while enabled.
		play.press();
		play.press();
		Console.WriteLine("  Play pressed twice, levels started: " + string.Join(", ", W.loadingManager.loadedLevels));
		map.setActive(true);
		Console.WriteLine("  shown again: ShopButton " + (map.getChildByName<NIButtonMesh>("ShopButton").isEnabled ? "enabled" : "disabled")
			+ ", EvidenceButton " + (map.getChildByName<NIButtonMesh>("EvidenceButton").isEnabled ? "enabled" : "disabled"));
	}

	private static void showBonusItem(RescueTeamMapWindow map, BonusButtonInfoPopup tooltip, string rowName, string itemName)
	{
		// A misspelled row or item name yields a new blank button, not null, so a typo prints
		// defaults instead of failing.
		var item = map.getChildByName<NIContainer>(rowName).getChildByName<NIButtonMesh>(itemName);
		item.hoverEnter();
		Console.WriteLine("  " + rowName + "/" + itemName + ": icon " + item.mesh + ", tooltip " + (tooltip.isActiveDeeply() ? tooltip.text : "none"));
		item.hoverLeave();
	}

	/// <summary>The first existing child of that type, and of that name where one is given.</summary>
	private static T findChild<T>(BaseObject parent, string name = null) where T : BaseObject
	{
		// The callback overwrites found for each T; returning false on the first match stops the
		// walk, so found keeps it, and it stays null if nothing matches.
		T found = null;
		parent.forEachChildren<T>((child) =>
		{
			found = name == null || child.name == name ? (T)child : null;
			return found == null;
		}, true);
		return found;
	}
}
