using ni.apps;
using ni.game.based.text;
using ni.leaderboard;

namespace rescueteam.logic
{
	/// <summary>
	/// The player's criminal tag and evidence flags and coin total, kept in storage under the
	/// player's id as EvidenceWindow keeps "_EVIDENCE_COUNT". The level logic sets a tag found by
	/// writing 1 under "_CRIMINAL_TAG_FOUND" and its index, and the coins under "_COINS".
	/// </summary>
	public static class RescueTeamLogicHelper
	{
		public static bool isCriminalTagFound(int index)
		{
			return storage.readKey(UserUtil.getUserId() + "_CRIMINAL_TAG_FOUND" + index) > 0;
		}

		public static bool isCriminalTagWasShown(int index)
		{
			return storage.readKey(UserUtil.getUserId() + "_CRIMINAL_TAG_SHOWN" + index) > 0;
		}

		public static void setCriminalTagShown(int index)
		{
			storage.writeKey(UserUtil.getUserId() + "_CRIMINAL_TAG_SHOWN" + index, 1);
		}

		public static bool isEvidenceWasShown(int index)
		{
			return storage.readKey(UserUtil.getUserId() + "_EVIDENCE_SHOWN" + index) > 0;
		}

		public static void setEvidenceTagShown(int index)
		{
			storage.writeKey(UserUtil.getUserId() + "_EVIDENCE_SHOWN" + index, 1);
		}

		public static void setTotalCoinsText(TextObjectTMP text)
		{
			text.setTextAsIs(storage.readKey(UserUtil.getUserId() + "_COINS").ToString());
		}
	}
}
