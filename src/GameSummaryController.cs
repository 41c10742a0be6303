using System.IO;
using System.Collections;
using GameCommon;
using GameCommon.Dialogs;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// This MonoBehaviour should exist on exactly one object in the LevelSummary scene.
/// It controls the appearance of the final game scene animation.
/// </summary>

/**
 * Below is a summary of the events that take place in the execution flow of this scene.
 * The method Sequence contains most of this execution flow.
 *
 * Stage 1 - Show the I018 animation and "THANK YOU FOR PLAYING!" message
 * 1) Upon the start of this scene, we play the Thank you animation. The animation will play when thankYouScreen becomes active (It is
 * false by default, since we want it to appear on top of the black background).
 * 2) As the I018 animation finishes, we display the thank you intro text.
 * 3) The ThankYouOutroAnimation will play right after the user clicks continue on the thank you intro text dialog. This animation is
 * the one where the thank you screen turns into results screen.
 *
 * Stage 2 - Display the results
 * 4) After the ThankYouOutroAnimation is done, we initialize the scoreText field, and then display scoreObjects.
 * ScoreObjects is the parent object of the scoreText and the custom animations (e.g., the animations that show the image with the correct
 * rotation and size when the page is loaded)
 * 5) After displaying the score objects, the code rotates between the resultsSavedText and thankYouForPlayingText. We do this in a separate
 * coroutine with the StartCoroutine command, because we want the text rotation to start at this point and end until Stage 4 happens (end of
 * the game).
 * 6) After the continue button is pressed, we play the ResultsOutroAnimation animation and end the stage
 *
 * Stage 3 - (Optional)
 * 7) This step involves playing the survey modal only if this has been configured. We display the survey popup only if surveyUrl is set
 *
 * Stage 4
 * 8) Fade out
 * 9) Return to title screen
 */
[RequireComponent(typeof(IGameSummaryAnimations))]
public class GameSummaryController : MonoBehaviour {
	[Header("Object References")]
	public ScreenFade screenFade;
	public MessageDialog messageDialog;
	public GameObject sceneElements;
	public TextWrapper scoreText;
	public GameObject savingIndicator;
	public GameObject scoreObjects;
	public GameObject continueButton;
	public GameObject SurveyDialog;
	public MessageDialog thankYouDialog;
	public GameObject loadingIndicator;
	public GameObject resultsSavedText;
	public GameObject thankYouForPlayingText;
	public GameObject thankYouScreen;

	public float receptionWaitTime;
	[Header("Settings")]
	public float surveyDialogFadeTime = 1f;
	public float endMessageReadTime = 2.5f;
	public float endMessageFadeTime = 2f;

	[Header("Sounds")]
	[Range(0f, 1f)]
	public float backgroundVolume;
	public AudioClip officeSound;
	public AudioClip rooftopSound;
	public SimpleAudioManager audioManager;
	public AudioClip bgmSound;

	private GameMetricsApi.IAPI apiPrs;
	private GameMetricsApi.IAPI apiApt;
	private bool doSurvey;
	private bool continueButtonPressed = false;
	private bool surveyContinueButtonPressed = false;
	private SimpleAudioManager.Handle bgSoundHandle;

	private IGameSummaryAnimations levelAnimator;

	public void Start()
	{
		levelAnimator = GetComponent<IGameSummaryAnimations>();

		apiPrs = SCAPI.personalityInstance;
		apiApt = SCAPI.aptitudeInstance;
		if (!apiPrs.gameStarted && !apiApt.gameStarted)
		{
			apiPrs.CreateSession(string.Empty, string.Empty, string.Empty);
			apiApt.CreateSession(string.Empty, string.Empty, string.Empty);
		}

		StartCoroutine(Sequence());
	}

	public void ContinueButton()
	{
		//no command level necessary: this API event is fired immediately before level end and session log for two different APIs
		SCAPI.LogBoth("continue_pressed", null);
		continueButtonPressed = true;
	}

	public void SurveyContinueButton()
	{
		if (doSurvey)
		{
			Application.OpenURL(SessionInfo.instance.surveyUrl);
		}

		surveyContinueButtonPressed = true;
	}

