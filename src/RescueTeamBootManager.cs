using ni.game.based;
using rescueteam.ui;

namespace rescueteam
{
	/// <summary>
	/// The start: the engine creates it. It becomes W.bootManager, opens the map and creates the
	/// craft-complete and criminal-tag-found pop-ups hidden, so that they hear their events.
	/// </summary>
	public class RescueTeamBootManager : BaseObject
	{
		protected override void onCreated()
		{
			base.onCreated();

			W.bootManager = this;

			createObject<RescueTeamMapWindow>(this);
			createObject<CraftCompleteWindow>(this).hideNow();
			createObject<CriminalTagsFoundWindow>(this).hideNow();
		}

		public void playLevel(string levelName)
		{
			W.loadingManager.loadLevel(levelName);
		}
	}
}
