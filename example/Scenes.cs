// The scenes "FocusGroupLevel" and "LevelSummary" in code: their objects, the fields the inspector sets
// and the buttons' wiring. Each dialog, page or button is one object holding its text and its button.
using System;
using GameCommon;
using GameCommon.Dialogs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Emotion = FocusGroupLevelController.Emotion;

/// <summary>
/// Builds each scene's objects in code. Program.Setup registers these methods as Engine.builders,
/// and the frame loop calls one after clearing the previous scene's objects.
/// </summary>
public static class Scenes {
	public static void FocusGroupLevel() {
		var level = Add("Level").AddComponent<FocusGroupLevelController>();
		// A --sequences file, when given, replaces the bundled sequences; Setup sets it back to
		// null for each new game.
		level.sequencesJson = Program.sequences ?? Resources.Load<TextAsset>("Common/FocusGroupLevel/sequences");
		level.audioManager = Add("Audio").AddComponent<SimpleAudioManager>();
		level.screenFade = Fade();
		level.intro = Add("Intro");
		level.intro.AddComponent<Image>();
		level.outro = Add("Outro", null, null, false);
		level.outro.AddComponent<Image>();
		level.faceDisplay = Add("Face").AddComponent<Image>();
		level.remainingText = Text(Add("RemainingText", ""));
		level.pleaseWaitText = Add("PleaseWait", "Please wait...", null, false);
		// One dialog object serves as both errorDialog and LevelErrorDialog.
		level.errorDialog = level.LevelErrorDialog = Dialog("ErrorDialog");
		var instructions = Add("Instructions").AddComponent<InstructionController>();
		// Both pages start hidden, and each page's own button calls NextPage, so the host advances
		// by clicking Instructions1, then Instructions2.
		instructions.pages = new[] {
			Add("Instructions1", "Name the emotion on each face.", instructions.NextPage, false),
			Add("Instructions2", "Press Help at any time.", instructions.NextPage, false)
		};
		level.instructionController = level.desktopInstructionController = instructions;
		// Declared before it is assigned so the panel's click handler can capture it; the handler
		// only runs after the next line has assigned it.
		GameObject helpPanel = null;
		helpPanel = Add("HelpPanel", "Pick the emotion that fits the face best.", () => { helpPanel.SetActive(false); level.HelpDismissed(); }, false);
		level.helpButton = Add("Help", null, () => { helpPanel.SetActive(true); level.HelpButtonPressed(); }, false);
		// Every GameObject here carries a RectTransform, which the cast relies on. rect is a
		// field, so setting its size changes the stored bounds.
		var bounds = Add("ButtonBounds");
		((RectTransform) bounds.transform).rect.size = new Vector2(800, 600);
		level.buttonShiftBounds = (RectTransform) bounds.transform;
		level.emotionButtons = new FocusGroupLevelController.EmotionButtonDict();
		foreach (Emotion emotion in Enum.GetValues(typeof(Emotion))) {
			// The button's name is the emotion's name, and a click passes that same name to
			// EmotionSelected.
			var button = Add(emotion.ToString(), null, () => level.EmotionSelected(emotion.ToString()));
			// Count is read before this button is added, so buttons sit 100 apart from x = -300:
			// the first at -300, the fourth at 0.
			button.transform.localPosition = new Vector3(-300 + 100 * level.emotionButtons.Count, -200, 0);
			((RectTransform) button.transform).rect.size = new Vector2(80, 40);
			// Keys and values are appended together, so the entries at one index belong to one
			// button.
			level.emotionButtons.keys.Add(emotion);
			level.emotionButtons.values.Add(button.AddComponent<UIButton>());
		}
		var fullscreen = Add("Fullscreen").AddComponent<FullscreenChecker>();
		fullscreen.gameObject.AddComponent<Button>().onClick.AddListener(fullscreen.DoFullScreen);
	}

	public static void LevelSummary() {
		var summaryObject = Add("Summary");
		var animations = summaryObject.AddComponent<GameSummaryAnimations>();
		var summary = summaryObject.AddComponent<GameSummaryController>();
		summary.audioManager = Add("Audio").AddComponent<SimpleAudioManager>();
		summary.screenFade = Fade();
		summary.messageDialog = Dialog("MessageDialog");
		summary.thankYouDialog = Dialog("ThankYouDialog");
		summary.sceneElements = Add("SceneElements");
		summary.savingIndicator = Add("Saving", "Saving your results...", null, false);
		summary.thankYouScreen = Add("ThankYouScreen", null, null, false);
		animations.thankYouScreen = summary.thankYouScreen.AddComponent<CanvasGroup>();
		// An empty text still adds the TextWrapper that Text returns; with null, Text would return
		// null.
		summary.scoreObjects = Add("Score", "", null, false);
		summary.scoreText = Text(summary.scoreObjects);
		animations.results = summary.scoreObjects.AddComponent<CanvasGroup>();
		// Short enough that the survey dialog has faded in, and takes clicks, within the host's first second.
		animations.fadeTime = 0.25f;
		summary.surveyDialogFadeTime = 0.5f;
		summary.resultsSavedText = Add("ResultsSaved", "Your results have been saved.", null, false);
		summary.thankYouForPlayingText = Add("ThankYouForPlaying", "Thank you for playing!", null, false);
		summary.continueButton = Add("Continue", "Continue", summary.ContinueButton, false);
		summary.SurveyDialog = Add("SurveyDialog", "Please tell us about your experience.", summary.SurveyContinueButton, false);
		summary.SurveyDialog.AddComponent<CanvasGroup>();
		summary.loadingIndicator = Add("Loading", "Loading...", null, false);
	}

	/// <summary>
	/// The constructor registers every object in Engine.objects. Any non-null text, even an empty
	/// one, adds a TMP_Text and a TextWrapper. An inactive object gets no Start or Update from
	/// Frame and is never found by Program.Find.
	/// </summary>
	static GameObject Add(string name, string text = null, Action click = null, bool active = true) {
		var gameObject = new GameObject(name);
		if (text != null) {
			gameObject.AddComponent<TMP_Text>().text = text;
			gameObject.AddComponent<TextWrapper>();
		}
		if (click != null) gameObject.AddComponent<Button>().onClick.AddListener(click);
		gameObject.SetActive(active);
		return gameObject;
	}

	static TextWrapper Text(GameObject gameObject) => gameObject.GetComponent<TextWrapper>();

	/// <summary>
	/// ScreenFade looks up the CanvasGroup on its own object each time it fades.
	/// </summary>
	static ScreenFade Fade() {
		var fade = Add("ScreenFade");
		fade.AddComponent<CanvasGroup>();
		return fade.AddComponent<ScreenFade>();
	}

	/// <summary>
	/// A hidden, empty dialog whose own button calls Dismiss, so a host click on its name ends a
	/// waiting DisplayMessage.
	/// </summary>
	static MessageDialog Dialog(string name) {
		var dialog = Add(name, "", null, false).AddComponent<MessageDialog>();
		dialog.gameObject.AddComponent<Button>().onClick.AddListener(dialog.Dismiss);
		return dialog;
	}
}
