using TMPro;
using UnityEngine;

namespace GameCommon {
	/// <summary>
	/// The text and color of the TMP_Text on this object.
	/// </summary>
	public class TextWrapper : MonoBehaviour {
		public string text {
			get { return GetComponent<TMP_Text>().text; }
			set { GetComponent<TMP_Text>().text = value; }
		}

		public Color color {
			get { return GetComponent<TMP_Text>().color; }
			set { GetComponent<TMP_Text>().color = value; }
		}
	}
}
