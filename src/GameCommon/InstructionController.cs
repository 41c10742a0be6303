using System.Collections;
using UnityEngine;

namespace GameCommon {
	/// <summary>
	/// Shows the instruction pages one at a time; each page's button calls NextPage.
	/// </summary>
	public class InstructionController : MonoBehaviour {
		public GameObject[] pages;

		private bool nextPage;

		public void NextPage() {
			nextPage = true;
		}

		public IEnumerator ShowInstructions(string levelId, int page) {
			for (; page < pages.Length; page++) {
				nextPage = false;
				pages[page].SetActive(true);
				while (!nextPage) {
					yield return null;
				}
				pages[page].SetActive(false);
			}
		}
	}
}
