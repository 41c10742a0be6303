using UnityEngine;

namespace GameCommon {
	/// <summary>
	/// The game's button component; the scene puts it beside a UI.Button.
	/// </summary>
	public class UIButton : MonoBehaviour { }
}
