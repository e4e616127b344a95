// Stand-in for Doozy.Engine.UI.UIButton: only the Button and TextLabel that the scene reads.
using UnityEngine;
using UnityEngine.UI;

namespace Doozy.Engine.UI
{
	public class UIButton : MonoBehaviour
	{
		public Button Button;

		public Text TextLabel;
	}
}
