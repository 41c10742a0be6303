/*
 * Runs a focus-group level in which the player labels a series of face images, one emotion per
 * image. Start records each button's resting position and launches GameSequence. GameSequence
 * loads one random image sequence and plays the intro and instructions. It then loops over the
 * trials: it hides the buttons, shuffles and jitters their positions, shows them again and waits
 * until EmotionSelected sets emotionConfirmed. The help callbacks lock and unlock the buttons in
 * between, and the level closes with an outro fade and a fixed score passed to DoLevelEnd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameCommon;
using GameCommon.Dialogs;

public class FocusGroupLevelController : PersonalityGameLevel {
	public enum Emotion {
		/// <summary>
		/// Neutral sits outside the 0-based run of values, so it is logged as -1 when cast to int.
		/// </summary>
		Neutral = -1,
		Angry = 0,
		Disgusted,
		Fearful,
		Happy,
		Sad,
		Surprised
	};

	[Header("Object References")]
	[Dict]
	public EmotionButtonDict emotionButtons;
	[System.Serializable] public class EmotionButtonDict
		: InspectorDict<Emotion, UIButton> { }
	public GameObject pleaseWaitText;
	public GameObject mainObjects;
	public Image faceDisplay;
	public InstructionController instructionController;
	public InstructionController desktopInstructionController;
	public ScreenFade screenFade;
	public GameObject intro;
	public GameObject outro;
	public GameObject helpButton;
	public MessageDialog errorDialog;
	public TextWrapper remainingText;

	public float buttonScaleSpeed = 0.1f;

	public float betweenTrialsWait = 0.05f;
	public float fadeInSeconds = 2f;
	public float fadeOutSeconds = 2f;
	public float introWaitTime = 4.5f;

	[Header("List of sequences")]
	public TextAsset sequencesJson;

	public string faceImageDirectory = "Common/FocusGroupLevel/Faces";

	[Header("Configuration")]
	public RectTransform buttonShiftBounds;

	[Header("Sounds")]
	[Range(0f, 1f)]
	public float backgroundVolume;
	public AudioClip backgroundSound;
	public AudioClip confirmSound;
	public SimpleAudioManager audioManager;

	private GameMetricsApi.IAPI api;
	/// <summary>
	/// Null between trials. EmotionSelected sets it together with emotionConfirmed, and
	/// GameSequence reads it once its wait loop ends.
	/// </summary>
	private Emotion? selectedEmotion;
	private bool emotionConfirmed = false;
	private List<Trial> trials;
	/// <summary>
	/// Resting localPositions captured in Start, one slot per button, in the dictionary's iteration
	/// order; ShuffleButtonPositions reassigns these slots among the emotions.
	/// </summary>
	private List<Vector3> emotionButtonBasePositions;
	/// <summary>
	/// Maps each emotion to the slot index its own button held in Start, so every button can be put
	/// back.
	/// </summary>
	private Dictionary<Emotion, int> emotionButtonOrigPositions;

	private struct Trial {
		public int imageId;
		public Sprite sprite;
	}

	public override void Start() {
		base.Start();

		helpButton.GetComponent<Button>().interactable = false;

		emotionButtonBasePositions = new List<Vector3>();
		emotionButtonOrigPositions = new Dictionary<Emotion, int>();
		
		foreach(var emotionButton in emotionButtons) {
			emotionButtonBasePositions.Add(emotionButton.Value.transform.localPosition);
			// The index is that of the position just appended, so the first button enumerated gets
			// 0, the next 1, and so on.
			emotionButtonOrigPositions[emotionButton.Key] = emotionButtonBasePositions.Count - 1;
		}

		intro.SetActive(true);
		StartCoroutine(GameSequence());
	}

	public void Update() {
		base.Update();
	}

	public void EmotionSelected(string emotionName) {
		// Once a choice is confirmed, further clicks are ignored until GameSequence clears the
		// flag for the next trial.
		if (emotionConfirmed) {
			return;
		}

		audioManager.Play(confirmSound, 1f);
		// The button passes an enum member name as a string; Enum.Parse throws on a name that
		// matches no member.
		var emotion = (Emotion) System.Enum.Parse(typeof(Emotion), emotionName);
		api.Log("answer_pressed", levelId, (int) emotion);
		this.selectedEmotion = emotion;
		emotionConfirmed = true;
	}

	private void ResetSelection() {
		emotionConfirmed = false;
		selectedEmotion = null;
	}

	/// <summary>
	/// Gives every emotion one of the recorded base slots, then adds a random offset. With
	/// originalLocation each button returns to its own slot, with no offset.
	/// </summary>
	public void ShuffleButtonPositions(bool originalLocation=false) {
		Dictionary<Emotion, int> shuffledButtonIndices = new Dictionary<Emotion, int>();

		if (originalLocation) {
			shuffledButtonIndices = new Dictionary<Emotion, int>(emotionButtonOrigPositions);
		} else {
			// Shuffles every Emotion value, then hands slots 0 to Count-1 to the first Count
			// entries of the shuffled list.
			List<Emotion> shuffledEmotions = new List<Emotion>((Emotion[]) System.Enum.GetValues(typeof(Emotion)));
			RandomUtils.ShuffleList(shuffledEmotions);

			for (int i = 0; i < emotionButtons.Count; i++) {
				shuffledButtonIndices[shuffledEmotions[i]] = i;
			}
		}

		var buttonSize = emotionButtons.values[0].gameObject.GetComponent<RectTransform>().rect.size;
		// Half of this difference becomes the largest offset a button can get along each axis.
		var bounds = buttonShiftBounds.rect.size - buttonSize;

		foreach (var emotion in shuffledButtonIndices.Keys) {
			var index = shuffledButtonIndices[emotion];
			var basePosition = emotionButtonBasePositions[index];
			// Random.Range with integer arguments yields whole degrees from 0 to 359.
			var angle = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.forward);
			var shiftDirection = angle * Vector3.right;
			// Scaling the unit direction by half the bounds puts the offset on an ellipse: with
			// bounds of 200 by 100 and a 90 degree angle, direction (0,1) becomes (0,50).
			Vector3 shiftVector = Matrix4x4.Scale(bounds / 2) * shiftDirection;

			emotionButtons[emotion].gameObject.transform.localPosition = originalLocation ? basePosition : basePosition + shiftVector;
		}
	}

	private void UpdateRemainingText(int remaining) {
		remainingText.text = I18n.FormatString(I18n._("lbl", "Remaining: {0}"), remaining);
	}

	private IEnumerator GameSequence() {
		// The JSON is read as a list of sequences, each a list of integer image ids.
		IList sequenceList = LitJson.JsonMapper.ToObject(sequencesJson.text);
		// Picks one sequence uniformly.
		int seqNum = Random.Range(0, sequenceList.Count);
		IList sequence = (LitJson.JsonData) sequenceList[seqNum];

		int[] imageIds = new int[sequence.Count];

		for (int i = 0; i < sequence.Count; i++) {
			imageIds[i] = (int) ((LitJson.JsonData) sequence[i]);
		}

		trials = new List<Trial>();

		var failedImages = new List<string>();
		for (int i = 0; i < imageIds.Length; i++) {
			// Each id becomes a Resources path, such as faceImageDirectory plus "/17" for id 17; a
			// failed load leaves the sprite null.
			trials.Add(new Trial() {
				imageId = imageIds[i],
				sprite = Resources.Load<Sprite>(string.Format("{0}/{1}", faceImageDirectory, imageIds[i])),
			});

			if (trials[i].sprite == null) {
				failedImages.Add(imageIds[i].ToString());
			}
		}

		UpdateRemainingText(trials.Count);

		// Any image that failed to load shows an error dialog with code L100 and then returns to
		// the title screen.
		if (failedImages.Count > 0) {
			Debug.LogErrorFormat("Failed to load one or more face images: {0}",
				string.Join(", ", failedImages.ToArray()));
			var errorMessage = string.IsNullOrEmpty(SessionInfo.instance.supportEmail) ? string.Format(I18n._("msg", "An error has occurred (code L{0}). Please contact the support email address provided in your invitation."), "100") : string.Format(I18n._("msg", "An error has occurred (code L{0}). Please contact support on {1}."), "100", SessionInfo.instance.supportEmail);
			yield return StartCoroutine(errorDialog.DisplayMessage(errorMessage));
			yield return StartCoroutine(LevelUtils.ReturnToTitleScreen());
		}

		ShuffleButtonPositions(true);

		// Start with all the emotion buttons disabled.
		foreach (var button in emotionButtons.values) {
			button.GetComponent<Button>().interactable = false;
		}

		audioManager.PlayFancy(backgroundSound, backgroundVolume, true, 1f, 0f);
		yield return StartCoroutine(DoLevelStart());
		StartCoroutine(AudioUtils.FadeAudioIn(1f));
		yield return StartCoroutine(screenFade.FadeIn());

		// The API handle is set only after DoLevelStart, and the emotion buttons stay
		// non-interactable until after this, so EmotionSelected has a handle when it is clicked.
		api = SCAPI.personalityInstance;

		yield return new WaitForSeconds(introWaitTime);

		// Fades the intro image from opaque to clear over fadeInSeconds, one step per fixed
		// update.
		foreach (float percent in LerpUtils.LerpOverTime(fadeInSeconds)) {
			intro.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f - percent);
			yield return new WaitForFixedUpdate();
		}

		intro.SetActive(false);

		if (DeviceUtils.IsDesktopOS()) {
			yield return StartCoroutine(desktopInstructionController.ShowInstructions(levelId, 0));
		} else {
			yield return StartCoroutine(instructionController.ShowInstructions(levelId, 0));
		}

		helpButton.GetComponent<Button>().interactable = true;

		ResetSelection();

		foreach (var button in emotionButtons.values) {
			button.GetComponent<Button>().interactable = true;
		}
		helpButton.SetActive(true);

		int roundNumber = 1;
		// Trials are consumed from the front, so trials.Count after RemoveAt is the number still
		// to come and feeds the remaining label.
		while (trials.Count > 0) {
			Trial trial = trials[0];
			trials.RemoveAt(0);

			api.Log("new_round", levelId, roundNumber);
			api.Log("image", levelId, trial.imageId);

			faceDisplay.sprite = trial.sprite;

			// Buttons shrink to zero first so the reshuffle happens while they are invisible; they
			// then grow back to full size.
			foreach (var percent in LerpUtils.LerpOverTime(buttonScaleSpeed)) {
				var scale = 1f - percent;
				foreach (var button in emotionButtons.values) {
					button.gameObject.transform.localScale = new Vector2(scale, scale);
				}
				yield return new WaitForFixedUpdate();
			}

			ShuffleButtonPositions(false);

			yield return new WaitForSeconds(betweenTrialsWait);

			foreach (var percent in LerpUtils.LerpOverTime(buttonScaleSpeed)) {
				var scale = percent;
				foreach (var button in emotionButtons.values) {
					button.gameObject.transform.localScale = new Vector2(scale, scale);
				}
				yield return new WaitForFixedUpdate();
			}

			// Clearing the flag here drops a click made during the scale animation, although
			// EmotionSelected has already logged it as answer_pressed.
			emotionConfirmed = false;
			while (!emotionConfirmed) {
				yield return new WaitForFixedUpdate();
			}

			UpdateRemainingText(trials.Count);
			// selectedEmotion is non-null here because emotionConfirmed is only ever set true
			// together with it.
			api.Log("image_response", levelId, (int) selectedEmotion);

			ResetSelection();
			++roundNumber;
		}

		helpButton.GetComponent<Button>().interactable = false;

		outro.SetActive(true);
		foreach (float percent in LerpUtils.LerpOverTime(fadeOutSeconds)) {
			outro.GetComponent<Image>().color = new Color(1f, 1f, 1f, percent);
			yield return new WaitForFixedUpdate();
		}

		yield return new WaitForSeconds(1.5f);

		Resources.UnloadUnusedAssets();
		StartCoroutine(AudioUtils.FadeAudioOut(1f));
		yield return StartCoroutine(screenFade.FadeOut());

		// Completion alone earns the score: one item worth 1000, with no quantity.
		var scoreItems = new List<SessionInfo.LevelScoreItem>() {
			new SessionInfo.LevelScoreItem() {
				name = I18n._("lbl", "Task Complete"),
				quantityHundredths = null,
				score = 1000
			}
		};

		yield return StartCoroutine(DoLevelEnd(pleaseWaitText, scoreItems));
	}

	/// <summary>
	/// Locks the emotion buttons while help is open. Neither this method nor HelpDismissed touches
	/// emotionConfirmed, so a trial waiting for an answer keeps waiting.
	/// </summary>
	public void HelpButtonPressed() {
		foreach (var button in emotionButtons.values) {
			button.GetComponent<Button>().interactable = false;
		}
	}

	public void HelpDismissed() {
		foreach (var button in emotionButtons.values) {
			button.GetComponent<Button>().interactable = true;
		}
	}
}
