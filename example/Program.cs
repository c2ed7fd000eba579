// The host's part: sets a player's progress, starts the game on the stand-ins as the engine
// would, drives each screen once and prints what it shows.
using System;
using System.Collections.Generic;
using System.Linq;
using ni.apps;
using ni.controls;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.logic;
using ni.leaderboard;
using ni.ui;
using ni.utils.math;
using ni.utils.str;
using rescueteam;
using rescueteam.patterns;
using rescueteam.ui;

public static class Program
{
	public static void Main()
	{
		LogicHelper.setProgress(Enumerable.Range(1, 24));
		storage.writeKey(UserUtil.getUserId() + "_COINS", 1250);

		var boot = BaseObject.createObject<RescueTeamBootManager>();
		showMap(boot.getChildByName<RescueTeamMapWindow>("RescueTeamMapWindow"));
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
		Console.WriteLine("  coins: " + map.getChildByName<TextObjectTMP>("ShopPointsText").text);
	}

	private static T findChild<T>(BaseObject parent) where T : BaseObject
	{
		T found = null;
		parent.forEachChildren<T>((child) =>
		{
			found = (T)child;
			return false;
		}, true);
		return found;
	}
}
