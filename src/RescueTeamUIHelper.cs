using UnityEngine;
using ni.camera;
using ni.game.based;
using ni.game.based.text;

namespace rescueteam.ui
{
	/// <summary>
	/// Lays the screens' shared parts out along the edges of the camera's view: the bottom panel
	/// and its text along the bottom edge, the corner buttons and the small logo.
	/// </summary>
	public static class RescueTeamUIHelper
	{
		private const float bottomPanelHeight = 1.2f;
		private const float cornerButtonMargin = 1f;
		private const float smallLogoMargin = 1.5f;

		/// <summary>
		/// Stretches the panel across the bottom edge of the view and centres the text on it;
		/// textOffsetX moves the text along the panel.
		/// </summary>
		public static void setBottomPanelPositionAndSize(Multiline panel, TextObjectTMP text, float textOffsetX = 0f)
		{
			float centerX = (CameraUtils.getMinX() + CameraUtils.getMaxX()) / 2;
			float y = CameraUtils.getMinY() + bottomPanelHeight / 2;

			panel.transform.position = new Vector3(centerX, y, panel.transform.position.z);
			panel.transform.localScale = new Vector3(CameraUtils.getMaxX() - CameraUtils.getMinX(), panel.transform.localScale.y, panel.transform.localScale.z);
			text.transform.position = new Vector3(centerX + textOffsetX, y, text.transform.position.z);
		}

		public static void setLeftBottomButtonPosition(BaseObject button)
		{
			setPosition(button, CameraUtils.getMinX() + cornerButtonMargin, CameraUtils.getMinY() + cornerButtonMargin);
		}

		public static void setRightBottomButtonPosition(BaseObject button)
		{
			setPosition(button, CameraUtils.getMaxX() - cornerButtonMargin, CameraUtils.getMinY() + cornerButtonMargin);
		}

		public static void setSmallLogoPosition(BaseObject logo)
		{
			setPosition(logo, CameraUtils.getMinX() + smallLogoMargin, CameraUtils.getMaxY() - smallLogoMargin);
		}

		private static void setPosition(BaseObject obj, float x, float y)
		{
			obj.transform.position = new Vector3(x, y, obj.transform.position.z);
		}
	}
}