	/// <summary>
	/// Uploads every session type used this game, retrying each until it succeeds, and only then
	/// deletes local data and shows the thank-you and results screens.
	/// </summary>
	private IEnumerator Sequence() {
		yield return new WaitForSeconds(0.2f);

		savingIndicator.SetActive(true);


		apiPrs.Log("gameend");
	
		var sessionUploaders = new System.Collections.Generic.List<SessionUploader>();
		if (SessionInfo.instance.hasPersonalityLevels)
			sessionUploaders.Add(
                LevelUtils.PersonalitySessionUploader()
            );
		if (SessionInfo.instance.hasAptitudeLevels)
			sessionUploaders.Add(
                LevelUtils.AptitudeSessionUploader()
            );

		foreach (var sessionUploader in sessionUploaders)
		{
			yield return StartCoroutine(sessionUploader.UploadSession());
			// Each loop waits for the player to dismiss the message, then retries from saved
			// sessions; there is no limit, so the scene cannot move on until upload succeeds.
			while (!sessionUploader.uploadSuccessful)
			{
				string message = null;
				switch (sessionUploader.uploadResult)
				{
				case SessionUploader.Result.ConnectivityError:
					message = I18n._("msg", "There was a problem sending your results. Please check your internet connection.");
					break;
				default:
					if (!string.IsNullOrEmpty(SessionInfo.instance.supportEmail))
					{
						message = I18n.FormatString(I18n._("msg", "An error has occurred (code {0}). Please contact support on {1}."), MetricsApiUtils.FormatErrorCode(sessionUploader.lastFailureResponse), SessionInfo.instance.supportEmail);
					}
					else
					{
						message = I18n.FormatString(I18n._("msg", "An error has occurred (code {0}). Please contact the support email address provided in your invitation."), MetricsApiUtils.FormatErrorCode(sessionUploader.lastFailureResponse));
					}
					break;
				}
				
				yield return StartCoroutine(messageDialog.DisplayMessage(message));
				yield return StartCoroutine(sessionUploader.UploadSavedSessions());
			}
			SessionInfo.instance.lastSessionUploadSuccessful = true;
		}

		// Local login and cached images are deleted only after every uploader has reported
		// success.
		SavedLogin.Delete(DeviceUtils.GetDataDirectory());
		Directory.Delete(DeviceUtils.GetDataDirectory("aptitude_images"), true);


		savingIndicator.SetActive(false);
		sceneElements.transform.localPosition = new Vector3(
			sceneElements.transform.localPosition.x,
			0,
			sceneElements.transform.localPosition.z
		);

		bgSoundHandle = audioManager.PlayFancy(officeSound, backgroundVolume, true);
		if (bgmSound != null)
			audioManager.Play(bgmSound);
		StartCoroutine(AudioUtils.FadeAudioIn(1f));

		thankYouScreen.SetActive(true);	
		yield return StartCoroutine(screenFade.FadeIn());
		yield return StartCoroutine(levelAnimator.ThankYouIntroAnimation());
		yield return StartCoroutine(thankYouDialog.DisplayMessage(I18n.FormatString(I18n._("msg", GlobalConsts.ENDING_GAME_TEXT), "Skyrise Corporation")));

		// The crossfade runs alongside the outro animation and swaps in the new handle when it
		// ends, so bgSoundHandle always points at the clip that is playing.
		StartCoroutine(
			AudioUtils.CrossFadeLoops(
				bgSoundHandle,
				rooftopSound,
				audioManager,
				receptionWaitTime,
				backgroundVolume,
				(SimpleAudioManager.Handle newBgHandle) => bgSoundHandle = newBgHandle
			)
		);
		yield return StartCoroutine(levelAnimator.ThankYouOutroAnimation());

		scoreText.text = I18n.FormatString("{0}", SessionInfo.instance.gameScore);
		scoreObjects.SetActive(true);

		yield return StartCoroutine(levelAnimator.ResultsIntroAnimation());
		// Started without waiting because RotateMessages loops forever and ends only when the
		// scene is unloaded.
		StartCoroutine(RotateMessages());

		continueButtonPressed = false;
		continueButton.SetActive(true);
		while (continueButtonPressed == false)
		{
			yield return new WaitForFixedUpdate();
		}

		yield return StartCoroutine(levelAnimator.ResultsOutroAnimation());

		// Set before the dialog opens, because SurveyContinueButton reads it to decide whether to
		// open the URL.
		doSurvey = !string.IsNullOrEmpty(SessionInfo.instance.surveyUrl);
		if (doSurvey)
		{
			SurveyDialog.SetActive(true);
			SurveyDialog.GetComponent<CanvasGroup>().alpha = 0f;

			foreach (var percent in LerpUtils.LerpOverTime(surveyDialogFadeTime))
			{
				SurveyDialog.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0f, 1f, percent);
				yield return new WaitForFixedUpdate();
			}

			surveyContinueButtonPressed = false;
			while (surveyContinueButtonPressed == false)
			{
				yield return new WaitForFixedUpdate();
			}

			foreach (var percent in LerpUtils.LerpOverTime(surveyDialogFadeTime))
			{
				SurveyDialog.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1f, 0f, percent);
				yield return new WaitForFixedUpdate();
			}
		}

		StartCoroutine(AudioUtils.FadeAudioOut(1f));
		yield return StartCoroutine(screenFade.FadeOut());

		// Return to the title scene
		loadingIndicator.SetActive(true);
		yield return SceneManager.LoadSceneAsync("TitleScreen");
	}

	/// <summary>
	/// Alternates between the two messages: each shows for endMessageReadTime, then they crossfade
	/// over endMessageFadeTime, so with the defaults each cycle lasts 9 seconds.
	/// </summary>
	public IEnumerator RotateMessages() {	
		var resultsSavedComp = resultsSavedText.GetComponent<TextWrapper>();
		var thankYouComp = thankYouForPlayingText.GetComponent<TextWrapper>();

		resultsSavedText.SetActive(true);
		thankYouForPlayingText.SetActive(true);
		
		// Initial colors for rotation
		resultsSavedComp.color = new Vector4(1f, 1f, 1f, 1f);
		thankYouComp.color = new Vector4(1f, 1f, 1f, 0f);

		while (true) {
			
			yield return new WaitForSeconds(endMessageReadTime);

			foreach (var percent in LerpUtils.LerpOverTime(endMessageFadeTime)) {
				resultsSavedComp.color = new Vector4(1f, 1f, 1f, Mathf.Lerp(1f, 0f, percent));
				thankYouComp.color = new Vector4(1f, 1f, 1f, Mathf.Lerp(0f, 1f, percent));
				yield return new WaitForFixedUpdate();
			}

			yield return new WaitForSeconds(endMessageReadTime);

			foreach (var percent in LerpUtils.LerpOverTime(endMessageFadeTime)) {
				resultsSavedComp.color = new Vector4(1f, 1f, 1f, Mathf.Lerp(0f, 1f, percent));
				thankYouComp.color = new Vector4(1f, 1f, 1f, Mathf.Lerp(1f, 0f, percent));
				yield return new WaitForFixedUpdate();
			}
		}
	}
}
