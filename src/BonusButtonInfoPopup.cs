using ni.ui;

namespace rescueteam.patterns
{
	/// <summary>
	/// The map's tooltip for its corner and bonus buttons.
	/// </summary>
	public class BonusButtonInfoPopup : MapInfoPopup
	{
	}
}
