using ni.utils.str;

namespace rescueteam.logic
{
	/// <summary>
	/// The game's collection sizes and the fonts of the map's popups.
	/// </summary>
	public static class RescueTeamResManager
	{
		private const int criminalTagsCount = 8;
		private const int evidenceCount = 7;

		public static readonly Str mapBigFonts = Str.create("mapBigFont");
		public static readonly Str mapSmallFonts = Str.create("mapSmallFont");

		public static int getCriminalTagsCount()
		{
			return criminalTagsCount;
		}

		public static int getEvidenceCount()
		{
			return evidenceCount;
		}
	}
}
