using System.Collections;
using UnityEngine;

namespace GameCommon.Dialogs {
	/// <summary>
	/// Shows a message on this object until its button calls Dismiss.
	/// </summary>
	public class MessageDialog : MonoBehaviour {
		private bool dismissed;

		public void Dismiss() {
			dismissed = true;
		}

		public IEnumerator DisplayMessage(string text) {
			GetComponent<TextWrapper>().text = text;
			dismissed = false;
			gameObject.SetActive(true);
			while (!dismissed) {
				yield return null;
			}
			gameObject.SetActive(false);
		}
	}
}
